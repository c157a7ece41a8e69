/*
 * Tab page holding its own web browser, hosted by the parent control passed in; OpenPage navigates
 * that browser to a given page and shows any navigation error in a message box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LogViewer
{
	public class LogViewerTabPage : TabPage
	{
		private AxSHDocVw.AxWebBrowser axWebBrowser1;

		public LogViewerTabPage(UserControl parent)
		{
			// Reads LogViewer's resources, so this browser's saved state comes from the same
			// resource entry as LogViewer's own browser.
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LogViewer));
			this.axWebBrowser1 = new AxSHDocVw.AxWebBrowser();

			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser1)).BeginInit();
			this.Controls.AddRange(new Control[]{this.axWebBrowser1});
			// 
			// axWebBrowser1
			// 
			this.axWebBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			// AutoScroll is turned on for the parent below, through ContainingControl.
			this.axWebBrowser1.ContainingControl = parent;
			this.axWebBrowser1.Enabled = true;
			this.axWebBrowser1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWebBrowser1.OcxState")));
			this.axWebBrowser1.Size = new System.Drawing.Size(456, 232);
			axWebBrowser1.ContainingControl.AutoScroll = true;
			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser1)).EndInit();
		}

		/// <summary>
		/// To be able to call  the Navigate() function on the WebBrowser
		/// control
		/// </summary>
		public void OpenPage(String strPage)
		{
			// Empty objects fill the optional Navigate arguments, which must be passed by
			// reference.
			Object flags=new object();
			Object targetFrameName=new object();
			Object postData=new object();
			Object headers=new object();

			try
			{
				axWebBrowser1.Navigate(strPage,ref flags,ref targetFrameName,ref postData,ref headers);
			}
			catch(Exception exc)
			{
				MessageBox.Show("Just Checking "+exc.Message);
			}
		}
	}
}
