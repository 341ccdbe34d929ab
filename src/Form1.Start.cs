/*
 * Runs the match start sequence and the handlers around it. OnStartClick first checks the match ID
 * with a web request through CheckMatchID, then locks Start and the ID box. It then builds
 * per-match names, stores settings, and starts a process-start watcher whose OnProcessStarted
 * callback adds process details to state.PendingFile. Next it prepares the game folder and config,
 * loads hotkeys and checks the executable's hash. Last, it shows and docks the match status window
 * and, on the first launch only, turns on the timers. A throw anywhere in that sequence unlocks
 * the form so Start can be retried.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using Support;

namespace MOHAAC
{
    public sealed partial class Form1 : Form
    {
        private void OnStartClick(object sender, EventArgs e)
        {
            try
            {
                // This guard stops a second run after a successful click has disabled the button.
                if (!StartButton.Enabled)
                {
                    return;
                }

                // The server check comes before any state changes, so an invalid ID only shows a
                // message and leaves the form editable.
                if (!CheckMatchID())
                {
                    MessageBox.Show(ResourceStrings.DecodeString(23132) + MatchIdTextBox.Text + ResourceStrings.DecodeString(52421), ResourceStrings.DecodeString(52452), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    return;
                }

                // From here on only the catch block unlocks the form; the early returns further
                // down leave Start disabled and the ID read-only.
                StartButton.Enabled = false;
                MatchIdTextBox.ReadOnly = true;
                // Each click makes a new random MatchName, which feeds both the account file name
                // and the value stored in the settings file.
                state.MatchName = GenerateRandomCode();
                // The file name joins fixed pieces with the match ID and the new MatchName, so
                // each start gets a distinct name.
                account.FileName = string.Concat(ResourceStrings.DecodeString(52481), MatchIdTextBox.Text, ResourceStrings.DecodeString(52486), state.MatchName, ResourceStrings.DecodeString(52489));
                account.FullPath = Application.StartupPath + ResourceStrings.DecodeString(52492) + account.FileName;

                // Store Config
                var settings = new Config
                {
                    cfgFile = ResourceStrings.DecodeString(2490)
                };
                settings.SetValue(ResourceStrings.DecodeString(52505), state.MatchName);
                settings.SetValue(ResourceStrings.DecodeString(52576), account.Address);

                // For example, match ID 42 gives 42, then the decoded separator, then three random
                // letters in upper case.
                state.DemoList = MatchIdTextBox.Text + ResourceStrings.DecodeString(9536) + GenerateRandomLetters(3).ToUpper();

                // The config, directory and folder paths below are plain string concatenations
                // onto this directory.
                MOHAAPath = GetDirectoryPath(pathTextBox.Text);

                var configFile = MOHAAPath + ResourceStrings.DecodeString(3583);
                var directoryPath = MOHAAPath + ResourceStrings.DecodeString(52639);
                var path = MOHAAPath + ResourceStrings.DecodeString(3572);

                AppendOutput(ResourceStrings.DecodeString(52666));

                // The watcher is held only by this local variable. It starts before the game
                // checks, so each matching process event from now on reaches OnProcessStarted.
                var managementEventWatcher = new ManagementEventWatcher(ResourceStrings.DecodeString(52721));
                managementEventWatcher.EventArrived += OnProcessStarted;
                managementEventWatcher.Start();

                AppendOutput(ResourceStrings.DecodeString(52796));

                // Folder sync and the unknown-file scan are controlled by two separate menu items,
                // and both are skipped if the folder is missing.
                if (Directory.Exists(path))
                {
                    var fileChecker = new FileChecker();
                    if (ModMenuItem.Checked)
                    {
                        fileChecker.SyncFolder(path, MatchIdTextBox.Text);
                    }
                    else
                    {
                        AppendOutput(ResourceStrings.DecodeString(52867));
                    }

                    if (LoggingMenuItem.Checked)
                    {
                        AppendOutput(ResourceStrings.DecodeString(53107));
                        fileChecker.ScanForUnknownFiles(path, MatchIdTextBox.Text);
                    }
                }

                // The directory is created before the config copy below.
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                // The bundled default config is copied only when none exists, so File.Copy without
                // overwrite cannot hit an existing file.
                if (!File.Exists(configFile))
                {
                    File.Copy(Application.StartupPath + ResourceStrings.DecodeString(19336), configFile);
                }

                if (File.Exists(configFile))
                {
                    // Lower-casing the text and stripping the decoded token makes the key search
                    // below ignore case.
                    var configText = File.ReadAllText(configFile).ToLower().Replace(ResourceStrings.DecodeString(39813), string.Empty);
                    AppendOutput(ResourceStrings.DecodeString(7854));
                    // If the config lacks the name key, the player is asked for a name. It is
                    // written only when it is non-empty and differs from the dialog's decoded
                    // sentinel value.
                    if (!configText.ToLower().Contains(ResourceStrings.DecodeString(39964)))
                    {
                        var specifyMOHAAName = new SpecifyMOHAAName();
                        specifyMOHAAName.ShowDialog();
                        MOHAAPlayerName = specifyMOHAAName.InputValue;
                        if (!string.IsNullOrEmpty(MOHAAPlayerName) && !MOHAAPlayerName.Equals(ResourceStrings.DecodeString(53218)))
                        {
                            InsertValueInConfig(configFile, ResourceStrings.DecodeString(8708) + MOHAAPlayerName);
                        }
                        else
                        {
                            MessageBox.Show(ResourceStrings.DecodeString(53223), ResourceStrings.DecodeString(53377), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        }
                    }

                    // The file is read again so that a name inserted just above is picked up.
                    configText = File.ReadAllText(configFile).ToLower().Replace(ResourceStrings.DecodeString(39813), string.Empty);
                    // The name is taken from lower-cased text, so MOHAAPlayerName is always lower
                    // case here.
                    MOHAAPlayerName = ExtractConfigValue(configText, ResourceStrings.DecodeString(39964)).Replace(ResourceStrings.DecodeString(8705), string.Empty);
                    if (!string.IsNullOrEmpty(MOHAAPlayerName))
                    {
                        // Reaching the else branch means no name key exists even after the prompt,
                        // so the start stops here.
                        if (configText.ToLower().Contains(ResourceStrings.DecodeString(39964)))
                        {
                            AppendOutput(ResourceStrings.DecodeString(53448) + MOHAAPlayerName + ResourceStrings.DecodeString(53519));
                        }
                        else
                        {
                            AppendOutput(ResourceStrings.DecodeString(53530));
                            return;
                        }

                        // A name containing this substring only adds a warning line; the start
                        // goes on.
                        if (MOHAAPlayerName.ToLower().Contains(ResourceStrings.DecodeString(53770)))
                        {
                            AppendOutput(ResourceStrings.DecodeString(53781));
                        }

                        SendSessionReport(MOHAAPlayerName, state.LaunchCount,
                                          state.Locale,
                                          state.FailureCount);
                    }
                    else
                    {
                        AppendOutput(ResourceStrings.DecodeString(54023));
                        return;
                    }
                }

                if (OverlayHotkeyMenu.Checked || SpeechHotkeyMenu.Checked)
                {
                    if (OverlayHotkeyMenu.Checked)
                    {
                        // The stored code goes through Convert.ToInt32, so a non-numeric value
                        // throws into the catch and unlocks Start. The loop assigns each Keys
                        // member with that number. For example, 112 gives Keys.F1; with no match,
                        // OverlayHotkey keeps its earlier value.
                        var overlayKeyCode = settings.GetValue(ResourceStrings.DecodeString(54277));
                        foreach (Keys keys in Enum.GetValues(typeof(Keys)))
                        {
                            if ((int)keys == Convert.ToInt32(overlayKeyCode))
                            {
                                OverlayHotkey = keys;
                            }
                        }

                        AppendOutput(ResourceStrings.DecodeString(54354) + OverlayHotkey + ResourceStrings.DecodeString(53519));
                        AppendOutput(ResourceStrings.DecodeString(54451));
                    }

                    if (SpeechHotkeyMenu.Checked)
                    {
                        // Same lookup as for the overlay key, applied to the speech hotkey
                        // setting.
                        var speechKeyCode = settings.GetValue(ResourceStrings.DecodeString(54570));
                        foreach (Keys keys in Enum.GetValues(typeof(Keys)))
                        {
                            if ((int)keys == Convert.ToInt32(speechKeyCode))
                            {
                                SpeechHotkey = keys;
                            }
                        }

                        AppendOutput(ResourceStrings.DecodeString(54645) + SpeechHotkey + ResourceStrings.DecodeString(53519));
                        AppendOutput(ResourceStrings.DecodeString(54740));
                    }

                    if (OverlayHotkeyMenu.Checked || SpeechHotkeyMenu.Checked)
                    {
                        // One worker runs PollHotkeys off the UI thread for both hotkeys.
                        var backgroundWorker = new BackgroundWorker();
                        backgroundWorker.DoWork += PollHotkeys;
                        backgroundWorker.RunWorkerAsync();
                    }
                }

                AppendOutput(ResourceStrings.DecodeString(54857));

                // The executable's MD5 is compared with the expected digest after both are
                // upper-cased, so letter case cannot cause a mismatch.
                if (GetMD5HashFromFile(pathTextBox.Text).ToUpper() != GetExpectedMd5().ToUpper())
                {
                    AppendOutput(ResourceStrings.DecodeString(54902));
                    var answer = MessageBox.Show(ResourceStrings.DecodeString(55032), ResourceStrings.DecodeString(55284), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    if (answer == DialogResult.Yes)
                    {
                        MessageBox.Show(ResourceStrings.DecodeString(55319), ResourceStrings.DecodeString(55877), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                        // Each time the message is dismissed, state.IsGameRunning is checked
                        // again; the loop ends only once that flag is false.
                        while (state.IsGameRunning)
                        {
                            MessageBox.Show(ResourceStrings.DecodeString(55896), ResourceStrings.DecodeString(56082), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                        }

                        // The downloader writes to the executable path itself. The event report
                        // then records 1 for an accepted replacement, and 0 at the else branch for
                        // a declined one.
                        var downloader = new Downloader(MohaaExeDownloadPath, pathTextBox.Text, false);
                        downloader.ShowDialog();
                        downloader.Dispose();
                        SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(56111), state.Category, 1);
                    }
                    else
                    {
                        SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(56194), state.Category, 0);
                    }
                }
                else
                {
                    AppendOutput(ResourceStrings.DecodeString(56293));
                }

                // The status window gets a title built from the match ID, this form, and the
                // current tick count.
                var matchStatus = new MatchStatus(ResourceStrings.DecodeString(56342) + MatchIdTextBox.Text, this, Environment.TickCount);
                matchStatus.Show();
                var intPtr = FindWindow(null, ResourceStrings.DecodeString(56463));
                // This polls every 100 ms, pumping messages so the new window can be created and
                // titled. The loop has no timeout, so the method waits until the window appears.
                while (intPtr == IntPtr.Zero)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                    intPtr = FindWindow(null, ResourceStrings.DecodeString(56463));
                }

                if (intPtr != IntPtr.Zero)
                {
                    dockIt(intPtr);
                }

                Text = ResourceStrings.DecodeString(56502) + MatchIdTextBox.Text;
                TrayIcon.Text = ResourceStrings.DecodeString(56502) + MatchIdTextBox.Text;
                MatchIdTextBox.BackColor = System.Drawing.Color.LightBlue;
                LogTextBox.BackColor = System.Drawing.Color.LightGreen;
                // MOHAABinPath keeps the full executable path, while the watcher gets the game
                // directory.
                MOHAABinPath = pathTextBox.Text;
                MohaaWatcher.Path = MOHAAPath;
                // The setup in this block runs only when state.LaunchCount is zero.
                if (state.LaunchCount == 0)
                {
                    if (!Directory.Exists(MOHAAPath + ResourceStrings.DecodeString(56521)))
                    {
                        Directory.CreateDirectory(MOHAAPath + ResourceStrings.DecodeString(56521));
                    }

                    var text = MOHAAPath + ResourceStrings.DecodeString(56544);
                    // An existing file is replaced only when its hash differs from the fixed
                    // digest; a missing file is simply copied.
                    if (File.Exists(text))
                    {
                        // The bundled file is copied over the on-disk one only when its hash
                        // differs from the fixed digest.
                        if (GetMD5HashFromFile(text).ToUpper() != ResourceStrings.DecodeString(56587))
                        {
                            File.Copy(Application.StartupPath + ResourceStrings.DecodeString(56652), text, true);
                        }
                    }
                    else
                    {
                        File.Copy(Application.StartupPath + ResourceStrings.DecodeString(56652), text);
                    }

                    AppendOutput(ResourceStrings.DecodeString(56683));
                    // The five timers are enabled together only after the folder and file setup
                    // above has succeeded.
                    SpeechTimer.Enabled = true;
                    ChatPollTimer.Enabled = true;
                    ProcessCheckTimer.Enabled = true;
                    RefreshTimer.Enabled = true;
                    WatchTimer.Enabled = true;

                    // This worker calls OnProcessCheckTick once on a background thread, separate
                    // from ProcessCheckTimer.
                    var backgroundWorker2 = new BackgroundWorker();
                    backgroundWorker2.DoWork += OnProcessCheckTick;
                    backgroundWorker2.WorkerReportsProgress = false;
                    backgroundWorker2.RunWorkerAsync();
                }
            }
            catch
            {
                // A failure in the start sequence is logged and shown, and Start and the match ID
                // are unlocked so the player can try again.
                Log.AddLine(ResourceStrings.DecodeString(56746));
                // The same message goes to the log file and to the on-screen output before the
                // form is unlocked.
                AppendOutput(ResourceStrings.DecodeString(56746));
                StartButton.Enabled = true;
                MatchIdTextBox.ReadOnly = false;
            }
        }

        /// <summary>
        /// Handles each watcher event. It reads one property from the event, builds a WMI query
        /// from it, and for each matching object adds the name, the MD5 of the file at one
        /// property, and another property to state.PendingFile. Nothing is ever removed from
        /// PendingFile here. Any failure is only logged.
        /// </summary>
        private void OnProcessStarted(object sender, EventArrivedEventArgs e)
        {
            try
            {
                // A missing property or a null value throws here and goes to the catch.
                var text = e.NewEvent.Properties[ResourceStrings.DecodeString(56773)].Value.ToString();
                var query = string.Format(ResourceStrings.DecodeString(56796), text ?? "");
                using (var searcher = new ManagementObjectSearcher(query))
                using (var collection = searcher.Get())
                foreach (ManagementObject item in collection)
                {
                    // Each match adds a separator-delimited entry to the end of PendingFile, so
                    // several matches in one event add several entries.
                    state.PendingFile = string.Concat(state.PendingFile, text, ResourceStrings.DecodeString(51302), MOHAACFunctions.GetMD5HashFromFile(item[ResourceStrings.DecodeString(34283)].ToString()), ResourceStrings.DecodeString(56938), item[ResourceStrings.DecodeString(34312)].ToString(), ResourceStrings.DecodeString(56959));
                }
            }
            catch
            {
                Log.AddLine(ResourceStrings.DecodeString(56966));
            }
        }

        /// <summary>
        /// Escapes the match ID into the formatted URL and downloads the reply synchronously,
        /// blocking the calling thread. It returns false when the reply equals one decoded value,
        /// and also on any exception, so a network failure counts as an invalid ID. Every other
        /// reply returns true.
        /// </summary>
        public bool CheckMatchID()
        {
            try
            {
                var uriString = string.Format(ResourceStrings.DecodeString(20476), Uri.EscapeDataString(MatchIdTextBox.Text));
                string text;
                using (var webClient = new WebClient())
                {
                    text = webClient.DownloadString(uriString);
                }
                var value = ResourceStrings.DecodeString(20608);
                if (text == value)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.AddLine(ResourceStrings.DecodeString(3156) + ex.Message + ResourceStrings.DecodeString(7400) + ex.StackTrace + ResourceStrings.DecodeString(7400) + ex.StackTrace + ResourceStrings.DecodeString(3203) + ex.InnerException?.Message + ResourceStrings.DecodeString(3238) + ex.Source);
                return false;
            }

            return true;
        }

        private void OnViewMatchClick(object sender, EventArgs e)
        {
            try
            {
                // An empty ID gets its own message and makes no server request.
                if (!string.IsNullOrEmpty(MatchIdTextBox.Text))
                {
                    // A failed or rejected check shows the same invalid-ID message that
                    // OnStartClick shows.
                    if (CheckMatchID())
                    {
                        var viewMatch = new ViewMatch(MatchIdTextBox.Text);
                        viewMatch.Show();
                    }
                    else
                    {
                        MessageBox.Show(ResourceStrings.DecodeString(23132) + MatchIdTextBox.Text + ResourceStrings.DecodeString(52421), ResourceStrings.DecodeString(52452), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                }
                else
                {
                    MessageBox.Show(ResourceStrings.DecodeString(57001), ResourceStrings.DecodeString(57064), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception ex)
            {
                Log.AddLine(ResourceStrings.DecodeString(3156) + ex.Message + ResourceStrings.DecodeString(7400) + ex.StackTrace + ResourceStrings.DecodeString(3203) + ex.InnerException?.Message + ResourceStrings.DecodeString(3238) + ex.Source);
            }
        }

        private void OnResizeMinimize(object sender, EventArgs e)
        {
            try
            {
                // When the form is minimized, the tray tooltip shows the match ID or a default
                // text, and a balloon shows for 3000 ms.
                if (WindowState == FormWindowState.Minimized)
                {
                    if (!string.IsNullOrEmpty(MatchIdTextBox.Text))
                    {
                        TrayIcon.Text = ResourceStrings.DecodeString(56502) + MatchIdTextBox.Text;
                    }
                    else
                    {
                        TrayIcon.Text = ResourceStrings.DecodeString(34465);
                    }

                    TrayIcon.BalloonTipTitle = ResourceStrings.DecodeString(38150);
                    TrayIcon.BalloonTipText = ResourceStrings.DecodeString(57107);
                    TrayIcon.ShowBalloonTip(3000);
                }

                // On every resize, not only on minimize, the status window is docked again if it
                // can be found by title.
                var intPtr = FindWindow(null, ResourceStrings.DecodeString(56463));
                if (intPtr != IntPtr.Zero)
                {
                    dockIt(intPtr);
                }
            }
            catch (Exception ex)
            {
                Log.AddLine(ResourceStrings.DecodeString(3156) + ex.Message + ResourceStrings.DecodeString(7400) + ex.StackTrace + ResourceStrings.DecodeString(3203) + ex.InnerException?.Message + ResourceStrings.DecodeString(3238) + ex.Source);
            }
        }

        private void OnTrayMouseClick(object sender, MouseEventArgs e)
        {
            // A single click brings the form forward and shows it without changing its window
            // state.
            BringToFront();
            Show();
        }

        private void OnTrayMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The state is set to Normal before and after Show, so a form hidden while minimized
            // comes back restored.
            WindowState = FormWindowState.Normal;
            Show();
            WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Returns the raw text box value without checking it against the server.
        /// </summary>
        public string ReportBackMatchID()
        {
            return MatchIdTextBox.Text;
        }
    }
}
