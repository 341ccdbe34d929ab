/*
 * Checks log files, folders and the running game for signs of altered game content, and reports
 * each finding through SendEventReport. A finding that counts as a failure also raises the shared
 * state.FailureCount and tints the output area LightSalmon, and PlayAlertSound later reads that
 * counter. Checks that read from the game process run on a new BackgroundWorker so they do not
 * block the UI thread. CheckPathConflict instead waits on the UI thread, pumping messages until
 * state.ModuleList is non-empty. The three option toggles each write an on or off value under
 * their own key in the same Config file and keep their menu item's check mark in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Threading;
using System.Management;
using Support;
namespace MOHAAC
{
    public sealed partial class Form1 : Form
    {
        #region Scan a log file for module signatures
        // Checks every line of a log file against the known signatures and reports each hit.
        private void ScanLogFile(string filePath)
        {
            // A missing file is skipped without any report or log entry.
            if (File.Exists(filePath))
            {
                // Each row pairs a key for a search text (column 0) with a key for the report
                // prefix (column 1). Both are turned into strings by ResourceStrings.DecodeString
                // each time they are used. Many rows share the same prefix key.
                int[,] checks =
                {
                    { 18268, 77946 }, { 78019, 78078 }, { 69717, 78167 }, { 78240, 78167 }, { 78259, 78167 },
                    { 78272, 78167 }, { 78285, 78167 }, { 78296, 78167 }, { 78315, 78167 }
                };
                string[] lines = File.ReadAllLines(filePath);
                foreach (string line in lines)
                {
                    // Every row is tested against the lowercased line, and one line can match
                    // several rows. Each match sends its own report and adds its own increment, so
                    // three matching rows on one line raise FailureCount by three.
                    for (int i = 0; i < checks.GetLength(0); i++)
                    {
                        if (line.ToLower().Contains(ResourceStrings.DecodeString(checks[i, 0])))
                        {
                            // The report is prefix + the full line in its original case + the
                            // suffix from key 9530; the last argument is 0.
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(checks[i, 1]) + line + ResourceStrings.DecodeString(9530), state.Category, 0);
                            Interlocked.Increment(ref state.FailureCount);
                            SetOutputBackColor(Color.LightSalmon);
                        }
                    }
                    // This rule is separate from the table. Containment is tested on the
                    // lowercased line, but the exemption uses a case-sensitive Equals on the
                    // original line, so only an exact, same-case copy of the allowed line escapes
                    // a report.
                    if (line.ToLower().Contains(ResourceStrings.DecodeString(5945)))
                    {
                        if (!line.Equals(ResourceStrings.DecodeString(78332)))
                        {
                            // Reported with the last argument set to 1 and without raising
                            // FailureCount or changing the colour, so this finding is logged but not
                            // treated like the other hits.
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(78353) + line + ResourceStrings.DecodeString(9530), state.Category, 1);
                        }
                    }
                    // A third rule runs on the same line. Here the exemption uses a case-sensitive
                    // Contains on the original line, so any line that holds the allowed text
                    // anywhere is not reported.
                    if (line.ToLower().Contains(ResourceStrings.DecodeString(78406)))
                    {
                        if (!line.Contains(ResourceStrings.DecodeString(78439)))
                        {
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(78484) + line + ResourceStrings.DecodeString(9530), state.Category, 0);
                            Interlocked.Increment(ref state.FailureCount);
                            SetOutputBackColor(Color.LightSalmon);
                        }
                    }
                }
            }
        }
        #endregion

        #region Local function for recursive searching of a folder, parsing for unpure files and then examining the contents.
        // Local function for recursive searching of a folder, parsing for unpure files and then examining the contents.
        private void ScanFolderForFiles(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    string[] lines;
                    string filePath;
                    // Only the files directly in this folder are read here; subfolders follow
                    // after the loop.
                    foreach (string file in Directory.GetFiles(path))
                    {
                        // A file that cannot be read is logged and the scan goes on with the next.
                        try
                        {
                            filePath = file;
                            // A file is read only if its size is below 10 * 1024 = 10240 as
                            // measured by GetFileSize and it is not locked. Larger or locked files
                            // are passed over without a log entry.
                            if (File.Exists(filePath) && MOHAACFunctions.GetFileSize(filePath) < (10 * 1024) && !MOHAACFunctions.IsFileLocked(new System.IO.FileInfo(filePath)))
                            {
                                // Two files under the game folder are excluded. Each path is built
                                // by joining MOHAAPath with a decoded name and is compared
                                // ignoring case. The match therefore only works when MOHAAPath is
                                // written with the same separators as the paths that
                                // Directory.GetFiles returns.
                                if (!filePath.ToLower().Equals(MOHAAPath.ToLower() + ResourceStrings.DecodeString(3583)))
                                {
                                    if (!filePath.ToLower().Equals(MOHAAPath.ToLower() + ResourceStrings.DecodeString(43791)))
                                    {
                                        lines = File.ReadAllLines(filePath);
                                        // An empty file gives no lines and is skipped.
                                        if (lines.Any())
                                        {
                                            foreach (string line in lines)
                                            {
                                                // The ban list is fetched again for every line, so a
                                                // file of 50 lines calls GetBanList 50 times.
                                                List<string> ___banList = ScriptCommands.GetBanList();
                                                ___banList.ForEach(delegate(string s)
                                                {
                                                    // Each ban entry is compared ignoring case, and one
                                                    // line can match several entries, sending one report
                                                    // per entry.
                                                    if (line.ToLower().Contains(s.ToLower()))
                                                    {
                                                        // The format puts the matched entry first, so entry
                                                        // "abc" on the line "x abc y" gives "abc: x abc y".
                                                        SendEventReport(MOHAAPlayerName, string.Format("{1}: {0}", line, s), state.Category, 0);
                                                        Interlocked.Increment(ref state.FailureCount);
                                                        SetOutputBackColor(Color.LightSalmon);
                                                    }
                                                });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.AddLine("ScanFolderForFiles: " + file + ": " + ex.Message);
                        }
                    }
                    // Each subfolder is scanned by its own call after this folder's files, so the
                    // files lying directly in the starting path are read too, and a subfolder that
                    // cannot be read stops only itself.
                    foreach (string directory in Directory.GetDirectories(path))
                    {
                        ScanFolderForFiles(directory);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.AddLine("ScanFolderForFiles: " + path + ": " + ex.Message);
            }
        }
        #endregion
        #region Background Sleep
        private void SleepInBackground(object sender, DoWorkEventArgs e)
        {
            // e.Argument must be a boxed int of milliseconds, or the cast throws. The sleep blocks
            // the worker thread, not the UI.
            System.Threading.Thread.Sleep((int)e.Argument);
        }
        #endregion
        #region Custom Key Assignment
        private void OpenCustomKeyAssignPrimary(object sender, EventArgs e)
        {
            // Argument 1 opens the form for the primary key; the secondary handler passes 0. Show
            // is not modal, so the main form stays usable while it is open.
            AssignCustomKey f = new AssignCustomKey(1);
            f.Show();
        }

        private void OpenCustomKeyAssignSecondary(object sender, EventArgs e)
        {
            AssignCustomKey f = new AssignCustomKey(0);
            f.Show();
        }
        #endregion
        #region Play Sounds On Injection
        private void PlayAlertSound(object sender, EventArgs e)
        {
            // A sound plays only when the menu option is checked and at least one failure has been
            // counted. Any exception from playback is swallowed.
            try { if (playSoundMenuItem.Checked && state.FailureCount > 0) { //Play sound on process finding.
                    PlaySound.PlaySoundA(0);
                } }
            catch { }
        }
        #endregion

        #region Settings Management
        private void ToggleSoundOption(object sender, EventArgs e)
        {
            // A new Config is created on each toggle and pointed at the file named by key 2490.
            // The other two toggles use the same file and differ only in the setting key they
            // write.
            Config RegSettings = new Config() { cfgFile = ResourceStrings.DecodeString(2490) };
            // Checked and CheckState are both set so that they agree. The value from key 2231 is
            // stored for off and the value from key 2213 for on, the same pair the other toggles
            // use.
            if (playSoundMenuItem.Checked == true)
            {//Toggle DISABLE
                playSoundMenuItem.Checked = false;
                playSoundMenuItem.CheckState = CheckState.Unchecked;
                RegSettings.SetValue(ResourceStrings.DecodeString(61939), ResourceStrings.DecodeString(2231));
            }
            else
            {//Toggle ENABLE
                playSoundMenuItem.Checked = true;
                playSoundMenuItem.CheckState = CheckState.Checked;
                RegSettings.SetValue(ResourceStrings.DecodeString(61939), ResourceStrings.DecodeString(2213));
            }
        }

        private void ToggleModOption(object sender, EventArgs e)
        {
            Config RegSettings = new Config() { cfgFile = ResourceStrings.DecodeString(2490) };
            if (ModMenuItem.Checked == true)
            {//Toggle DISABLE
                ModMenuItem.Checked = false;
                ModMenuItem.CheckState = CheckState.Unchecked;
                RegSettings.SetValue(ResourceStrings.DecodeString(62026), ResourceStrings.DecodeString(2231));
            }
            else
            {//Toggle ENABLE
                ModMenuItem.Checked = true;
                ModMenuItem.CheckState = CheckState.Checked;
                RegSettings.SetValue(ResourceStrings.DecodeString(62026), ResourceStrings.DecodeString(2213));
            }
        }
        #endregion
        #region Monitor To Prevent Hidden Changes INJ. EXT.
        private void OnRefreshTimerTick(object sender, EventArgs e)
        {
            try {
                if (state.IsGameRunning)
                {
                    // Once a tick finds the game running, the interval becomes 480000 ms, which is
                    // 8 minutes, for all later ticks. While the game is not running, the interval
                    // is left unchanged and the modules are not gathered.
                    WatchTimer.Interval = 480000;
                    AssimilateMOHAAModules();
                }}
            catch { Log.AddLine(ResourceStrings.DecodeString(78626)); }
        }
        #endregion
        #region Module Path Check
        private void CheckPathConflict(object sender, EventArgs e)
        {
            try {
                if (state.IsGameRunning)
                {
                    // The handler returns only after ModuleList becomes non-empty. It calls
                    // DoEvents every 100 ms so the window still handles input while it waits.
                    while (string.IsNullOrEmpty(state.ModuleList))
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(100);
                    }
                    if (!string.IsNullOrEmpty(state.ModuleList)) {
                        string sBuilder = state.ModuleList;
                        if (!string.IsNullOrEmpty(sBuilder))
                        {
                            // The list is split on '\n' only, so with CRLF text each line keeps a
                            // trailing '\r' when it is passed to GetDirectoryPath.
                            string[] text = sBuilder.Split('\n');
                            foreach (string line in text)
                            {
                                if (line.ToLower().Contains(ResourceStrings.DecodeString(78651)))
                                {
                                    string GetDLLPath = GetDirectoryPath(line).ToLower();
                                    string SYST32 = Environment.GetFolderPath(System.Environment.SpecialFolder.System).ToLower();
                                    // The module's folder is compared with the system folder, both
                                    // lowercased. Each matching line found outside that folder
                                    // sends a report, adds one failure and shows a message box
                                    // that blocks until it is dismissed.
                                    if (GetDLLPath != SYST32)
                                    {
                                        AppendOutput(ResourceStrings.DecodeString(78668));
                                        SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(78723), state.Category, 0);
                                        Interlocked.Increment(ref state.FailureCount);
                                        SetOutputBackColor(Color.LightSalmon);
                                        MessageBox.Show(ResourceStrings.DecodeString(78953), ResourceStrings.DecodeString(79273), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                                    }
                                }
                            }
                        }
                    }
                }}
            catch { Log.AddLine(ResourceStrings.DecodeString(79306)); }




        }
        #endregion
        #region Not Implemented
        private void DoNothing(object sender, EventArgs e)
        {
        }
        #endregion
        #region Report Player
        private void ReportPlayerStats(object sender, EventArgs e)
        {
            try {
                if (state.IsGameRunning)
                {
                    // Without a player name, nothing is queried or reported.
                    if (!string.IsNullOrEmpty(MOHAAPlayerName))
                    {
                        ServerQuery userData = new ServerQuery();
                        userData.ReadSettings();
                        // Only an ID above 0 leads to a report; 0 or a negative result ends the
                        // handler quietly.
                        int resultID = userData.GetCharacterID(state.ProcessId);
                        if (resultID > 0)
                        {
                            // The message is the user name, a decoded separator, then the ID. It
                            // is reported, counted as a failure, and also written to the output
                            // followed by another decoded suffix.
                            string combineResult = userData.ReadUserName() + ResourceStrings.DecodeString(79333) + resultID;
                            SendEventReport(MOHAAPlayerName, combineResult, state.Category, 0);
                            Interlocked.Increment(ref state.FailureCount); SetOutputBackColor(Color.LightSalmon);
                            AppendOutput(combineResult + ResourceStrings.DecodeString(7151));
                        }
                    }
                } }
            catch { Log.AddLine(ResourceStrings.DecodeString(79392)); }

        }
        #endregion
        #region View Account Status
        private void PromptViewAccountStatus(object sender, EventArgs e)
        {
            EnterUsername fnwd = new EnterUsername();
            // ShowDialog is modal, so Username is read only after the window closes. A null or
            // empty name means nothing more happens.
            fnwd.ShowDialog();
            if (!string.IsNullOrEmpty(fnwd.Username))
            {
                // The status window opens only when VersionChecker accepts the name; otherwise a
                // warning box is shown.
                if (VersionChecker.IsLatestVersion(fnwd.Username)) {
                    // The entered name fills the {0} slot of the decoded format string.
                    string Data = string.Format(ResourceStrings.DecodeString(79423), fnwd.Username);
                    ViewAccountStatus _viewAcctStat = new ViewAccountStatus(Data);
                    _viewAcctStat.Show();
                }else {
                    MessageBox.Show(ResourceStrings.DecodeString(79559), ResourceStrings.DecodeString(79632), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }
        #endregion
        #region Change Password.
        private void OpenChangePassword(object sender, EventArgs e)
        {
            // The current account name is passed in, and the dialog is modal.
            ChangePassword chgPW = new ChangePassword(account.Name);
            chgPW.ShowDialog();
        }
        #endregion
        #region Unknown File Scan Option
        private void ToggleUnknownFileScanOption(object sender, EventArgs e)
        {
            Config RegSettings = new Config() { cfgFile = ResourceStrings.DecodeString(2490) };
            if (LoggingMenuItem.Checked == true)
            {//Toggle DISABLE
                LoggingMenuItem.Checked = false;
                LoggingMenuItem.CheckState = CheckState.Unchecked;
                RegSettings.SetValue(ResourceStrings.DecodeString(62113), ResourceStrings.DecodeString(2231));
            }
            else
            {//Toggle ENABLE
                LoggingMenuItem.Checked = true;
                LoggingMenuItem.CheckState = CheckState.Checked;
                RegSettings.SetValue(ResourceStrings.DecodeString(62113), ResourceStrings.DecodeString(2213));
            }
        }
        #endregion
        #region Game Process Specific To Predetermined Game Directory
        private void ValidateGameDirectory(object sender, DoWorkEventArgs e)
        {
            try {
                if (state.IsGameRunning)
                {
                    // Every copy of one decoded substring is removed from the text read from the
                    // game process. The rest is treated as the folder the game runs from.
                    string sBuilder = gameMemory.GetProcessInfoB(8375736, 255).Replace(ResourceStrings.DecodeString(38163), string.Empty);
                    if (!string.IsNullOrEmpty(sBuilder))
                    {
                        // Text that is not an existing folder is ignored. An existing folder that
                        // differs from MOHAAPath, ignoring case, is reported. A difference of only
                        // a trailing separator still counts as a mismatch.
                        if (Directory.Exists(sBuilder))
                        {
                            if (!sBuilder.ToLower().Equals(MOHAAPath.ToLower()))
                            {
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(79659), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                // This message box is shown from the worker thread, not the UI
                                // thread.
                                MessageBox.Show(ResourceStrings.DecodeString(79867), ResourceStrings.DecodeString(49705), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        }
                    }
                }}catch { Log.AddLine(ResourceStrings.DecodeString(80181)); }
        }
        #endregion
        #region Check Game Installation Destination
        private void StartGameDirectoryCheck(object sender, EventArgs e)
        {
            // A new worker is made on each call, so two quick calls can run the check at the same
            // time.
            System.ComponentModel.BackgroundWorker oWorker = new System.ComponentModel.BackgroundWorker();
            oWorker.DoWork += new DoWorkEventHandler(ValidateGameDirectory);
            oWorker.WorkerReportsProgress = false;
            oWorker.RunWorkerAsync();
        }
        #endregion
        #region Server Address Read
        private void ReadServerAddress(object sender, DoWorkEventArgs e)
        {
            try {
                if (state.IsGameRunning)
                {
                    // Up to 30 characters are read from the game process. Text that fails
                    // isValidIP leaves ServerAddress empty, so it never holds a value that failed
                    // the check. The field is written from the worker thread.
                    string sBuilder = gameMemory.GetProcessInfoB(16722172, 30);
                    state.ServerAddress = MOHAACFunctions.isValidIP(sBuilder) ? sBuilder : string.Empty;
                }}catch { Log.AddLine(ResourceStrings.DecodeString(80216)); }
        }
        private void StartServerAddressRead(object sender, EventArgs e)
        {
            // This follows the same pattern as StartGameDirectoryCheck: one new worker per call,
            // with progress reporting off.
            System.ComponentModel.BackgroundWorker oWorker = new System.ComponentModel.BackgroundWorker();
            oWorker.DoWork += new DoWorkEventHandler(ReadServerAddress);
            oWorker.WorkerReportsProgress = false;
            oWorker.RunWorkerAsync();
        }

        #endregion
    }
}
