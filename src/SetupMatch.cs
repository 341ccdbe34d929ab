/*
 * A Windows Forms dialog that builds a list of allowed PK3 files, checks each one on disk, uploads
 * any the remote service lacks, publishes the list under a match ID, and copies that ID to the
 * clipboard. The shared state is FormattedSafePK3String, a run of "path:md5|" entries.
 * btn_SelectPK3_Click fills it, PopulateList shows it, and btn_CreateNewMatch_Click and
 * WriteNewList consume it. Uploads start asynchronously in UploadFile while the create handler
 * polls UploadHasCompleted, which client_UploadFileCompleted sets. Config persists the last
 * selected list and the RCON checkbox, and the Load handler restores both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Support;

namespace MOHAAC
{
	public sealed class SetupMatch : Form
	{
		/// <summary>
		/// Rebuilt on every create click from FormattedSafePK3String; an entry is added only after
		/// it passes the existence, size, name and checksum checks.
		/// </summary>
		private readonly List<SafeFile> _listOfSafeFiles = new List<SafeFile>();

		/// <summary>
		/// Set after the first list file loads, so LengthOfInitialACList records only the first
		/// loaded length.
		/// </summary>
		public bool FirstACSelect = false;
		/// <summary>
		/// Entries look like "C:/maps/a.pk3:9f3c...|". New entries are skipped when their checksum
		/// already appears anywhere in the string.
		/// </summary>
		public string FormattedSafePK3String = String.Empty;
		/// <summary>
		/// Set only when a .txt list is chosen; gates the prompt to rewrite the list after a match
		/// is created.
		/// </summary>
		public bool HasSelectedACList = false;
		/// <summary>
		/// Display length right after the first list load; a different length later means entries
		/// were added.
		/// </summary>
		public int LengthOfInitialACList = 0;
		/// <summary>
		/// Volatile because the completion callback writes it and the polling loop in the create
		/// handler reads it; the loop resets it to false after each upload.
		/// </summary>
		public volatile bool UploadHasCompleted;
		/// <summary>
		/// Error from the last finished upload, or null when it succeeded.
		/// </summary>
		private Exception UploadFailure;
		public UploadData Upload;

		private IContainer components;
		private GroupBox groupBox1;
		private TextBox tB_MatchID;
		private Button btn_CreateNewMatch;
		private Button btn_Help;
		private OpenFileDialog ofd_SelectAC_txt;
		private Label label1;
		private Button btn_SelectPK3;
		private OpenFileDialog openfd_SelectPK3;
		private RichTextBox rtb_UploadInfo;
		private SaveFileDialog sfd_SaveFileList;
		private Button btn_SetNonAC;
		private CheckBox cb_BroadcastRCON;
		private GroupBox groupBox2;
		private RichTextBox rtb_UploadLog;
		private BackgroundWorker backgroundWorker1;
		private ProgressBar pb_UploadProgress;
		private PictureBox pictureBox2;
		private PictureBox pictureBox1;
		private ToolTip toolTip1;

		/// <summary>
		/// Progress reporting must be enabled or the worker's ProgressChanged handler never fires.
		/// </summary>
		public SetupMatch()
		{
			InitializeComponent();

			backgroundWorker1.WorkerReportsProgress = true;
		}

		/// <summary>
		/// Turns byte counts into a percentage for the progress bar, e.g. 3,000 of 12,000 bytes
		/// sent gives 25.0, so the bar shows 25.
		/// </summary>
		private void UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
		{
			// Ignore the warning... we want maximum precision
			var bytesSent = double.Parse(e.BytesSent.ToString(CultureInfo.InvariantCulture));
			// Ignore the warning... we want maximum precision
			var totalBytesToSend = double.Parse(e.TotalBytesToSend.ToString(CultureInfo.InvariantCulture));

			// Ignore the warning... we want maximum precision
			var percentageUploaded = (bytesSent / totalBytesToSend) * 100;

			// Truncation drops fractions, so 99.9 percent shows as 99 and never rounds up to 100
			// early.
			pb_UploadProgress.Value = int.Parse(Math.Truncate(percentageUploaded).ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Starts the upload and returns at once; the caller learns the outcome only through
		/// client_UploadFileCompleted setting UploadFailure and UploadHasCompleted.
		/// </summary>
		private void UploadFile(UploadData upload)
		{
			using (ExtendedWebClient client = new ExtendedWebClient())
			{
				// Add the event handler
				client.UploadProgressChanged += UploadProgressChanged;
				client.UploadFileCompleted += client_UploadFileCompleted;

				//Upload the file to the URI.
				// The 'UploadFileAsync(Uri address, string fileName)' method
				// enables to upload the file to the specified URI asynchronously.
				client.Timeout = -1; // indefinite -- let the web server figure out timeout
				client.UploadFileAsync(new Uri(upload.URL), upload.FileToPost);
			}
		}

		/// <summary>
		/// Queries the server with the escaped match ID and returns false when the reply equals
		/// OperationInvalidServerID or the request throws; any other reply counts as an existing
		/// ID.
		/// </summary>
		public bool CheckMatchID()
		{
			try
			{
				var postData = String.Format(Constants.MOHAACMasterServerReportServerCheckID, Uri.EscapeDataString(tB_MatchID.Text));

				string response;
				using (WebClient webclient = new WebClient())
				{
					response = webclient.DownloadString(postData);
				}

				if (response == Constants.OperationInvalidServerID)
					// Doesn't exist
					return false;
			}
			catch (Exception ex)
			{
				// Failures are logged and treated the same as an unknown ID.
				Log.AddLine(
					"EXCEPTION: " + ex.Message + ", STACK: " + ex.StackTrace + ", STACK: " + ex.StackTrace + ", INNER EXCEPTION: "
					+ (ex.InnerException != null ? ex.InnerException.Message : String.Empty) + ", SOURCE: " + ex.Source);
				return false;
			}

			// It exists
			return true;
		}

		/// <summary>
		/// The error is stored before the flag is raised, so the polling loop never sees completion
		/// without the matching error.
		/// </summary>
		private void client_UploadFileCompleted(object sender, UploadFileCompletedEventArgs e)
		{
			UploadFailure = e.Error;
			UploadHasCompleted = true;
		}

		/// <summary>
		/// Runs in three phases, and any failure shows a message and stops the whole click. It
		/// validates every entry, uploads entries the service reports missing, then publishes the
		/// list for the match ID and checks the server's answer. Only after all three does it copy
		/// the ID, offer to rewrite the list, open RCON if chosen, and close.
		/// </summary>
		private void btn_CreateNewMatch_Click(object sender, EventArgs e)
		{
			if (!String.IsNullOrEmpty(FormattedSafePK3String))
			{
				// Break down the string into a list of safe files, anew on every click
				_listOfSafeFiles.Clear();
				// The Where filter drops the empty piece left after the final '|' and any entry
				// missing a name or checksum.
				string[] splitString = FormattedSafePK3String.Split('|');
				foreach (
					var file in
						splitString.Select(s => s.Split(':')).Where(file => !String.IsNullOrEmpty(file[0]) && !String.IsNullOrEmpty(file[1]))
					)
				{
					SafeFile safeFile = new SafeFile { FileName = file[0], Checksum = file[1] };

					// Paths are normalised by replacing EscapedBackSlash with ForwardSlash before
					// every filesystem call.
					if (File.Exists(file[0].Replace(Constants.EscapedBackSlash, Constants.ForwardSlash)))
					{
						// The limit is 60 * 1024 * 1024 = 62,914,560 bytes; a larger file aborts
						// the click.
						if (MOHAACFunctions.GetFileSize(file[0].Replace(Constants.EscapedBackSlash, Constants.ForwardSlash)) > 60 * 1024 * 1024)
						{
							DialogResult result = MessageBox.Show(
								Constants.PleaseRemoveSafeFile + file[0] + Constants.BecauseItIsOverSizeLimit,
								Constants.UploadError, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							return;
						}

						if (MOHAACFunctions.GetFileNameFromPath(file[0].Replace(Constants.EscapedBackSlash, Constants.ForwardSlash))
							.Contains(Constants.Pk3Uppercase))
						{
							DialogResult result = MessageBox.Show(
								Constants.PleaseRemoveSafeFile + file[0] + Constants.BecauseItContainsPk3InFileName,
								Constants.UploadError, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							return;
						}

						// Both hashes are lowercased so hex case differences do not count as a
						// changed file.
						if (MOHAACFunctions.GetMD5HashFromFile(file[0].Replace(Constants.EscapedBackSlash, Constants.ForwardSlash)).ToLower()
							!= file[1].ToLower())
						{
							DialogResult result = MessageBox.Show(
								Constants.SafeFileChecksumChangedPrefix + MOHAACFunctions.GetFileNameFromPath(file[0]) + Constants.BecauseItHasChangedChecksums,
								Constants.UploadError, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							return;
						}
					}
					else
					{
						DialogResult result = MessageBox.Show(
							Constants.PleaseRemoveSafeFile + file[0] + Constants.BecauseItCouldNotBeFoundAnymore, Constants.SafeFileMissingTitle,
							MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return;
					}

					_listOfSafeFiles.Add(safeFile);
				}

				foreach (var safeFile in _listOfSafeFiles)
				{
					// Each validated file is looked up on the service by checksum alone.
					var fileToPost = safeFile.FileName.Replace(Constants.EscapedBackSlash, Constants.ForwardSlash);

					var postData = string.Format(Constants.MOHAACMasterServerRetrieveInfoViaCDNMD5,
						Uri.EscapeDataString(safeFile.Checksum));

					string response;
					using (WebClient webclient = new WebClient())
					{
						response = webclient.DownloadString(postData);
					}

					// A file is uploaded only when the lookup response says the service lacks it.
					// Otherwise the file is just logged as placed and nothing is sent.
					if (response.ToLower().Contains(Constants.FileNotOnOurServersIdentifier))
					{
						if (File.Exists(fileToPost))
						{
							// The file was found, now try and upload it
							rtb_UploadLog.Text += Constants.UploadingPrefix + MOHAACFunctions.GetFileNameFromPath(fileToPost)
												  + Constants.UploadingSuffix;
							rtb_UploadLog.SelectionStart = rtb_UploadLog.TextLength;
							rtb_UploadLog.ScrollToCaret();

							// Wait 50ms before trying to send it - give the textbox enough time to be redrawn
							Thread.Sleep(50);
							Application.DoEvents();

							// The upload URL carries the file name and its stored checksum.
							var tempUpload = new UploadData
							{
								FileToPost = fileToPost,
								URL =
									String.Format(Constants.SubmitNewSafeFileFromLocalServerURL, MOHAACFunctions.GetFileNameFromPath(fileToPost),
										safeFile.Checksum)
							};

							// Make an asynchronous upload request
							UploadFile(tempUpload);

							// Wait for it to complete
							while (!UploadHasCompleted)
							{
								// Let the window breathe
								Application.DoEvents();
								Thread.Sleep(50);
							}

							// Resetting is required, or the next file's wait loop would exit at
							// once on the stale flag.
							UploadHasCompleted = false;
							// A failed upload stops the action before the match is published.
							if (UploadFailure != null)
							{
								MessageBox.Show(UploadFailure.Message, Constants.UploadError, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								return;
							}
							// Skips the "placing" log line, which is only for files the service
							// already holds.
							continue;
						}

						// The file was NOT found, therefore alert the user
						MessageBox.Show(
							Constants.PleaseRemoveSafeFile + fileToPost + Constants.BecauseItCouldNotBeFoundAnymore, Constants.SafeFileMissingTitle,
							MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return;
					}

					// Reached when the service already has the file; it is logged and nothing is
					// sent.
					rtb_UploadLog.Text += Constants.PlacingPrefix + MOHAACFunctions.GetFileNameFromPath(fileToPost) + Constants.PlacingSuffix;
					rtb_UploadLog.SelectionStart = rtb_UploadLog.TextLength;
					rtb_UploadLog.ScrollToCaret();
				}
			}

			// Then we set the non AC PK3 list
			if (FormattedSafePK3String != null)
			{
				var splitString = FormattedSafePK3String.Split('|');

				var stringToSend = String.Empty;

				// Full paths are cut to file names, e.g. "C:/main/mod.pk3:ab12|" becomes
				// "mod.pk3:ab12|".
				foreach (
					var file in
						splitString.Select(s => s.Split(':')).Where(file => !String.IsNullOrEmpty(file[0]) && !String.IsNullOrEmpty(file[1]))
					)
				{
					// Change the old full path into just the file name * 2 (MD5 * Filename)
					stringToSend += MOHAACFunctions.GetFileNameFromPath(file[0]) + ":" + file[1] + "|";
				}

				var postData = String.Format(Constants.BroadcastSafeFiles, Uri.EscapeDataString(stringToSend),
					Uri.EscapeDataString(tB_MatchID.Text));

				string response;
				using (WebClient webclient = new WebClient())
				{
					response = webclient.DownloadString(postData);
				}

				// The broadcast reply is discarded; this second query reads back the list the
				// server holds for the ID.
				postData = String.Format(Constants.MOHAACMasterServerCheckSafeFilesForID, Uri.EscapeDataString(tB_MatchID.Text));

				using (WebClient webclient = new WebClient())
				{
					response = webclient.DownloadString(postData);
				}

				// A failure marker aborts before the clipboard copy and close, leaving the dialog
				// open.
				if (response.Contains(Constants.OperationFailureTryAgain))
				{
					DialogResult result = MessageBox.Show(
						Constants.ActivationCodeCopiedBefore + tB_MatchID.Text + Constants.PleaseTryAgain,
						Constants.ActivationCodeCopiedErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}

				// Any reply without the success marker is treated as an unknown outcome and also
				// aborts.
				if (!response.Contains(Constants.OperationSuccess))
				{
					DialogResult result = MessageBox.Show(Constants.OperationUnknownAlert, Constants.ActivationCodeCopiedErrorTitle,
						MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
			}

			// Clipboard errors are swallowed so the rest of the finish still runs.
			try
			{
				Clipboard.SetText(tB_MatchID.Text);
			}
			catch
			{
				// Ignore error
			}

			// Alert the user
			MessageBox.Show(
				Constants.ActivationCodeCopiedBefore + tB_MatchID.Text + Constants.ActivationCodeCopiedAfter,
				Constants.ActivationCodeCopiedTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

			// Prompt to write out a file
			if (HasSelectedACList)
				if (rtb_UploadInfo.TextLength != LengthOfInitialACList)
				{
					DialogResult result = MessageBox.Show(Constants.CouldYouReWriteEnabledPk3FilesIfYouGetTimeInTheFuture,
						Constants.WriteEnablePK3Files, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (result == DialogResult.Yes)
						WriteNewList();
				}

			if (cb_BroadcastRCON.Checked)
			{
				var rCon = new RConBroadcast();
				rCon.Show();
			}

			// The form is disposed and closed only when every phase has passed.
			Dispose();
			Close();
		}

		/// <summary>
		/// Clears and rebuilds the display, one line per entry showing the file name, an arrow and
		/// its checksum.
		/// </summary>
		private void PopulateList()
		{
			rtb_UploadInfo.Text = String.Empty;

			var splitString = FormattedSafePK3String.Split('|');

			// Then display it
			foreach (
				var file in
					splitString.Select(s => s.Split(':')).Where(file => !String.IsNullOrEmpty(file[0]) && !String.IsNullOrEmpty(file[1]))
				)
			{
				// Change the old full path into just the file name MD5 + FileName
				rtb_UploadInfo.Text += MOHAACFunctions.GetFileNameFromPath(file[0]) + Constants.ArrowForListOfPK3sAndMD5sListing + file[1] +
									   Constants.NewLine;
			}
		}

		/// <summary>
		/// Writes FormattedSafePK3String, full paths included, to the chosen file, then opens
		/// Explorer on that file's folder. Cancelling the save dialog writes nothing and opens
		/// nothing.
		/// </summary>
		public void WriteNewList()
		{
			sfd_SaveFileList.InitialDirectory = Application.StartupPath + Constants.PathForExtraFiles;

			// Get the file save name
			var dialogResult = sfd_SaveFileList.ShowDialog();

			if (dialogResult != DialogResult.OK)
				return;

			var saveFile = sfd_SaveFileList.FileName;

			var writeStream = new StreamWriter(saveFile);

			writeStream.Write(FormattedSafePK3String);

			writeStream.Close();

			// Start the exe
			var path = MOHAACFunctions.GetPathFromFile(sfd_SaveFileList.FileName);

			// Explorer's path is built from the Windows directory variable plus ExplorerExe.
			var envWinDir = Environment.GetEnvironmentVariable(Constants.EnvironmentWinDir);

			var process = new Process
			{
				StartInfo =
				{
					FileName = envWinDir + Constants.ExplorerExe,
					Arguments = "\"" + path + "\""
				}
			};

			process.Start();
		}

		/// <summary>
		/// Newlines are removed, entries with an empty name or an empty checksum are dropped, and
		/// every remaining entry must have a checksum and a pk3 or PK3 ending. For example,
		/// "a.pk3:ff|b.txt:ee|" fails on b.txt, and "a.pk3|" fails for lacking a checksum. A file
		/// with no entries passes.
		/// </summary>
		private static bool IsValidSafeFileList(string filePath)
		{
			string fileContents = File.ReadAllText(filePath).Replace(Environment.NewLine, Constants.EmptyString);
			var splitString = (from s in fileContents.Split('|')
							   select s.Split(':')).Where(file => !string.IsNullOrEmpty(file[0]) && (file.Length < 2 || !string.IsNullOrEmpty(file[1])));
			return splitString.All(file => file.Length > 1 && (file[0].EndsWith(Constants.pk3) || file[0].EndsWith(Constants.PK3)));
		}

		/// <summary>
		/// The dialog opens only when FileName is empty, which lets the Load handler preset a saved
		/// list and load it without prompting. A .txt choice is validated and merged; PK3 choices
		/// are hashed and appended.
		/// </summary>
		private void btn_SelectPK3_Click(object sender, EventArgs e)
		{
			if (Directory.Exists(Application.StartupPath + Constants.PathForExtraFiles))
				ofd_SelectAC_txt.InitialDirectory = Application.StartupPath + Constants.PathForExtraFiles;

			if (String.IsNullOrEmpty(ofd_SelectAC_txt.FileName))
				ofd_SelectAC_txt.ShowDialog();

			if (String.IsNullOrEmpty(ofd_SelectAC_txt.FileName))
				return;

			if (ofd_SelectAC_txt.FileName.EndsWith(Constants.txt))
			{
				// It's an AC selection file

				HasSelectedACList = true;

				Config config = new Config { cfgFile = Constants.ConfigName_mpf };

				// Write to the CFG file
				config.SetValue(Constants.ScriptSafeFileLastSelectedKey, ofd_SelectAC_txt.FileName);

				if (IsValidSafeFileList(ofd_SelectAC_txt.FileName))
				{
					var fileContents =
						File.ReadAllText(ofd_SelectAC_txt.FileName).Replace(Environment.NewLine, Constants.EmptyString);

					// Break down each line
					foreach (
						string[] splitString in
							from s in fileContents.Split('|')
							where !string.IsNullOrEmpty(s)
							select s.Split(':') into splitString where !FormattedSafePK3String.Contains(splitString[1]) select splitString)
					{
						FormattedSafePK3String += splitString[0] + ":" + splitString[1] + "|";
					}

					// Reset rTB
					PopulateList();

					if (!FirstACSelect)
					{
						LengthOfInitialACList = rtb_UploadInfo.TextLength;
						FirstACSelect = true;
					}

					// Clearing FileName makes the next click show the dialog again.
					ofd_SelectAC_txt.FileName = String.Empty;
					return;
				}

				// After this warning, control falls through to the PK3 loop, which skips names
				// without a pk3 ending.
				MessageBox.Show(Constants.InvalidEnabledPk3File, Constants.GenericError, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// Selection was of PK3 files

			// Used to checksum the selected files
			FileUtilities fileUtilities = new FileUtilities();

			// Gather filenames and their checksums
			foreach (var pk3File in ofd_SelectAC_txt.FileNames)
			{
				if (pk3File.ToLower().EndsWith(Constants.pk3) || pk3File.ToLower().EndsWith(Constants.PK3))
				{
					// The duplicate check uses the MOHAACFunctions hash, while the stored checksum
					// comes from FileUtilities.
					if (FormattedSafePK3String.Contains(MOHAACFunctions.GetMD5HashFromFile(pk3File)))
						continue;

					FormattedSafePK3String += pk3File.Replace(Environment.NewLine, Constants.EmptyString) +
											  ":" + fileUtilities.ComputeMd5Hash(pk3File) +
											  "|";
				}
			}

			// Reset rTB
			PopulateList();

			// Reset Openfiledialog
			ofd_SelectAC_txt.FileName = String.Empty;
		}

		/// <summary>
		/// Builds a fresh list file from the chosen PK3s, deduplicated by checksum, saves it under
		/// the extra-files folder (created if missing) and opens that folder. It does not touch
		/// FormattedSafePK3String.
		/// </summary>
		private void btn_Help_Click(object sender, EventArgs e)
		{
			openfd_SelectPK3.ShowDialog();

			if (String.IsNullOrEmpty(openfd_SelectPK3.FileName))
				return;

			if (!Directory.Exists(Application.StartupPath + Constants.PathForExtraFiles))
				Directory.CreateDirectory(Application.StartupPath + Constants.PathForExtraFiles);

			var safeFileList = new StringBuilder();
			FileUtilities fileUtilities = new FileUtilities();

			// Gather filenames and their checksums
			foreach (var pk3File in openfd_SelectPK3.FileNames)
			{
				if (!pk3File.ToLower().EndsWith(Constants.pk3) && !pk3File.ToLower().EndsWith(Constants.PK3))
					continue;

				// The hash is computed once for the duplicate check and again for the appended
				// entry.
				if (!safeFileList.ToString().Contains(fileUtilities.ComputeMd5Hash(pk3File)))
					safeFileList.Append(pk3File + ":" + fileUtilities.ComputeMd5Hash(pk3File) + "|");
			}

			sfd_SaveFileList.InitialDirectory = Application.StartupPath + Constants.PathForExtraFiles;

			// Get the file save name
			var dialogResult = sfd_SaveFileList.ShowDialog();

			if (dialogResult != DialogResult.OK)
				return;

			var saveFile = sfd_SaveFileList.FileName;

			var writeStream = new StreamWriter(saveFile);

			writeStream.Write(safeFileList.ToString());

			writeStream.Close();

			// Show the folder holding the list
			var path = MOHAACFunctions.GetPathFromFile(sfd_SaveFileList.FileName);

			var envWinDir = Environment.GetEnvironmentVariable(Constants.EnvironmentWinDir);

			var process = new Process
			{
				StartInfo =
				{
					FileName = envWinDir + Constants.ExplorerExe,
					Arguments = "\"" + path + "\""
				}
			};

			process.Start();
		}

		/// <summary>
		/// Bound to the form's Load event. It reloads the last list by presetting FileName and
		/// calling the select handler, which then skips its dialog, and it restores the RCON
		/// checkbox.
		/// </summary>
		private void cb_BroadcastRCON_Load(object sender, EventArgs e)
		{
			// Get the last selected file
			Config config = new Config { cfgFile = Constants.ConfigName_mpf };
			string lastFile = config.GetValue(Constants.ScriptSafeFileLastSelectedKey);

			// An empty config value, written by btn_SetNonAC_Click, means no list is reloaded.
			if (lastFile != Constants.EmptyStringForConfigValue)
			{
				if (File.Exists(lastFile))
				{
					ofd_SelectAC_txt.FileName = lastFile;

					btn_SelectPK3_Click(this, e);
				}
			}

			cb_BroadcastRCON.Checked = config.GetValue(Constants.ScriptBroadcastRCONMatch) == Constants.True;
		}

		/// <summary>
		/// Clears the list, the display and the remembered file, so the next load restores nothing.
		/// </summary>
		private void btn_SetNonAC_Click(object sender, EventArgs e)
		{
			FormattedSafePK3String = String.Empty;

			Config config = new Config { cfgFile = Constants.ConfigName_mpf };
			config.SetValue(Constants.ScriptSafeFileLastSelectedKey, Constants.EmptyStringForConfigValue);

			rtb_UploadInfo.Text = String.Empty;
		}

		/// <summary>
		/// Bound to the checkbox's Click event, so it saves on user clicks but not when the Load
		/// handler sets Checked.
		/// </summary>
		private void cb_BroadcastRCON_CheckedChanged(object sender, EventArgs e)
		{
			Config config = new Config { cfgFile = Constants.ConfigName_mpf };
			config.SetValue(Constants.ScriptBroadcastRCONMatch,
				!cb_BroadcastRCON.Checked ? Constants.False : Constants.True);
		}

		private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			pb_UploadProgress.Value = e.ProgressPercentage;
		}

		/// <summary>
		/// Every text change runs a blocking server lookup. A false result, meaning unknown ID or
		/// failed lookup, colours the create button LightGreen; a found ID colours it LightSalmon.
		/// </summary>
		private void tB_MatchID_TextChanged(object sender, EventArgs e)
		{
			try
			{
				if (CheckMatchID() == false)
					btn_CreateNewMatch.BackColor = Color.LightGreen;
				else
					btn_CreateNewMatch.BackColor = Color.LightSalmon;
			}
			catch
			{
				// Ignore exception
			}
		}

		/// <summary>
		/// The title and body text come from separate constants and are set each time the mouse
		/// enters.
		/// </summary>
		private void pictureBox2_MouseEnter(object sender, EventArgs e)
		{
			toolTip1.ToolTipTitle = Constants.PleaseSelectFilesContainOldACFiles;
			toolTip1.SetToolTip(pictureBox2, Constants.PleaseSelectFilesContainOldACFiles_2);
		}

		private void pictureBox1_MouseEnter(object sender, EventArgs e)
		{
			toolTip1.ToolTipTitle = Constants.WhatCreateMatchDoes;
			toolTip1.SetToolTip(pictureBox1, Constants.BroadCasts);
		}

		/// <summary>
		/// Disposes the designer container, which holds the tooltip, before the base form cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the controls and wires the handlers, including Load to cb_BroadcastRCON_Load
		/// and the checkbox Click to cb_BroadcastRCON_CheckedChanged.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupMatch));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btn_SelectPK3 = new System.Windows.Forms.Button();
			this.tB_MatchID = new System.Windows.Forms.TextBox();
			this.btn_CreateNewMatch = new System.Windows.Forms.Button();
			this.cb_BroadcastRCON = new System.Windows.Forms.CheckBox();
			this.btn_Help = new System.Windows.Forms.Button();
			this.ofd_SelectAC_txt = new System.Windows.Forms.OpenFileDialog();
			this.openfd_SelectPK3 = new System.Windows.Forms.OpenFileDialog();
			this.rtb_UploadInfo = new System.Windows.Forms.RichTextBox();
			this.sfd_SaveFileList = new System.Windows.Forms.SaveFileDialog();
			this.btn_SetNonAC = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rtb_UploadLog = new System.Windows.Forms.RichTextBox();
			this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
			this.pb_UploadProgress = new System.Windows.Forms.ProgressBar();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.pictureBox1);
			this.groupBox1.Controls.Add(this.pictureBox2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.btn_SelectPK3);
			this.groupBox1.Controls.Add(this.tB_MatchID);
			this.groupBox1.Controls.Add(this.btn_CreateNewMatch);
			this.groupBox1.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupBox1.Location = new System.Drawing.Point(3, 14);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
			this.groupBox1.Size = new System.Drawing.Size(393, 175);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Setup New Game";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = global::Support.ImageResources.question_white_icon;
			this.pictureBox2.Location = new System.Drawing.Point(282, 34);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(20, 22);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox2.TabIndex = 16;
			this.pictureBox2.TabStop = false;
			this.pictureBox2.MouseEnter += new System.EventHandler(this.pictureBox2_MouseEnter);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::Support.ImageResources.question_white_icon;
			this.pictureBox1.Location = new System.Drawing.Point(282, 74);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(20, 22);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox1.TabIndex = 16;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.MouseEnter += new System.EventHandler(this.pictureBox1_MouseEnter);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(44, 37);
			this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(71, 17);
			this.label1.TabIndex = 3;
			this.label1.Text = "Match Activation";
			// 
			// btn_SelectPK3
			// 
			this.btn_SelectPK3.Location = new System.Drawing.Point(97, 71);
			this.btn_SelectPK3.Margin = new System.Windows.Forms.Padding(4);
			this.btn_SelectPK3.Name = "btn_SelectPK3";
			this.btn_SelectPK3.Size = new System.Drawing.Size(176, 30);
			this.btn_SelectPK3.TabIndex = 2;
			this.btn_SelectPK3.Text = "Select Allowed Files";
			this.btn_SelectPK3.UseVisualStyleBackColor = true;
			this.btn_SelectPK3.Click += new System.EventHandler(this.btn_SelectPK3_Click);
			// 
			// tB_MatchID
			// 
			this.tB_MatchID.Location = new System.Drawing.Point(116, 34);
			this.tB_MatchID.Margin = new System.Windows.Forms.Padding(4);
			this.tB_MatchID.Name = "tB_MatchID";
			this.tB_MatchID.Size = new System.Drawing.Size(160, 22);
			this.tB_MatchID.TabIndex = 1;
			this.tB_MatchID.TextChanged += new System.EventHandler(this.tB_MatchID_TextChanged);
			// 
			// btn_CreateNewMatch
			// 
			this.btn_CreateNewMatch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.btn_CreateNewMatch.Location = new System.Drawing.Point(63, 107);
			this.btn_CreateNewMatch.Margin = new System.Windows.Forms.Padding(4);
			this.btn_CreateNewMatch.Name = "btn_CreateNewMatch";
			this.btn_CreateNewMatch.Size = new System.Drawing.Size(255, 52);
			this.btn_CreateNewMatch.TabIndex = 0;
			this.btn_CreateNewMatch.Text = "Create New Match";
			this.btn_CreateNewMatch.UseVisualStyleBackColor = false;
			this.btn_CreateNewMatch.Click += new System.EventHandler(this.btn_CreateNewMatch_Click);
			// 
			// cb_BroadcastRCON
			// 
			this.cb_BroadcastRCON.AutoSize = true;
			this.cb_BroadcastRCON.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cb_BroadcastRCON.Location = new System.Drawing.Point(53, 76);
			this.cb_BroadcastRCON.Margin = new System.Windows.Forms.Padding(4);
			this.cb_BroadcastRCON.Name = "cb_BroadcastRCON";
			this.cb_BroadcastRCON.Size = new System.Drawing.Size(251, 21);
			this.cb_BroadcastRCON.TabIndex = 3;
			this.cb_BroadcastRCON.Text = "Open RCON Panel at Start Match";
			this.cb_BroadcastRCON.UseVisualStyleBackColor = true;
			this.cb_BroadcastRCON.Click += new System.EventHandler(this.cb_BroadcastRCON_CheckedChanged);
			// 
			// btn_Help
			// 
			this.btn_Help.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.btn_Help.Location = new System.Drawing.Point(73, 32);
			this.btn_Help.Margin = new System.Windows.Forms.Padding(4);
			this.btn_Help.Name = "btn_Help";
			this.btn_Help.Size = new System.Drawing.Size(227, 28);
			this.btn_Help.TabIndex = 6;
			this.btn_Help.Text = "Clear";
			this.btn_Help.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btn_Help.UseVisualStyleBackColor = false;
			this.btn_Help.Click += new System.EventHandler(this.btn_Help_Click);
			// 
			// ofd_SelectAC_txt
			// 
			this.ofd_SelectAC_txt.Filter = "Safe Files (*.pk3)|*.pk3|Enabled PK3 List (*.txt)|*.txt";
			this.ofd_SelectAC_txt.Multiselect = true;
			this.ofd_SelectAC_txt.Title = "Select the PK3 files (not .jar) which will NOT be checked for their contents e.g." +
									"CVAR settings, when the game starts";
			// 
			// openfd_SelectPK3
			// 
			this.openfd_SelectPK3.Filter = "Safe Files (*.pk3)|*.pk3";
			this.openfd_SelectPK3.Multiselect = true;
			this.openfd_SelectPK3.Title = "Select the PK3 files to save into an enabled PK3 list";
			// 
			// rtb_UploadInfo
			// 
			this.rtb_UploadInfo.Location = new System.Drawing.Point(401, 23);
			this.rtb_UploadInfo.Margin = new System.Windows.Forms.Padding(4);
			this.rtb_UploadInfo.Name = "rtb_UploadInfo";
			this.rtb_UploadInfo.ReadOnly = true;
			this.rtb_UploadInfo.Size = new System.Drawing.Size(337, 282);
			this.rtb_UploadInfo.TabIndex = 1;
			this.rtb_UploadInfo.Text = "";
			// 
			// sfd_SaveFileList
			// 
			this.sfd_SaveFileList.Filter = "Enabled Pure Files List (*.txt)|*.txt";
			// 
			// btn_SetNonAC
			// 
			this.btn_SetNonAC.Font = new System.Drawing.Font("Tahoma", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btn_SetNonAC.Location = new System.Drawing.Point(531, 314);
			this.btn_SetNonAC.Margin = new System.Windows.Forms.Padding(4);
			this.btn_SetNonAC.Name = "btn_SetNonAC";
			this.btn_SetNonAC.Size = new System.Drawing.Size(59, 23);
			this.btn_SetNonAC.TabIndex = 2;
			this.btn_SetNonAC.Text = "Clear Pure";
			this.btn_SetNonAC.UseVisualStyleBackColor = true;
			this.btn_SetNonAC.Click += new System.EventHandler(this.btn_SetNonAC_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.cb_BroadcastRCON);
			this.groupBox2.Controls.Add(this.btn_Help);
			this.groupBox2.Location = new System.Drawing.Point(5, 204);
			this.groupBox2.Margin = new System.Windows.Forms.Padding(4);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Padding = new System.Windows.Forms.Padding(4);
			this.groupBox2.Size = new System.Drawing.Size(389, 123);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Setup Game Type";
			// 
			// rtb_UploadLog
			// 
			this.rtb_UploadLog.Location = new System.Drawing.Point(156, 351);
			this.rtb_UploadLog.Margin = new System.Windows.Forms.Padding(4);
			this.rtb_UploadLog.Name = "rtb_UploadLog";
			this.rtb_UploadLog.ReadOnly = true;
			this.rtb_UploadLog.Size = new System.Drawing.Size(469, 86);
			this.rtb_UploadLog.TabIndex = 4;
			this.rtb_UploadLog.Text = "";
			// 
			// backgroundWorker1
			// 
			this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
			// 
			// pb_UploadProgress
			// 
			this.pb_UploadProgress.Location = new System.Drawing.Point(232, 444);
			this.pb_UploadProgress.Name = "pb_UploadProgress";
			this.pb_UploadProgress.Size = new System.Drawing.Size(305, 23);
			this.pb_UploadProgress.TabIndex = 5;
			// 
			// SetupMatch
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(748, 486);
			this.Controls.Add(this.pb_UploadProgress);
			this.Controls.Add(this.rtb_UploadLog);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.btn_SetNonAC);
			this.Controls.Add(this.rtb_UploadInfo);
			this.Controls.Add(this.groupBox1);
			this.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetupMatch";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Setup Match";
			this.Load += new System.EventHandler(this.cb_BroadcastRCON_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

	 }

		/// <summary>
		/// One parsed list entry; FileName may still hold a full path with escaped backslashes.
		/// </summary>
		public struct SafeFile
		{
			public string FileName;
			public string Checksum;
		}

		/// <summary>
		/// The target URL and local path for one upload, built per file in the create handler.
		/// </summary>
		public struct UploadData
		{
			public string URL;
			public string FileToPost;
		}
	}
}
