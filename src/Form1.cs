using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace MOHAAC
{
	public sealed partial class Form1 : Form
	{
		/// <summary>
		/// Returns the part of the path before its last backslash, with any ".log" text removed.
		/// For "C:\games\main\server.log" there are 3 backslashes, so copying stops at the third
		/// and gives "C:\games\main". On any exception it logs and returns an empty string.
		/// </summary>
		private static string GetDirectoryPath(string path)
		{
			try
			{
				char[] folder = new char[path.Length];
				int index = path.Length - 1;
				int backslashCount = 0;
				// Counts backslashes from the end down to index 1. A backslash at index 0 is not
				// counted.
				while (index > 0)
				{
					if (path[index] == '\\')
					{
						backslashCount++;
					}
					index--;
				}
				index = 0;
				int length = 0;
				char[] pathChars = path.ToCharArray();
				for (int i = 0; i < pathChars.Length; i++)
				{
					char c = pathChars[i];
					if (c == '\\')
					{
						index++;
					}
					// Copying stops at the backslash that brings the count up to the total, so
					// that backslash and everything after it are dropped.
					if (index == backslashCount)
					{
						break;
					}
					folder[length] = c;
					length++;
				}
				return new string(folder, 0, length).Replace(".log", string.Empty);
			}
			catch
			{
				Log.AddLine("EXCEPTION AT GetFileNameFromPath");
			}
			return string.Empty;
		}

		/// <summary>
		/// The path can only be chosen while the box is empty. After a choice it becomes read-only
		/// and is saved to settings.cfg under "serverdump", so picking another file needs a
		/// restart.
		/// </summary>
		private void OnBrowseClick(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(this.pathTextBox.Text))
			{
				try
				{
					this.openFileDialog.ShowDialog();
					if (string.IsNullOrEmpty(this.openFileDialog.FileName))
					{
						return;
					}
					this.pathTextBox.Text = this.openFileDialog.FileName;
					this.pathTextBox.ReadOnly = true;
					new Config
					{
						cfgFile = "settings.cfg"
					}.SetValue("serverdump", this.pathTextBox.Text);
					return;
				}
				catch (Exception ex)
				{
					Log.AddLine(string.Concat(new string[]
					{
						"EXCEPTION AT SelectServerLogFile",
						ex.Message,
						"#",
						ex.StackTrace,
						"#",
						ex.InnerException != null ? ex.InnerException.Message : string.Empty,
						"#",
						ex.Source
					}));
					return;
				}
			}
			MessageBox.Show("Restart the application in order to re-select your server.log file", "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		/// <summary>
		/// Sends nothing unless both the player name and the match name are set. Network errors are
		/// only logged.
		/// </summary>
		private void SendEventReport(string playerName, string message, string category, int flag)
		{
			try
			{
				if (!string.IsNullOrEmpty(this.MOHAAPlayerName) && !string.IsNullOrEmpty(this.state.MatchName))
				{
					string urlFormat = "http://reports.example/report.php?ban={0}&username={1}&ip={2}&port={3}&servername={4}&serverip={5}&serverport={6}&gameid={7}";
					string url = string.Format(urlFormat, new object[]
					{
						Uri.EscapeDataString(playerName),
						Uri.EscapeDataString(message),
						Uri.EscapeDataString(category),
						flag,
						Uri.EscapeDataString(this.MatchIdTextBox.Text),
						Uri.EscapeDataString(this.state.MatchName),
						Uri.EscapeDataString(this.account.Address),
						Uri.EscapeDataString(this.account.Name)
					});
					using (WebClient webClient = new WebClient())
					{
						webClient.DownloadString(url);
					}
				}
			}
			catch
			{
				Log.AddLine("EXCEPTION AT BanPlayerFromServer");
			}
		}

		private void SendSessionReport(string playerName, int launchCount, string locale, int failureCount)
		{
			try
			{
				// Sent as 1 once the game is no longer running and 0 while it runs.
				int gameClosed = 0;
				if (!this.state.IsGameRunning)
				{
					gameClosed = 1;
				}
				if (!string.IsNullOrEmpty(this.MOHAAPlayerName))
				{
					// Integer division drops partial seconds before the conversion. 125999 ms
					// becomes 125 s, which is 0:2:5.
					TimeSpan timeSpan = TimeSpan.FromSeconds(Convert.ToDouble((Environment.TickCount - this.state.LaunchTick) / 1000));
					if (string.IsNullOrEmpty(this.state.ServerAddress))
					{
						this.state.ServerAddress = string.Empty;
					}
					string urlFormat = "http://reports.example/report.php?endjoin={0}&port={1}&username={2}&ip={3}&count={4}&time={5}&playerip={6}&version={7}&gameid={8}&banned={9}&servername={10}&serverip={11}&serverport={12}";
					string url = string.Format(urlFormat, new object[]
					{
						Uri.EscapeDataString(playerName),
						launchCount,
						Uri.EscapeDataString(locale),
						failureCount,
						Uri.EscapeDataString(this.MatchIdTextBox.Text),
						this.state.BusyCount,
						Convert.ToString(timeSpan.Hours + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds),
						++this.state.EventCount,
						Uri.EscapeDataString(this.state.ServerAddress),
						gameClosed,
						Uri.EscapeDataString(this.account.Address),
						Uri.EscapeDataString(this.state.MatchName),
						Uri.EscapeDataString(this.account.Name)
					});
					using (WebClient webClient = new WebClient())
					{
						webClient.DownloadString(url);
					}
				}
			}
			catch
			{
				Log.AddLine("EXCEPTION AT SetEndJoinOnServer");
			}
		}

		/// <summary>
		/// Returns the text after the last backslash, or the whole input when it has none. For
		/// "C:\a\b.log" this gives "b.log".
		/// </summary>
		public string GetFileNameFromPath(string input)
		{
			string[] parts = input.Split(new char[]
			{
				'\\'
			});
			return parts[parts.Length - 1];
		}

		/// <summary>
		/// Searches with an ordinal (case-sensitive) match and uses the first occurrence of the
		/// key. Returns an empty string when the key is missing or the scan runs past the end of
		/// the data, which is caught below.
		/// </summary>
		private static string ExtractConfigValue(string data, string key)
		{
			try
			{
				int index = data.IndexOf(key, StringComparison.Ordinal);
				if (index == -1)
				{
					return string.Empty;
				}
				int lineLength = 0;
				int quoteOffset = 0;
				// quoteOffset becomes the distance from the key's start to the first double quote after
				// it.
				while (data[index++] != '"')
				{
					quoteOffset++;
				}
				index -= quoteOffset;
				// Scans on to the next '\n'. lineLength is that distance measured from just after the
				// key start, and the two rewinds return index to that point before the slice is
				// taken.
				while (data[index++] != '\n')
				{
					lineLength++;
				}
				index -= lineLength;
				return data.Substring(index + quoteOffset - 1, lineLength - quoteOffset);
			}
			catch
			{
				Log.AddLine("EXCEPTION AT GetConfigCvarData");
			}
			return string.Empty;
		}

		/// <summary>
		/// Does nothing when the file is missing. Shows a warning instead of writing when the file
		/// is read-only.
		/// </summary>
		public void InsertValueInConfig(string configpath, string value)
		{
			try
			{
				if (File.Exists(configpath))
				{
					FileInfo fileInfo = new FileInfo(configpath);
					if (!fileInfo.IsReadOnly)
					{
						string contents = File.ReadAllText(configpath);
						// The insert is skipped when the value already appears anywhere in the
						// file, ignoring case. This keeps repeated launches from adding duplicate
						// lines.
						if (!contents.ToLower().Contains(value.ToLower()))
						{
							string[] lines = contents.Split(new char[]
							{
								'\n'
							});
							StringBuilder stringBuilder = new StringBuilder();
							bool inserted = false;
							foreach (string line in lines)
							{
								// The file is split on '\n', so each line is written back with
								// "\r\n", keeping a '\r' it already has.
								if (line.Contains("\r"))
								{
									stringBuilder.Append(line + "\n");
								}
								else
								{
									stringBuilder.Append(line + "\r\n");
								}
								// The value goes in once, right after the first line containing
								// "seta cg_testName ". The flag stops it from being added again
								// after any later match.
								if (line.Contains("seta cg_testName ") && !inserted)
								{
									stringBuilder.Append(value + "\r\n");
									inserted = true;
								}
							}
							using (StreamWriter streamWriter = new StreamWriter(configpath))
							{
								streamWriter.Write(stringBuilder.ToString());
							}
						}
					}
					else
					{
						MessageBox.Show("Your config.cfg is read-only.\nRemove the read-only flag and restart the game in order to allow the program to save your playername in the game.", "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
				}
			}
			catch
			{
				Log.AddLine("EXCEPTION AT InsertValueInConfig");
			}
		}

		private void OnLaunchClick(object sender, EventArgs e)
		{
			// The waits below pump messages, so a launch that comes in meanwhile is not started
			// a second time.
			if (this.launchRunning)
			{
				return;
			}
			this.launchRunning = true;
			try
			{
				if (string.IsNullOrEmpty(this.MOHAAPath))
				{
					return;
				}
				this.ConfigPath = this.MOHAAPath + "\\config.cfg";
				if (!File.Exists(this.ConfigPath))
				{
					MessageBox.Show("Missing config.cfg\nEither run the game and start a server or join a serve/local, and disconnect.", "Incorrect Medal of Honor path selected", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				// Windows line breaks become plain ones before parsing, so a value lookup ends at
				// the '\n' of its line.
				this.ConfigData = File.ReadAllText(this.ConfigPath).Replace("\r\n", "\n");
				if (string.IsNullOrEmpty(this.ConfigData))
				{
					MessageBox.Show("Leave the Validation checkbox unchecked.\nYour config.cfg file is empty.\nJoin a server or a local game first.", "Incorrect Medal of Honor path selected", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					Form1.ExitProcess(0u);
				}
				this.MOHAAPlayerName = Form1.ExtractConfigValue(this.ConfigData, "seta name \"").Replace("\\\"", string.Empty);
				if (string.IsNullOrEmpty(this.MOHAAPlayerName))
				{
					MessageBox.Show("Player name not found, re-enter an empty server in order to fetch your playername in your .cfg file?", "Incorrect Medal of Honor path selected", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
				}
				if (string.IsNullOrEmpty(this.ConfigData))
				{
					MessageBox.Show("The game or server was re-run without closing this program.\nPlease, close this program and restart it.", "Incorrect Medal of Honor path selected", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
				}
				// LaunchCount is still 0 here on the first run, so only that report is tagged
				// "(Joined)".
				if (this.state.LaunchCount == 0)
				{
					this.SendEventReport(this.MOHAAPlayerName, "Server name: " + DateTime.Now + " (Joined)", this.state.Category, 1);
				}
				else
				{
					this.SendEventReport(this.MOHAAPlayerName, "Server name: " + DateTime.Now, this.state.Category, 1);
				}
				this.state.AutoLogin = this.minimizeMenuItem.Checked;
				this.AppendOutput("seta cg_testName \"" + this.MOHAAPlayerName + "\r");
				this.state.VerifyStartTick = Form1.GetTickCount();
				this.SendSessionReport(this.MOHAAPlayerName, this.state.LaunchCount, this.state.Locale, this.state.FailureCount);
				this.AppendOutput("Starting verification...");
				BackgroundWorker verifyWorker = new BackgroundWorker();
				verifyWorker.DoWork += new DoWorkEventHandler(this.CheckDataFolderFiles);
				verifyWorker.WorkerReportsProgress = false;
				verifyWorker.RunWorkerAsync();
				// The UI thread pumps messages while it waits, so the window stays responsive
				// during verification.
				while (verifyWorker.IsBusy)
				{
					Application.DoEvents();
					Thread.Sleep(100);
				}
				this.AppendOutput("seta cg_testName \"\"");
				// The file check and the window scan run at the same time. Only the file check is
				// waited on below, so the window scan may still be running when the summary is
				// shown.
				BackgroundWorker fileCheckWorker = new BackgroundWorker();
				fileCheckWorker.DoWork += new DoWorkEventHandler(this.VerifyGameFiles);
				fileCheckWorker.WorkerReportsProgress = false;
				fileCheckWorker.RunWorkerAsync();
				this.AppendOutput("Scanning open windows...");
				BackgroundWorker windowScanWorker = new BackgroundWorker();
				windowScanWorker.DoWork += new DoWorkEventHandler(this.ScanOpenWindows);
				windowScanWorker.WorkerReportsProgress = false;
				windowScanWorker.RunWorkerAsync();
				// The count goes up before the summary checks, so a value of 1 there means this is
				// the first run in this process.
				this.state.LaunchCount++;
				while (fileCheckWorker.IsBusy)
				{
					Application.DoEvents();
					Thread.Sleep(100);
				}
				// GetTickCount is unsigned, so the elapsed time is divided as uint and shown in
				// whole seconds.
				this.AppendOutput("Verification finished in " + Convert.ToString((Form1.GetTickCount() - this.state.VerifyStartTick) / 1000u) + " seconds.");
				if (this.state.LaunchCount == 1 && this.state.FailureCount == 0)
				{
					this.SendEventReport(this.MOHAAPlayerName, "Local game left at " + Convert.ToString(this.state.FailureCount), this.state.Category, 1);
				}
				else if (this.state.LaunchCount == 1 && this.state.FailureCount >= 1)
				{
					this.SendEventReport(this.MOHAAPlayerName, "Local game left at " + Convert.ToString(this.state.FailureCount), this.state.Category, 0);
					MessageBox.Show("You spent a very short amount of time on that server.   Restart the Medal of Honor game to make sure your .cfg file got proper values.", "Thanks for using MOHAAC", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else if (this.state.LaunchCount > 1 && this.state.FailureCount >= 1)
				{
					string text = "Player ";
					this.SendEventReport(this.MOHAAPlayerName, text + Convert.ToString(this.state.LaunchCount) + " count local left at " + Convert.ToString(this.state.FailureCount) + " minutes", this.state.Category, 0);
					string text2 = " count, local game played ";
					string text3 = " minutes.\nYou join the same local server more than once in the same instance of MOHAAC.exe.\nMake sure you send us your log from each server you joined so we can detect 1 CDKeys being used on multiple servers.";
					MessageBox.Show(text + Convert.ToString(this.state.LaunchCount) + text2 + Convert.ToString(this.state.FailureCount) + text3, "Thanks for using MOHAAC", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			catch
			{
				Log.AddLine("EXCEPTION AT btnStartApplication_Click");
			}
			finally
			{
				this.launchRunning = false;
			}
		}
	}
}
