using System;
using System.IO;
using Xunit;

// The pages are written into the current directory, which each test changes.
[assembly: CollectionBehavior(DisableTestParallelization=true)]

namespace LogViewer.Tests
{
	public class LogViewerTests : IDisposable
	{
		private readonly string oldDirectory=Directory.GetCurrentDirectory();
		private readonly string folder=Path.Combine(Path.GetTempPath(),Path.GetRandomFileName());

		public LogViewerTests()
		{
			Directory.CreateDirectory(folder);
			Directory.SetCurrentDirectory(folder);
		}

		public void Dispose()
		{
			Directory.SetCurrentDirectory(oldDirectory);
			Directory.Delete(folder,true);
		}

		private static string Entry(string element,string time,string priority,string message)
		{
			return "<"+element+"><Time>"+time+"</Time><Priority>"+priority+"</Priority><Message>"+message+"</Message></"+element+">";
		}

		[Fact]
		public void OnGetLogsWritesOnePagePerElement()
		{
			File.WriteAllText("app.xml","<Log>"+Entry("Setup","10:00","Errors","disk &lt;C&gt; full")+Entry("Network","10:01","Note","online")+Entry("Setup","10:02","Progress","retry")+"</Log>");
			LogViewer viewer=new LogViewer();
			viewer.FileName="app.xml";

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
	}
}
