// A plain stand-in for the Internet Explorer WebBrowser ActiveX control, which needs COM and is
// not on this machine. Navigate shows the text of the file it is given; it renders no HTML.
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class AxWebBrowser : TextBox, ISupportInitialize
	{
		private ContainerControl containingControl;
		private AxHost.State ocxState;

		public AxWebBrowser()
		{
			Multiline=true;
			ReadOnly=true;
			ScrollBars=ScrollBars.Both;
		}

		public ContainerControl ContainingControl
		{
			get {return containingControl;}
			set {containingControl=value;}
		}

		public AxHost.State OcxState
		{
			get {return ocxState;}
			set {ocxState=value;}
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		/// <summary>
		/// Shows the text of the file at URL; a missing file throws.
		/// </summary>
		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			Lines=File.ReadAllLines(URL);
		}
	}
}
