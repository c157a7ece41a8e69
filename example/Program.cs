using System;
using System.Windows.Forms;

namespace Example
{
	/// <summary>
	/// Hosts one LogViewer on a form; pages go to the folder the program is started from.
	/// </summary>
	public class Program
	{
		[STAThread]
		public static void Main()
		{
			Form form=new Form();
			form.Text="LogViewer";
			form.ClientSize=new System.Drawing.Size(464, 336);
			LogViewer.LogViewer viewer=new LogViewer.LogViewer();
			viewer.Dock=DockStyle.Fill;
			form.Controls.Add(viewer);
			Application.Run(form);
		}
	}
}
