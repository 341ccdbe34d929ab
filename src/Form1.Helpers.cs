/*
 * Runs the main window's background behaviour: enabled timers wired in InitializeComponent detect
 * the game's window, send session, process and stats reports, and start demo uploads, while
 * MohaaWatcher raises file events on the UI thread because its SynchronizingObject is the form.
 * New demos raise state.BusyCount, and the upload timer drains that count on a BackgroundWorker
 * that clears it afterwards. The State struct is shared between UI-thread handlers and workers
 * with no locking, and workers write to the output panel only through the BeginInvoke helpers.
 * Menu options round-trip through one Config file: ToggleMenuOption writes the decoded on/off
 * value under a key, and OnFormLoad compares the stored value with the same decoded "on" value.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Support;

namespace MOHAAC
{
    /// <summary>
    /// Form1's state, its Windows calls, its helpers and the handlers its designer part wires.
    /// </summary>
    public sealed partial class Form1 : Form
    {
        /// <summary>
        /// What the reports send about this run and the game.
        /// </summary>
        private struct State
        {
            public bool AutoLogin;
            /// <summary>
            /// Number of demo files seen by OnWatcherCreated since the last upload pass;
            /// OnUploadTimerTick starts an upload while it is above zero, and UploadDemoHistory
            /// sets it back to 0 when done.
            /// </summary>
            public int BusyCount;
            public string Category;
            public int FailureCount;
            public string DemoList;
            public int EventCount;
            /// <summary>The game's window, IntPtr.Zero when the game is not running.</summary>
            public IntPtr GameWindow;
            /// <summary>True while the game's window is open.</summary>
            public bool IsGameRunning;
            public int LaunchCount;
            /// <summary>
            /// Environment.TickCount at form load, in milliseconds; TickCount is a signed int that
            /// wraps after about 24.9 days of system uptime.
            /// </summary>
            public int LaunchTick;
            public string Locale;
            public string MatchName;
            /// <summary>
            /// Module paths of the game process separated by "\n", filled by
            /// AssimilateMOHAAModules; empty until that runs.
            /// </summary>
            public string ModuleList;
            /// <summary>
            /// Holds text waiting for OnTempCopyTimerTick; empty means nothing to send, and that
            /// tick clears it before sending.
            /// </summary>
            public string PendingFile;
            /// <summary>
            /// Set from the game window's owning thread's process on every OverlayTimer tick that
            /// finds the window; keeps its last value after the window closes.
            /// </summary>
            public int ProcessId;
            public string ProcessRecords;
            public string ServerAddress;
            public uint VerifyStartTick;
        }

        /// <summary>
        /// The player's account file of the running match and the account the reports name.
        /// </summary>
        private struct Account
        {
            public string Address;
            public string FileName;
            public string FullPath;
            public string Name;
        }

        /// <summary>
        /// Base address that OpenWebPage and ShowNewsAndWait append a page name to, so it must end
        /// with a slash.
        /// </summary>
        private const string WebPages = "http://update.example/";
        /// <summary>
        /// Format slots: {0} is the upload type ("demo" or "screenshot"), {1} the escaped match ID
        /// text, {2} the escaped player name.
        /// </summary>
        private const string UploadURL = "http://reports.example/upload.php?type={0}&gameid={1}&username={2}";
        /// <summary>
        /// Window class passed to FindWindow with a null title, so any top-level window of this
        /// class counts as the running game.
        /// </summary>
        private const string GameWindowClass = "mohaa";

        private State state;
        private Account account;
        private readonly GameMemory gameMemory = new GameMemory();
        /// <summary>
        /// Game folder used for demo and screenshot uploads; while it is empty, OnOverlayTimerTick
        /// does not start the launch checks.
        /// </summary>
        public string MOHAAPath = string.Empty;
        public string MOHAABinPath = string.Empty;
        public string MOHAAPlayerName = string.Empty;
        public string ConfigPath = string.Empty;
        public string ConfigData = string.Empty;
        /// <summary>
        /// Keys.None disables hotkey polling, because PollHotkeys tests for it before calling
        /// GetAsyncKeyState.
        /// </summary>
        public Keys OverlayHotkey = Keys.None;
        public Keys SpeechHotkey = Keys.None;
        /// <summary>
        /// Volatile because workers write these flags while UI-thread timer handlers read them;
        /// DEMO_UPLOAD_IN_PROGRESS stops OnUploadTimerTick from starting a second demo upload while
        /// one runs.
        /// </summary>
        public volatile bool DEMO_UPLOAD_IN_PROGRESS;
        public volatile bool UPLOAD_IN_PROGRESS;
        private bool launchRunning;
        // The game executable is downloaded from where InfractionFixer downloads its files.
        public readonly string MohaaExeDownloadPath = ResourceStrings.DecodeString(13547) + ResourceStrings.DecodeString(12800).ToLower();

        /// <summary>
        /// Sequential layout with four ints matches the Win32 RECT that GetWindowRect fills, in
        /// screen coordinates.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern int GetWindowModuleFileName(int hWnd, StringBuilder lpszFileName, int cchFileNameMax);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern int EnumWindows(EnumWindowsProc lpEnumFunc, int lParam);

        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        private static extern bool MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool bRepaint);

        /// <summary>
        /// The high bit (0x8000) of the result is set while the key is physically down at the
        /// moment of the call.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(int vKey);

        /// <summary>
        /// Milliseconds since system start as a uint, which wraps to 0 after about 49.7 days.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern uint GetTickCount();

        [DllImport("kernel32.dll")]
        private static extern void ExitProcess(uint uExitCode);

        private string GetMD5HashFromFile(string fileName)
        {
            return MOHAACFunctions.GetMD5HashFromFile(fileName);
        }

        /// <summary>
        /// Adds a line to the output panel; safe to call from worker threads.
        /// </summary>
        private void AppendOutput(string text)
        {
            // The output panel may only be changed on the thread that created it; from any other
            // thread the call is queued with BeginInvoke and returns at once, so callers never
            // wait for the text to appear.
            if (LogTextBox.InvokeRequired)
            {
                LogTextBox.BeginInvoke(new Action<string>(AppendOutput), text);
                return;
            }
            LogTextBox.AppendText(text + Environment.NewLine);
        }

        private void SetOutputBackColor(Color color)
        {
            if (LogTextBox.InvokeRequired)
            {
                LogTextBox.BeginInvoke(new Action<Color>(SetOutputBackColor), color);
                return;
            }
            LogTextBox.BackColor = color;
        }

        private void ScrollOutputToEnd()
        {
            if (LogTextBox.InvokeRequired)
            {
                LogTextBox.BeginInvoke(new Action(ScrollOutputToEnd));
                return;
            }
            // Moving the caret to the end before ScrollToCaret is what makes the box scroll to the
            // last line.
            LogTextBox.SelectionStart = LogTextBox.TextLength;
            LogTextBox.ScrollToCaret();
        }

        /// <summary>
        /// True when the match service lists the hash among the running match's allowed files.
        /// </summary>
        private bool IsMD5AllowedInMatch(string md5)
        {
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    // Downloads the file list for the match ID in the box; the ID is escaped so
                    // spaces or symbols cannot break the query string.
                    string files = webClient.DownloadString(string.Format(Constants.MOHAACMasterServerCheckSafeFilesForID, Uri.EscapeDataString(MatchIdTextBox.Text)));
                    // Both tests must pass: the reply must contain the success marker, and ":"
                    // plus the hash must appear, compared in upper case so "ab12" matches a listed
                    // ":AB12". Any download error ends in the catch below and counts as not
                    // allowed.
                    return files.Contains(Constants.OperationSuccess) && files.ToUpper().Contains(":" + md5.ToUpper());
                }
            }
            catch (Exception ex)
            {
                Log.AddLine("IsMD5AllowedInMatch: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The expected hash of the game executable; InfractionFixer checks the executable against it too.
        /// </summary>
        internal static string GetExpectedMd5()
        {
            return ResourceStrings.DecodeString(17681);
        }

        private static readonly Random random = new Random();

        private static string GenerateRandomCode()
        {
            // Four random lowercase letters followed by a number from 1000 to 9999 (Next's upper
            // bound is exclusive), so the code is always 8 characters, for example "kqzd4821".
            return GenerateRandomLetters(4) + random.Next(1000, 10000);
        }

        private static string GenerateRandomLetters(int length)
        {
            const string letters = "abcdefghijklmnopqrstuvwxyz";
            return new string(Enumerable.Range(0, length).Select(i => letters[random.Next(letters.Length)]).ToArray());
        }

        /// <summary>
        /// Moves the status window to the right edge of the main window.
        /// </summary>
        private void dockIt(IntPtr hwnd)
        {
            RECT rect;
            // Size is kept from the current rectangle: a window at Left 100, Right 400 stays 300
            // wide. Its new x is the form's Right edge, so it sits flush against the form's right
            // side, top-aligned with it.
            if (GetWindowRect(hwnd, out rect))
            {
                MoveWindow(hwnd, Right, Top, rect.Right - rect.Left, rect.Bottom - rect.Top, true);
            }
        }

        /// <summary>
        /// Lists the paths of the modules the game process has loaded, one a line.
        /// </summary>
        private void AssimilateMOHAAModules()
        {
            StringBuilder modules = new StringBuilder();
            // Needs state.ProcessId from OnOverlayTimerTick; Process.GetProcessById throws
            // ArgumentException when no process has that ID, for example after the game has
            // exited.
            foreach (ProcessModule module in Process.GetProcessById(state.ProcessId).Modules)
            {
                modules.Append(module.FileName + "\n");
            }
            state.ModuleList = modules.ToString();
        }

        /// <summary>
        /// Watches the assigned hotkeys while the program runs; the overlay key opens the coordinates overlay.
        /// </summary>
        private void PollHotkeys(object sender, DoWorkEventArgs e)
        {
            bool wasDown = false;
            while (!IsDisposed)
            {
                // Reads OverlayHotkey on every pass, so a newly assigned key takes effect within
                // one 100 ms poll.
                bool down = OverlayHotkey != Keys.None && (GetAsyncKeyState((int)OverlayHotkey) & 0x8000) != 0;
                // Acts only on the up-to-down edge, so holding the key opens the overlay once
                // rather than every 100 ms.
                if (down && !wasDown)
                {
                    // This loop runs on a worker thread, so the overlay is opened on the UI thread
                    // through the form's BeginInvoke.
                    BeginInvoke(new EventHandler(OpenCoordsOverlay), this, EventArgs.Empty);
                }
                wasDown = down;
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Uploads the demos recorded under the game folder to the web service.
        /// </summary>
        private void UploadDemoHistory(object sender, DoWorkEventArgs e)
        {
            // Set before the upload starts so OnUploadTimerTick, which checks this flag, does not
            // start a second worker meanwhile.
            DEMO_UPLOAD_IN_PROGRESS = true;
            UploadFiles("demo", MOHAAPath, "*.dm*");
            // Demos created while this upload was running were already included or will be picked
            // up by the next directory scan, so the counter is reset rather than decremented per
            // file.
            state.BusyCount = 0;
            DEMO_UPLOAD_IN_PROGRESS = false;
        }

        /// <summary>
        /// Uploads the game's screenshots to the web service.
        /// </summary>
        private void OnUploadScreenshots(object sender, DoWorkEventArgs e)
        {
            UPLOAD_IN_PROGRESS = true;
            // Screenshots are searched recursively under main\screenshots below the game folder;
            // nothing is uploaded if that folder is missing.
            UploadFiles("screenshot", MOHAAPath + "\\main\\screenshots", "*.jpg");
            UPLOAD_IN_PROGRESS = false;
        }

        private void UploadFiles(string type, string folder, string pattern)
        {
            // A missing folder makes the upload a no-op instead of letting Directory.GetFiles
            // throw.
            if (!Directory.Exists(folder))
            {
                return;
            }
            // Each file is sent in its own try, so one failed upload is reported in the output
            // panel and the loop moves on to the next file.
            foreach (string file in Directory.GetFiles(folder, pattern, SearchOption.AllDirectories))
            {
                try
                {
                    using (WebClient webClient = new WebClient())
                    {
                        webClient.UploadFile(string.Format(UploadURL, type, Uri.EscapeDataString(MatchIdTextBox.Text), Uri.EscapeDataString(MOHAAPlayerName)), file);
                    }
                    AppendOutput("\tUploaded " + Path.GetFileName(file));
                }
                catch (Exception ex)
                {
                    AppendOutput("\tUpload of " + Path.GetFileName(file) + " failed: " + ex.Message);
                }
            }
        }

        private void OpenJoinGame(object sender, EventArgs e)
        {
            if (NoGamePath())
            {
                return;
            }
            new JoinGame(pathTextBox.Text).Show();
        }

        private void OpenInfractionFixer(object sender, EventArgs e)
        {
            if (NoGamePath())
            {
                return;
            }
            new InfractionFixer(GetDirectoryPath(pathTextBox.Text)).Show();
        }

        private void OpenMakeMeStock(object sender, EventArgs e)
        {
            if (NoGamePath())
            {
                return;
            }
            new MakeMeStock().MakeMeStockF(GetDirectoryPath(pathTextBox.Text), false);
        }

        private void OpenSetupMatch(object sender, EventArgs e)
        {
            new SetupMatch().Show();
        }

        private void OpenRconBroadcast(object sender, EventArgs e)
        {
            new RConBroadcast().Show();
        }

        private void OpenReportProblem(object sender, EventArgs e)
        {
            new ReportProblem().Show();
        }

        /// <summary>
        /// Shows the "no path" message of ConfigureGameClick when no game path is set.
        /// </summary>
        private bool NoGamePath()
        {
            if (string.IsNullOrEmpty(pathTextBox.Text))
            {
                MessageBox.Show("You must specify your MOH Installation directory", "MOHAAC", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return true;
            }
            return false;
        }

        private void OnNoopClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Flips a menu option and saves it as ToggleModOption does.
        /// </summary>
        private static void ToggleMenuOption(ToolStripMenuItem item, string key)
        {
            // CheckState is set to match Checked explicitly, then the new state is saved at once,
            // so a restart shows the same tick.
            item.Checked = !item.Checked;
            item.CheckState = item.Checked ? CheckState.Checked : CheckState.Unchecked;
            // The stored value is one of two decoded strings; OnFormLoad treats only the first one
            // as "on", so any other stored value reads as off.
            new Config { cfgFile = ResourceStrings.DecodeString(2490) }.SetValue(key, ResourceStrings.DecodeString(item.Checked ? 2213 : 2231));
        }

        private void ToggleMinimizeOnStart(object sender, EventArgs e)
        {
            ToggleMenuOption(minimizeMenuItem, "MinimizeOnStart");
        }

        private void ToggleAutoMessage(object sender, EventArgs e)
        {
            ToggleMenuOption(autoMessageMenuItem, "AutoMessage");
        }

        private void ToggleXfireMessages(object sender, EventArgs e)
        {
            ToggleMenuOption(AutoSendMenuItem, "XfireMessages");
        }

        private void ToggleNotify(object sender, EventArgs e)
        {
            ToggleMenuOption(notifyMenuItem, "Notify");
        }

        private void ToggleTextToSpeech(object sender, EventArgs e)
        {
            ToggleMenuOption(SpeechHotkeyMenu, "TextToSpeech");
        }

        private void ToggleLoggingOption(object sender, EventArgs e)
        {
            ToggleMenuOption(loggingOptionMenuItem, "LoggingOption");
        }

        /// <summary>
        /// Restores the saved options and game path, and sets what the reports send.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            state.LaunchTick = Environment.TickCount;
            state.Locale = CultureInfo.CurrentCulture.Name;
            // These are cleared to empty strings so later code that appends or compares them never
            // meets null.
            state.Category = state.MatchName = state.ServerAddress = state.PendingFile = state.ModuleList = string.Empty;
            account.Address = account.Name = string.Empty;
            Config settings = new Config { cfgFile = ResourceStrings.DecodeString(2490) };
            string on = ResourceStrings.DecodeString(2213);
            playSoundMenuItem.Checked = settings.GetValue(ResourceStrings.DecodeString(61939)) == on;
            ModMenuItem.Checked = settings.GetValue(ResourceStrings.DecodeString(62026)) == on;
            LoggingMenuItem.Checked = settings.GetValue(ResourceStrings.DecodeString(62113)) == on;
            minimizeMenuItem.Checked = settings.GetValue("MinimizeOnStart") == on;
            autoMessageMenuItem.Checked = settings.GetValue("AutoMessage") == on;
            AutoSendMenuItem.Checked = settings.GetValue("XfireMessages") == on;
            notifyMenuItem.Checked = settings.GetValue("Notify") == on;
            SpeechHotkeyMenu.Checked = settings.GetValue("TextToSpeech") == on;
            loggingOptionMenuItem.Checked = settings.GetValue("LoggingOption") == on;
            // This option lives in its own file and is compared with the literal "true", unlike
            // the options above.
            OverlayHotkeyMenu.Checked = new Config { cfgFile = "MOHAACCFGOptions.cfg" }.GetValue("DebugModeEnabledOnStartup") == "true";
            string gamePath = new Config { cfgFile = "settings.cfg" }.GetValue("serverdump");
            // The stored value "false" is read as "no path saved"; any other value is shown and
            // locked read-only.
            if (gamePath != "false")
            {
                pathTextBox.Text = gamePath;
                pathTextBox.ReadOnly = true;
                string folder = GetDirectoryPath(gamePath);
                // FileSystemWatcher.Path throws for a folder that does not exist, so the watcher
                // keeps its previous path when the saved game folder is gone.
                if (Directory.Exists(folder))
                {
                    MohaaWatcher.Path = folder;
                }
            }
            if (minimizeMenuItem.Checked)
            {
                WindowState = FormWindowState.Minimized;
            }
        }

        /// <summary>
        /// Keeps state.IsGameRunning equal to "the game's window is open" and starts the launch
        /// checks when the game's window appears while a game path is set.
        /// </summary>
        private void OnOverlayTimerTick(object sender, EventArgs e)
        {
            IntPtr gameWindow = FindWindow(GameWindowClass, null);
            // Computed before IsGameRunning is updated, so it is true only on the first tick that
            // finds the window. With ticks of no window, window, window, the launch checks run
            // once, on the second tick.
            bool appeared = gameWindow != IntPtr.Zero && !state.IsGameRunning;
            state.IsGameRunning = gameWindow != IntPtr.Zero;
            state.GameWindow = gameWindow;
            if (gameWindow != IntPtr.Zero)
            {
                // Only overwritten when a window is found; when the game closes, the previous ID
                // remains.
                GetWindowThreadProcessId(gameWindow, out state.ProcessId);
            }
            // Passes the timer's sender and args on to OnLaunchClick, which therefore runs on the
            // UI thread once per game start.
            if (appeared && !string.IsNullOrEmpty(MOHAAPath)) OnLaunchClick(sender, e);
        }

        private void OnStatusTimerTick(object sender, EventArgs e)
        {
            // Reports are sent only while the game window is open and a player name is known, once
            // per StatusTimer tick (every 30 seconds).
            if (state.IsGameRunning && !string.IsNullOrEmpty(MOHAAPlayerName))
            {
                SendSessionReport(MOHAAPlayerName, state.LaunchCount, state.Locale, state.FailureCount);
            }
        }

        private void OnScanTimerTick(object sender, EventArgs e)
        {
            // A fresh BackgroundWorker per tick keeps the process scan and its report off the UI
            // thread; with a 15-minute interval, runs do not overlap in practice.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += OnProcessCheckTick;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Sends the list of running processes to the web service.
        /// </summary>
        private void OnProcessCheckTick(object sender, EventArgs e)
        {
            // Runs on the worker thread; GetRunningProcesses is expected to fill
            // state.ProcessRecords, which is read right after it.
            GetRunningProcesses(sender, e);
            SendEventReport(MOHAAPlayerName, state.ProcessRecords, state.Category, 1);
        }

        private void OnUploadTimerTick(object sender, EventArgs e)
        {
            // Starts an upload only when demos are waiting and no demo upload is running, so at
            // most one UploadDemoHistory worker is active at a time.
            if (state.BusyCount > 0 && !DEMO_UPLOAD_IN_PROGRESS)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += UploadDemoHistory;
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Sends the processes started since the last tick, as OnProcessStarted records them.
        /// </summary>
        private void OnTempCopyTimerTick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(state.PendingFile))
            {
                // The text is copied and cleared before sending, so the same text is never sent
                // twice, even if the send fails.
                string pending = state.PendingFile;
                state.PendingFile = string.Empty;
                SendEventReport(MOHAAPlayerName, pending, state.Category, 1);
            }
        }

        private void SendPlayerStats(object sender, EventArgs e)
        {
            ReportPlayerStats(sender, e);
        }

        /// <summary>
        /// With the auto message option on, types the window's title into the running game.
        /// </summary>
        private void SendChatMessage(object sender, EventArgs e)
        {
            if (autoMessageMenuItem.Checked && state.IsGameRunning)
            {
                // Types the form's own title into the game after "say ", every 10 minutes when
                // both conditions hold.
                new MessageSender().Send(Text, "say ", state.GameWindow);
            }
        }

        private void SendNotification(object sender, EventArgs e)
        {
            if (notifyMenuItem.Checked)
            {
                // The balloon is shown for 3 seconds and gives the current state.FailureCount.
                TrayIcon.ShowBalloonTip(3000, Text, "Problems found: " + state.FailureCount, ToolTipIcon.Info);
            }
        }

        private void OnWatcherChanged(object sender, FileSystemEventArgs e)
        {
            Log.AddLine("Changed: " + e.FullPath);
        }

        /// <summary>
        /// A new demo waits for upload and, with demo protection on, is set read-only.
        /// </summary>
        private void OnWatcherCreated(object sender, FileSystemEventArgs e)
        {
            // Only extensions starting with ".dm", compared case-insensitively, count as demos:
            // ".DM_8" passes, ".pk3" is ignored.
            if (!Path.GetExtension(e.FullPath).StartsWith(".dm", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            state.BusyCount++;
            AppendOutput("New demo: " + e.Name);
            if (new Config { cfgFile = "settings.cfg" }.GetValue(DemoProtectionOptions.ProtectDemosKey) == "true")
            {
                // Only files whose extension passed the check above are set read-only.
                new FileInfo(e.FullPath).IsReadOnly = true;
            }
        }

        private void OnWatcherRenamed(object sender, RenamedEventArgs e)
        {
            // RenamedEventArgs derives from FileSystemEventArgs with FullPath as the new name, so
            // renaming a file to a demo extension counts as a new demo.
            OnWatcherCreated(sender, e);
        }

        private void MatchIdTextChanged(object sender, EventArgs e)
        {
            string matchId = MatchIdTextBox.Text.Trim();
            // Setting Text raises TextChanged again; on that second call the text is already
            // trimmed, so this guard stops the recursion after one step.
            if (matchId != MatchIdTextBox.Text)
            {
                MatchIdTextBox.Text = matchId;
            }
        }

        private void OnHelpIconMouseEnter(object sender, EventArgs e)
        {
            toolTip.Show("Enter the match ID you were given, then press Start.", helpPictureBox, 3000);
        }

        /// <summary>
        /// Shows the news of the update service in the output panel.
        /// </summary>
        private void ShowNewsAndWait(object sender, EventArgs e)
        {
            BackgroundWorker worker = new BackgroundWorker();
            // The download runs on the worker so a slow news page does not freeze the window; any
            // failure is only logged, and the output stays unchanged.
            worker.DoWork += (s, args) =>
            {
                try
                {
                    using (WebClient webClient = new WebClient())
                    {
                        AppendOutput(webClient.DownloadString(WebPages + "news.php"));
                    }
                }
                catch (Exception ex)
                {
                    Log.AddLine("News: " + ex.Message);
                }
            };
            worker.RunWorkerAsync();
        }

        private void OnFormMove(object sender, EventArgs e)
        {
            // Runs on every move of the form and looks for the window by its exact title; when it
            // is not open, nothing happens.
            IntPtr status = FindWindow(null, ResourceStrings.DecodeString(56463));
            if (status != IntPtr.Zero)
            {
                dockIt(status);
            }
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // Hiding both tray icons on close removes them from the notification area right away
            // instead of leaving stale icons until the mouse passes over them.
            TrayIcon.Visible = false;
            TrayIcon2.Visible = false;
        }

        /// <summary>
        /// Saves the game path typed in the box, as OnBrowseClick saves a chosen one.
        /// </summary>
        private void SaveDefaultConfig(object sender, EventArgs e)
        {
            if (NoGamePath())
            {
                return;
            }
            // Saved under the same key that OnFormLoad reads, so the typed path is restored and
            // locked read-only on the next start.
            new Config { cfgFile = "settings.cfg" }.SetValue("serverdump", pathTextBox.Text);
            pathTextBox.ReadOnly = true;
        }

        /// <summary>
        /// Copies a file the user chooses into the game's main folder.
        /// </summary>
        private void InstallMohaaFile(object sender, EventArgs e)
        {
            if (NoGamePath())
            {
                return;
            }
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // The chosen file keeps its name and goes into the main subfolder of the game
                // folder; File.Copy's overwrite flag replaces an existing file of that name.
                string target = GetDirectoryPath(pathTextBox.Text) + "\\main\\" + Path.GetFileName(dialog.FileName);
                try
                {
                    File.Copy(dialog.FileName, target, true);
                    AppendOutput("Installed " + target);
                }
                catch (Exception ex)
                {
                    // Copy errors, such as a missing main folder or a locked target, go only to
                    // the log; the user sees no message.
                    Log.AddLine("InstallMohaaFile: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Opens a page of the update site; a failure to open it is logged.
        /// </summary>
        private static void OpenWebPage(string page)
        {
            try
            {
                // Process.Start with a web address hands it to the shell, which opens it in the
                // default browser.
                Process.Start(WebPages + page);
            }
            catch (Exception ex)
            {
                Log.AddLine("OpenWebPage " + WebPages + page + ": " + ex.Message);
            }
        }

        private void OpenOptimizer(object sender, EventArgs e)
        {
            OpenWebPage("optimizer");
        }

        private void OpenDownloadDialog(object sender, EventArgs e)
        {
            OpenWebPage("downloads");
        }

        private void OpenMohaaCid(object sender, EventArgs e)
        {
            OpenWebPage("cid");
        }

        private void OpenHandEyeTrainer(object sender, EventArgs e)
        {
            OpenWebPage("handeyetrainer");
        }

        private void DownloadFileClick(object sender, EventArgs e)
        {
            OpenWebPage("files");
        }
    }
}
