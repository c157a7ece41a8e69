/*
 * Checks the LogViewer control and its tab page against a small XML log written into a fresh
 * temporary folder for each test. Each test builds entries with Entry, makes a viewer with Viewer,
 * then parses either through the public OnGetLogs or through the private threaded path, which it
 * reaches by reflection with Call and Member before waiting on the viewer's timer. Assertions read
 * the .htm pages written into the current folder and the lines shown by the browser control.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The pages are written into the current directory, which each test changes.
[assembly: CollectionBehavior(DisableTestParallelization=true)]

namespace LogViewer.Tests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so the constructor and Dispose wrap every test.
	/// </summary>
	public class LogViewerTests : IDisposable
	{
		/// <summary>
		/// Field initializers run before the constructor body, so this holds the directory from
		/// before the switch, and Dispose can restore it.
		/// </summary>
		private readonly string oldDirectory=Directory.GetCurrentDirectory();
		/// <summary>
		/// A random name gives each test an empty folder, so no pages from an earlier test are
		/// found.
		/// </summary>
		private readonly string folder=Path.Combine(Path.GetTempPath(),Path.GetRandomFileName());

		public LogViewerTests()
		{
			Directory.CreateDirectory(folder);
			Directory.SetCurrentDirectory(folder);
			// A control touched off the thread that made its handle throws.
			Control.CheckForIllegalCrossThreadCalls=true;
		}

		public void Dispose()
		{
			// Restored before the delete, so the folder is no longer the process's current
			// directory when it is removed.
			Directory.SetCurrentDirectory(oldDirectory);
			Directory.Delete(folder,true);
		}

		private static string Entry(string element,string time,string priority,string message)
		{
			// Nothing is escaped, so callers pass markup-safe text such as "disk &lt;C&gt; full".
			return "<"+element+"><Time>"+time+"</Time><Priority>"+priority+"</Priority><Message>"+message+"</Message></"+element+">";
		}

		private static LogViewer Viewer(string entries)
		{
			// The relative path puts the log in the test folder; the viewer is only pointed at it
			// and nothing is parsed yet.
			File.WriteAllText("app.xml","<Log>"+entries+"</Log>");
			LogViewer viewer=new LogViewer();
			viewer.FileName="app.xml";
			return viewer;
		}

		private static object Member(object owner,string name)
		{
			// GetField returns null for an unknown name, so a misspelled field fails here with a
			// NullReferenceException.
			return owner.GetType().GetField(name,BindingFlags.NonPublic|BindingFlags.Instance).GetValue(owner);
		}

		private static void Call(object owner,string name,params object[] arguments)
		{
			owner.GetType().GetMethod(name,BindingFlags.NonPublic|BindingFlags.Instance).Invoke(owner,arguments);
		}

		private static void CloseTheMessageBox()
		{
			// A Windows Forms timer ticks only while a message loop pumps, such as a modal
			// dialog's; it closes the first open form and then stops.
			Timer closer=new Timer();
			closer.Tick+=delegate
			{
				if(Application.OpenForms.Count>0)
				{
					Application.OpenForms[0].Close();
					closer.Stop();
				}
			};
			closer.Start();
		}

		private static void WaitForTheTree(LogViewer viewer)
		{
			Timer timer=(Timer)Member(viewer,"timerThread");
			// At most 100 rounds of 50 ms, about five seconds; DoEvents lets the timer's Tick run
			// on this thread.
			for(int i=0;i<100 && timer.Enabled;i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(50);
			}
		}

		[Fact]
		public void OnGetLogsWritesOnePagePerElement()
		{
			// Two Setup entries and one Network entry should give one page per distinct element,
			// with rows in file order.
			LogViewer viewer=Viewer(Entry("Setup","10:00","Errors","disk &lt;C&gt; full")+Entry("Network","10:01","Note","online")+Entry("Setup","10:02","Progress","retry"));

			viewer.OnGetLogs();

			string[] pages=Array.ConvertAll(Directory.GetFiles(".","*.htm"),Path.GetFileName);
			Array.Sort(pages);
			Assert.Equal(new[]{"Network.htm","Setup.htm"},pages);
			string setup=File.ReadAllText("Setup.htm");
			Assert.StartsWith("<HTML>",setup);
			Assert.Contains("<FONT color=\"red\">disk &lt;C&gt; full</FONT>",setup);
			Assert.True(setup.IndexOf("10:00")<setup.IndexOf("10:02"));
			Assert.DoesNotContain("online",setup);
			Assert.EndsWith("</TABLE>\n\t\t</FORM>\n\t</BODY>\n</HTML>",setup);
			Assert.Contains("<FONT color=\"mediumblue\">online</FONT>",File.ReadAllText("Network.htm"));
		}

		[Fact]
		public void TreeListsThePagesAndShowsOne()
		{
			LogViewer viewer=Viewer(Entry("Setup","10:00","Errors","full")+Entry("Network","10:01","Note","online"));
			TreeView tree=(TreeView)Member(viewer,"logViewerTree");
			// Shown as Browse shows it, so the bar has a handle that the worker may not touch.
			((Control)Member(viewer,"progressBar1")).Show();
			viewer.CreateControl();

			// The worker's results reach the tree only through the timer, hence the wait.
			Call(viewer,"OnGetLogsThread");
			WaitForTheTree(viewer);

			string[] names={tree.Nodes[0].Text,tree.Nodes[1].Text};
			Array.Sort(names);
			Assert.Equal(new[]{"Network","Setup"},names);
			tree.SelectedNode=tree.Nodes[0];
			Call(viewer,"OnSelectPage",tree,EventArgs.Empty);
			Assert.Equal(File.ReadAllLines(tree.Nodes[0].Text+".htm"),((TextBox)Member(viewer,"axWebBrowser1")).Lines);
		}

		[Fact]
		public void OpenPageShowsThePageInTheTabPage()
		{
			File.WriteAllText("Setup.htm","<HTML>\n</HTML>");
			LogViewerTabPage page=new LogViewerTabPage(new UserControl());
			TextBox browser=(TextBox)Member(page,"axWebBrowser1");

			page.OpenPage(Path.GetFullPath("Setup.htm"));
			// Resized after opening, so the browser must follow the page's later size changes.
			page.Size=new System.Drawing.Size(456,230);

			Assert.Equal(new[]{"<HTML>","</HTML>"},browser.Lines);
			Assert.Equal(page.ClientSize,browser.Size);
		}

		[Fact]
		public void ReadingTheSameLogTwiceWritesEachRowOnce()
		{
			LogViewer viewer=Viewer(Entry("Setup","10:00","Errors","full"));

			viewer.OnGetLogs();
			viewer.OnGetLogs();

			string setup=File.ReadAllText("Setup.htm");
			// Equal first and last positions mean exactly one row after two parses.
			Assert.Equal(setup.IndexOf("<TR>"),setup.LastIndexOf("<TR>"));
		}

		[Fact]
		public void ParsingAgainBeforeTheLastParseEndsWritesEachRowOnce()
		{
			string entries=string.Empty;
			for(int i=0;i<1000;i++)
				entries+=Entry("Setup","10:00","Errors","full");
			LogViewer viewer=Viewer(entries);

			Call(viewer,"OnGetLogsThread");
			// Kept before the second call, which may replace the field with a new worker.
			System.Threading.Thread first=(System.Threading.Thread)Member(viewer,"thread");
			Call(viewer,"OnGetLogsThread");
			WaitForTheTree(viewer);
			first.Join();

			string[] rows=File.ReadAllText("Setup.htm").Split(new[]{"<TR>"},StringSplitOptions.None);
			// 1000 rows split on "<TR>" give 1001 pieces, and the last must end the page, so it is
			// closed once after the final row.
			Assert.Equal(1001,rows.Length);
			Assert.EndsWith("</HTML>",rows[1000]);
		}

		[Fact]
		public void UnknownPriorityWritesNoColour()
		{
			LogViewer viewer=Viewer(Entry("Setup","10:00","Debug","full"));

			viewer.OnGetLogs();

			string setup=File.ReadAllText("Setup.htm");
			// An unknown priority opens no FONT tag, though the closing tag is still written.
			Assert.Contains("<TD>Debug</FONT>",setup);
			Assert.Contains("<TD>full</FONT>",setup);
		}

		[Fact]
		public void NoMessageNoFileNameOrNoLogWritesNoPage()
		{
			File.WriteAllText("app.xml","<Log><Setup><Time>10:00</Time><Priority>Errors</Priority></Setup>"+Entry("Network","10:01","Note","online")+"</Log>");
			LogViewer viewer=new LogViewer();

			viewer.OnGetLogs();
			viewer.FileName="Gone.htm";
			CloseTheMessageBox();
			// A missing file raises a message box, which the timer closes.
			viewer.OnGetLogs();
			Assert.Empty(Directory.GetFiles(".","*.htm"));

			viewer.FileName="app.xml";
			// The Setup entry lacks a Message, so only Network gets a page.
			viewer.OnGetLogs();
			Assert.False(File.Exists("Setup.htm"));
			Assert.True(File.Exists("Network.htm"));
		}
	}
}
