/*
 * Turns an XML log into per-element HTML pages and shows them in an embedded browser. Browse picks
 * the file and calls OnGetLogsThread, which deletes the .htm files in the current directory,
 * clears the tree, and starts OnGetLogs on a worker thread along with a one-second UI timer. The
 * worker reads Time, Priority and Message values into arrayLogData, writes one page per containing
 * element name with a table row per entry, then closes each page. Once the worker has ended,
 * OnTimerTick lists the .htm files as tree nodes, and double-clicking a node navigates the browser
 * to that page.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Text;
using System.Reflection;
using System.Threading;

namespace LogViewer
{
	/// <summary>
	/// User control holding the file picker, progress bar, page tree and browser; every page it
	/// writes and reads lives in the process's current directory.
	/// </summary>
	public class LogViewer : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Built before InitializeComponent, with this control passed in as the containing control
		/// of its own browser.
		/// </summary>
		private LogViewerTabPage tabPage1;
		/// <summary>
		/// Path of the log to parse, set from the dialog; when it is empty or null, OnGetLogs
		/// parses nothing.
		/// </summary>
		private string strFileName;
		private string strEventLog;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button logViewerBrowser;
		private System.Windows.Forms.OpenFileDialog logViewerOpenFileDialog;
		/// <summary>
		/// Reader over the log's stream, created for each parse on the worker thread.
		/// </summary>
		private XmlTextReader xmlReader;
		/// <summary>
		/// Entries from the last parse; the worker clears and fills it, then reads it back to write
		/// the pages.
		/// </summary>
		private ArrayList arrayLogData;
		private System.Windows.Forms.TextBox fileNameBox;
		private System.Windows.Forms.TextBox eventLogBox;

		private AxSHDocVw.AxWebBrowser axWebBrowser1;
		private System.Windows.Forms.TreeView logViewerTree;

		public string FileName
		{
			get {return strFileName;}
			set {strFileName=value;}
		}

		public string EventLog
		{
			get {return strEventLog;}
			set {strEventLog=value;}
		}

		/// <summary>
		/// Page header text, rebuilt for every entry but written only when a page is first created.
		/// </summary>
		private StringBuilder	strHtml=new StringBuilder();
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.ProgressBar progressBar1;
		/// <summary>
		/// Writer for the page being written; each row write closes it, so it is reopened for every
		/// entry.
		/// </summary>
		private StreamWriter	stream;

		private ThreadStart		threadStart;
		/// <summary>
		/// Worker running OnGetLogs; kept so the next run can wait for it and the timer can check
		/// whether it is alive.
		/// </summary>
		private Thread			thread;
		/// <summary>
		/// Ticks every 1000 ms on the UI thread while a parse runs; OnGetLogsThread starts it and
		/// OnTimerTick stops it.
		/// </summary>
		private System.Windows.Forms.Timer timerThread;
		private System.ComponentModel.IContainer components;

		public LogViewer()
		{
			tabPage1=new LogViewerTabPage(this);
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The designer puts placeholder text in both boxes; they start empty here, matching an
			// empty FileName.
			fileNameBox.Text=string.Empty;
			eventLogBox.Text=string.Empty;
			FileName=string.Empty;

			arrayLogData=new ArrayList();

			tabPage1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			tabPage1.Location = new System.Drawing.Point(4, 22);
			tabPage1.Name = "tabPage1";
			tabPage1.Size = new System.Drawing.Size(456, 230);
			tabPage1.TabIndex = 0;
			tabPage1.Text = "Event Viewer Errors";
			tabPage1.ResumeLayout(false);

			// The progress bar is shown only while a parse runs; the event log box and the Get
			// Logs button stay hidden, so only the file name box and Browse are visible.
			progressBar1.Hide();
			eventLogBox.Hide();
			button1.Hide();
		}

		/// <summary>
		/// A TargetInvocationException raised while the components or child controls are disposed
		/// is swallowed, so disposal ends without it surfacing.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			try
			{
				if( disposing && components != null )
					components.Dispose();
				base.Dispose( disposing );
			}
			catch (TargetInvocationException) {}
		}

		#region Component Designer generated code
		
		/// <summary>
		/// Designer layout: the panel below the inputs holds the browser filling the left side, a
		/// 3-pixel splitter, and the tree docked right, and the timer fires OnTimerTick each
		/// second.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LogViewer));
			this.label1 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.fileNameBox = new System.Windows.Forms.TextBox();
			this.eventLogBox = new System.Windows.Forms.TextBox();
			this.logViewerBrowser = new System.Windows.Forms.Button();
			this.logViewerOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.logViewerTree = new System.Windows.Forms.TreeView();
			this.axWebBrowser1 = new AxSHDocVw.AxWebBrowser();
			this.panel1 = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.timerThread = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser1)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "FileName";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(376, 16);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(72, 24);
			this.button1.TabIndex = 2;
			this.button1.Text = "Get Logs";
			// 
			// fileNameBox
			// 
			this.fileNameBox.Location = new System.Drawing.Point(64, 16);
			this.fileNameBox.Name = "fileNameBox";
			this.fileNameBox.TabIndex = 3;
			this.fileNameBox.Text = "textBox1";
			// 
			// eventLogBox
			// 
			this.eventLogBox.Location = new System.Drawing.Point(272, 16);
			this.eventLogBox.Name = "eventLogBox";
			this.eventLogBox.TabIndex = 5;
			this.eventLogBox.Text = "textBox2";
			// 
			// logViewerBrowser
			// 
			this.logViewerBrowser.Location = new System.Drawing.Point(64, 40);
			this.logViewerBrowser.Name = "logViewerBrowser";
			this.logViewerBrowser.TabIndex = 6;
			this.logViewerBrowser.Text = "Browse";
			this.logViewerBrowser.Click += new System.EventHandler(this.OnLogViewerBrowse);
			// 
			// logViewerTree
			// 
			this.logViewerTree.BackColor = System.Drawing.SystemColors.ScrollBar;
			this.logViewerTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.logViewerTree.Dock = System.Windows.Forms.DockStyle.Right;
			this.logViewerTree.ImageIndex = -1;
			this.logViewerTree.Location = new System.Drawing.Point(284, 0);
			this.logViewerTree.Name = "logViewerTree";
			this.logViewerTree.SelectedImageIndex = -1;
			this.logViewerTree.Size = new System.Drawing.Size(180, 256);
			this.logViewerTree.TabIndex = 7;
			this.logViewerTree.DoubleClick += new System.EventHandler(this.OnSelectPage);
			// 
			// axWebBrowser1
			// 
			this.axWebBrowser1.ContainingControl = this;
			this.axWebBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axWebBrowser1.Enabled = true;
			this.axWebBrowser1.Location = new System.Drawing.Point(0, 0);
			this.axWebBrowser1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWebBrowser1.OcxState")));
			this.axWebBrowser1.Size = new System.Drawing.Size(281, 256);
			this.axWebBrowser1.TabIndex = 8;
			// 
			// panel1
			// 
			this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panel1.Controls.Add(this.axWebBrowser1);
			this.panel1.Controls.Add(this.splitter1);
			this.panel1.Controls.Add(this.logViewerTree);
			this.panel1.Location = new System.Drawing.Point(0, 80);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(464, 256);
			this.panel1.TabIndex = 9;
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
			this.splitter1.Location = new System.Drawing.Point(281, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 256);
			this.splitter1.TabIndex = 9;
			this.splitter1.TabStop = false;
			// 
			// progressBar1
			// 
			this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar1.Location = new System.Drawing.Point(208, 48);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(248, 23);
			this.progressBar1.TabIndex = 10;
			// 
			// timerThread
			// 
			this.timerThread.Interval = 1000;
			this.timerThread.Tick += new System.EventHandler(this.OnTimerTick);
			// 
			// LogViewer
			// 
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.logViewerBrowser);
			this.Controls.Add(this.eventLogBox);
			this.Controls.Add(this.fileNameBox);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panel1);
			this.Name = "LogViewer";
			this.Size = new System.Drawing.Size(464, 336);
			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// Asks for a log file and then always starts a parse; if the dialog is cancelled, FileName
		/// keeps its last value, so the old log is parsed again, or nothing is parsed when no file
		/// was ever chosen.
		/// </summary>
		private void OnLogViewerBrowse(object sender, System.EventArgs e)
		{
			logViewerOpenFileDialog=new OpenFileDialog();

			// Set Open File Dialog properties
			logViewerOpenFileDialog.DefaultExt = ".xml";
			// Opens in the current directory, the same folder the pages are written to and read
			// from.
			logViewerOpenFileDialog.InitialDirectory = Directory.GetCurrentDirectory();
			logViewerOpenFileDialog.ReadOnlyChecked = true;
			logViewerOpenFileDialog.Title = "LogViewer Open XML File";
			logViewerOpenFileDialog.Filter = "All Files (*.*)|*.*|XML Files (*.xml)|*.xml";

			if (logViewerOpenFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				FileName=logViewerOpenFileDialog.FileName;

				fileNameBox.Text=FileName;
			}

			progressBar1.Show();

			OnGetLogsThread();

		}

		/// <summary>
		/// Runs on the UI thread: waits out any earlier worker, removes the old pages, clears the
		/// tree, and starts the worker and the timer.
		/// </summary>
		private void OnGetLogsThread()
		{
			Cursor.Current=Cursors.WaitCursor;
			// A parse still running from an earlier Browse ends first, as both would share the
			// log data and the pages.
			if(thread!=null)
				thread.Join();
			threadStart=new ThreadStart(OnGetLogs);
			thread = new Thread(threadStart);

			// Delete all the files that are there in the current directory with an extension .htm
			string[] htmFiles=Directory.GetFiles(Directory.GetCurrentDirectory(),"*.htm");
			foreach(string file in htmFiles)
			{
				FileInfo htmFile=new FileInfo(file);
				htmFile.Delete();
			}

			// Emptied now because OnTimerTick adds a node per .htm file without clearing the tree
			// first.
			logViewerTree.Nodes.Clear();

			// The timer starts first, yet its Tick cannot run before thread.Start, since both
			// calls run inside this UI-thread handler, so IsAlive is only checked on a started
			// thread.
			timerThread.Start();
			thread.Start();

			progressBar1.PerformStep();
			Cursor.Current=Cursors.Default;
		}


		/// <summary>
		/// Worker-thread body: parses the log into arrayLogData, then writes the pages. Every error
		/// is reported in a message box, and while pages are being written an error also ends the
		/// method.
		/// </summary>
		public void OnGetLogs()
		{
			StringBuilder LogElement=new StringBuilder();
			StringBuilder Time=new StringBuilder();
			StringBuilder Priority=new StringBuilder();
			StringBuilder Message=new StringBuilder();
			ArrayList arrayFiles=new ArrayList();
			// Shared with earlier runs, so it is emptied first; with no file name the count stays
			// 0 and no pages are written.
			arrayLogData.Clear();
			
			FileStream logFileStream;
			if(FileName!=null && FileName!=string.Empty)
			{
				try
				{
					// FileShare.ReadWrite lets the log be opened while another process still has
					// it open for writing; the stream reads asynchronously through an 8-byte
					// buffer.
					logFileStream = new FileStream(FileName, FileMode.Open,FileAccess.Read,FileShare.ReadWrite,8,true);
				}
				catch(IOException ioExc)
				{
					// For example a page chosen as the log, deleted with the others before this ran.
					MessageBox.Show("Error opening xml file " +ioExc.Message);
					return;
				}
				
				// Create a new XmlTextReader object
				xmlReader = new XmlTextReader(logFileStream);
				// With no resolver set, the reader fetches no external DTDs or entities that the
				// log refers to.
				xmlReader.XmlResolver = null;

				try
				{
					// Set by any element other than Time, Priority or Message and cleared by
					// Message, so the container element adds no entry of its own.
					bool boolSkipEntry=false;
					while(xmlReader.Read())
					{
						switch(xmlReader.NodeType)
						{
							case XmlNodeType.Element:
								switch(xmlReader.Name)
								{
									case "Time":
										// Moves to the element's content so that Value is its
										// text; for example, <Time>10:02</Time> gives 10:02.
										xmlReader.Read();
										Time.Remove(0,Time.Length);
										Time.Append(xmlReader.Value);
										break;
									case "Priority":
										xmlReader.Read();
										Priority.Remove(0,Priority.Length);
										Priority.Append(xmlReader.Value);
										break;
									case "Message":
										xmlReader.Read();
										Message.Remove(0,Message.Length);
										Message.Append(xmlReader.Value);
										boolSkipEntry=false;
										break;
									// Any other element names the group that the following entries
									// belong to, and that name becomes the page name.
									default:
										LogElement.Remove(0,LogElement.Length);
										LogElement.Append(xmlReader.LocalName);
										boolSkipEntry=true;
										break;
								}
								// Example:
								// <Net><Time>t</Time><Priority>Errors</Priority><Message>m</Message></Net>
								// adds one entry {Net, t, Errors, m}. Net sets the flag, Time and
								// Priority leave it set, and Message clears it. Values a group
								// does not supply are carried over from the previous group.
								if(boolSkipEntry==false)
								{
									LogData objData=new LogData();
									objData.Element=LogElement.ToString();
									objData.Time=Time.ToString();
									objData.Priority=Priority.ToString();
									objData.Message=Message.ToString();
									arrayLogData.Add(objData);
								}
								break;
						}
					}
				}
				catch(XmlException xmlExc)
				{
					// Show the Error Message
					MessageBox.Show("Error opening xml file " +xmlExc.Message);
				}
				// Closes the log's stream as well.
				xmlReader.Close();
			}

			// Total Entries in the ArrayList
			int arrayTotal=arrayLogData.Count;

			// Appended to every page once all rows are written, closing the table, form, body and
			// html that the header opened.
			String closeHtmlFile="\n\t\t\t</TABLE>\n\t\t</FORM>\n\t</BODY>\n</HTML>";
			// One step per entry, so the bar is full once every row is written.
			OnProgress(delegate
			{
				progressBar1.Maximum=arrayTotal;
				progressBar1.Step=1;
				progressBar1.Minimum=0;
				progressBar1.Value=0;
			});
			// Entries are handled in file order; the first entry of an element creates its page,
			// and later ones append rows to it.
			for(int i=0;i<arrayTotal;i++)
			{
				LogData objLogData=(LogData)arrayLogData[i];
				if(strHtml!=null && strHtml.Length>0)
					strHtml.Remove(0,strHtml.Length);

				strHtml.Append("<HTML>\n\t<HEAD>\n\t\t<TITLE>"+System.Net.WebUtility.HtmlEncode(objLogData.Element)+"</TITLE>\n\t\t<META http-equiv=\"Content-Type\" content=\"text-html; charset=utf-8\">\n\t\t</TITLE>\n\t</HEAD>\n\t<BODY>\n\t\t<FORM bgcolor=\"seashell\">\n\t\t\t<TABLE border=5 cellspacing=0 cellpadding=1 width=90%>");

				// A relative name, so the page lands in the current directory as <Element>.htm,
				// for example Net.htm.
				FileInfo fileComponent=new FileInfo(objLogData.Element+".htm");

				// True when this element already has a page in arrayFiles, found by comparing
				// element names.
				bool pageStarted=false;
				if(arrayFiles!=null && arrayFiles.Count!=0)
				{
					// Check the Element Name
					foreach(FileData subFile in arrayFiles)
						if(subFile.Element==objLogData.Element)
							pageStarted=true;
				}

				if(!pageStarted)
				{
					// Any page left from an earlier run is removed, then created afresh and given
					// the header.
					fileComponent.Delete();
					stream = new StreamWriter(fileComponent.Create());

					FileData component=new FileData();
					component.Element=objLogData.Element;
					component.File=fileComponent.FullName;
					component.Name=fileComponent.Name;
					arrayFiles.Add(component);

					stream.Write(strHtml.ToString(),0,strHtml.Length);
				}
				else
				{
					try
					{
						// Opens the existing page for appending, since StreamWrite closed it after
						// the previous row.
						stream = new StreamWriter(objLogData.Element+".htm",true);
					}
					catch (UnauthorizedAccessException UaExc)
					{
						// Show the Message
						MessageBox.Show("Error opening the htm file "+objLogData.Element+".htm : "+UaExc.Message);
						Cursor.Current=Cursors.Default;
						return;
					}
					catch (ArgumentNullException ArgNullExc)
					{
						// Show the Message
						MessageBox.Show("Error opening the htm file "+objLogData.Element+".htm : "+ArgNullExc.Message);
						Cursor.Current=Cursors.Default;
						return;
					}
					catch (ArgumentException ArgExc)
					{
						// Show the Message
						MessageBox.Show("Error opening the htm file "+objLogData.Element+".htm : "+ArgExc.Message);
						Cursor.Current=Cursors.Default;
						return;
					}
					catch (DirectoryNotFoundException DirExc)
					{
						// Show the Message
						MessageBox.Show("Error opening the htm file "+objLogData.Element+".htm : "+DirExc.Message);
						Cursor.Current=Cursors.Default;
						return;
					}
					catch (IOException ioExc)
					{
						// Show the Message
						MessageBox.Show("Error opening the htm file "+objLogData.Element+".htm : "+ioExc.Message);
						Cursor.Current=Cursors.Default;
						return;
					}
					catch (System.Security.SecurityException SecExc)
					{
						// Show the Message
						MessageBox.Show("Error opening the htm file "+objLogData.Element+".htm : "+SecExc.Message);
						Cursor.Current=Cursors.Default;
						return;
					}
				}
				// Writes the row and closes the stream, then advances the bar one step on the UI
				// thread.
				StreamWrite(stream,objLogData);
				OnProgress(progressBar1.PerformStep);
			}

			// Pages are closed in creation order, one per distinct element; an error ends the
			// method and leaves the later pages without closing tags.
			foreach(FileData fileData in arrayFiles)
			{
				try
				{
					stream = new StreamWriter(fileData.File,true);
					stream.Write(closeHtmlFile,0,closeHtmlFile.Length);
					stream.Close();
				}
				catch (UnauthorizedAccessException UaExc)
				{
					// Show the Message
					MessageBox.Show("Error opening the htm file "+fileData.File+UaExc.Message);
					Cursor.Current=Cursors.Default;
					return;
				}
				catch (ArgumentNullException ArgNullExc)
				{
					// Show the Message
					MessageBox.Show("Error opening the htm file "+fileData.File+ArgNullExc.Message);
					Cursor.Current=Cursors.Default;
					return;
				}
				catch (ArgumentException ArgExc)
				{
					// Show the Message
					MessageBox.Show("Error opening the htm file "+fileData.File+ArgExc.Message);
					Cursor.Current=Cursors.Default;
					return;
				}
				catch (DirectoryNotFoundException DirExc)
				{
					// Show the Message
					MessageBox.Show("Error opening the htm file "+fileData.File+DirExc.Message);
					Cursor.Current=Cursors.Default;
					return;
				}
				catch (IOException ioExc)
				{
					// Show the Message
					MessageBox.Show("Error opening the htm file "+fileData.File+ioExc.Message);
					Cursor.Current=Cursors.Default;
					return;
				}
				catch (System.Security.SecurityException SecExc)
				{
					// Show the Message
					MessageBox.Show("Error opening the htm file "+fileData.File+SecExc.Message);
					Cursor.Current=Cursors.Default;
					return;
				}
			}
		}

		/// <summary>
		/// Runs a progress bar call on the UI thread that owns the bar, since the worker thread
		/// may not touch the control.
		/// </summary>
		private void OnProgress(MethodInvoker call)
		{
			// BeginInvoke queues the call without waiting, so the worker keeps going while the bar
			// updates.
			if(progressBar1.InvokeRequired)
				progressBar1.BeginInvoke(call);
			else
				call();
		}

		/// <summary>
		/// Appends one table row of Time, Priority and Message cells to the page, HTML-encoding the
		/// text, and closes the stream, so callers must reopen it for the next row.
		/// </summary>
		private void StreamWrite(StreamWriter stream,LogData data)
		{
			stream.Write("\n\t\t\t\t<TR>\n\t\t\t\t\t<TD>");
			stream.Write("<FONT color=\"black\">");
			stream.Write(System.Net.WebUtility.HtmlEncode(data.Time));
			stream.Write("\n\t\t\t\t\t</TD>");
			stream.Write("\n\t\t\t\t\t<TD>");
			// Picks the font color from the priority name, for example red for Errors; a name not
			// listed writes no color tag.
			switch(data.Priority)
			{
				case "All":
					stream.Write("<FONT color=\"black\">");
					break;
				case "WarningsAndErrors":
					stream.Write("<FONT color=\"gray\">");
					break;
				case "Errors":
					stream.Write("<FONT color=\"red\">");
					break;
				case "Warning":
					stream.Write("<FONT color=\"firebrick\">");
					break;
				case "Note":
					stream.Write("<FONT color=\"mediumblue\">");
					break;
				case "Important":
					stream.Write("<FONT color=\"cornflowerblue\">");
					break;
				case "HighLight":
					stream.Write("<FONT color=\"green\">");
					break;
				case "Progress":
					stream.Write("<FONT color=\"steelblue\">");
					break;
				default:
					break;
			}

			stream.Write(System.Net.WebUtility.HtmlEncode(data.Priority));
			stream.Write("</FONT>");
			stream.Write("\n\t\t\t\t\t</TD>");
			stream.Write("\n\t\t\t\t\t<TD>");
			// The message cell gets the same color as the priority cell.
			switch(data.Priority)
			{
				case "All":
					stream.Write("<FONT color=\"black\">");
					break;
				case "WarningsAndErrors":
					stream.Write("<FONT color=\"gray\">");
					break;
				case "Errors":
					stream.Write("<FONT color=\"red\">");
					break;
				case "Warning":
					stream.Write("<FONT color=\"firebrick\">");
					break;
				case "Note":
					stream.Write("<FONT color=\"mediumblue\">");
					break;
				case "Important":
					stream.Write("<FONT color=\"cornflowerblue\">");
					break;
				case "HighLight":
					stream.Write("<FONT color=\"green\">");
					break;
				case "Progress":
					stream.Write("<FONT color=\"steelblue\">");
					break;
				default:
					break;
			}

			stream.Write(System.Net.WebUtility.HtmlEncode(data.Message));
			stream.Write("</FONT>");
			stream.Write("\n\t\t\t\t\t</TD>");
			stream.Write("\n\t</TR>");
			stream.Close();
		}

		/// <summary>
		/// Double-click handler: opens the page named by the selected node, rebuilding its path
		/// from the current directory, so it relies on the directory the pages were written to.
		/// </summary>
		private void OnSelectPage(object sender, System.EventArgs e)
		{
			if(logViewerTree.SelectedNode==null)
				return;

			StringBuilder buff=new StringBuilder();
			buff.Append(Directory.GetCurrentDirectory());
			buff.Append(Path.DirectorySeparatorChar);
			buff.Append(logViewerTree.SelectedNode.Text);
			buff.Append(".htm");

			// Empty objects fill the optional Navigate arguments, which must be passed by
			// reference.
			Object flags=new object();
			Object targetFrameName=new object();
			Object postData=new object();
			Object headers=new object();

			try
			{
				axWebBrowser1.Navigate(buff.ToString(),ref flags,ref targetFrameName,ref postData,ref headers);
			}
			catch(Exception exc)
			{
				MessageBox.Show("Just Checking "+exc.Message);
			}
		}

		/// <summary>
		/// Polls every second on the UI thread, so the tree is only filled and the progress bar
		/// hidden here, after the worker has ended.
		/// </summary>
		private void OnTimerTick(object sender, System.EventArgs e)
		{
			// Check the thread if it is alive
			if(!thread.IsAlive)
			{
				// Every .htm file in the directory becomes a node; since older pages were deleted
				// before the worker started, these are the pages of the last parse.
				string[] htmFiles=Directory.GetFiles(Directory.GetCurrentDirectory(),"*.htm");
				StringBuilder buff=new StringBuilder(" ");
				StringBuilder fileName=new StringBuilder(" ");

				int startIndex,endIndex;
				for(int i=0;i<htmFiles.Length;i++)
				{
					buff.Remove(0,buff.Length);

					// Strips the directory, then everything from .htm onward, so a path ending in
					// Net.htm gives the node Net, which OnSelectPage turns back into that path.
					startIndex=htmFiles[i].LastIndexOf(Path.DirectorySeparatorChar);
					buff.Append(htmFiles[i].Substring(startIndex+1));

					endIndex=buff.ToString().IndexOf(".htm");
					fileName.Remove(0,fileName.Length);
					fileName.Append(buff.ToString().Substring(0,endIndex));
					logViewerTree.Nodes.Add(fileName.ToString());
					buff.Remove(0,buff.Length);
				}

				// Stopping here makes this the last tick, so the tree is filled once per run.
				progressBar1.Hide();
				timerThread.Stop();
			}
		}

		/// <summary>
		/// One log entry: the containing element name plus the Time, Priority and Message text in
		/// effect when it was recorded.
		/// </summary>
		private class LogData
		{
			String strElement;
			String strTime;
			String strPriority;
			String strMessage;

			public LogData()
			{
			}

			public String Element
			{
				get{return strElement;}
				set{strElement=value;}
			}
			public String Time
			{
				get{return strTime;}
				set{strTime=value;}
			}
			public String Priority
			{
				get{return strPriority;}
				set{strPriority=value;}
			}
			public String Message
			{
				get{return strMessage;}
				set{strMessage=value;}
			}
		}

		/// <summary>
		/// One written page: Element matches it to entries, File is the full path the closing tags
		/// are appended to, and Name is the file name.
		/// </summary>
		private class FileData
		{
			String strFile;
			String strElement;
			String strName;
			
			public FileData()
			{
			}

			public String File
			{
				get{return strFile;}
				set{strFile=value;}
			}
			public String Element
			{
				get{return strElement;}
				set{strElement=value;}
			}
			public String Name
			{
				get{return strName;}
				set{strName=value;}
			}

		}
	}
}
