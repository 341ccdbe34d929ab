using System.Drawing;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MOHAAC.Tests
{
    public class JobTests
    {
        internal static string NewGameFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "mohaa-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "main"));
            File.Copy(Fixture.Top + "/stubs/bin/MOHAA.exe", Path.Combine(folder, "MOHAA.exe"));
            return folder;
        }

        internal static Form1 MainWindow(string folder)
        {
            Form1 form = new Form1();
            form.Show();
            Fixture.Field<TextBox>(form, "pathTextBox").Text = folder + "\\MOHAA.exe";
            return form;
        }

        internal static void Click(object owner, string item)
        {
            Fixture.Field<ToolStripItem>(owner, item).PerformClick();
        }

        /// <summary>
        /// Registers the match, fills the RCon panel for the server on port and presses Start.
        /// </summary>
        internal static RConBroadcast StartRConPanel(int port, string password, string match)
        {
            using (WebClient client = new WebClient())
            {
                client.DownloadString("http://match.example/setfiles.php?files=&id=" + match);
            }
            RConBroadcast panel = new RConBroadcast();
            panel.Show();
            Fixture.Field<TextBox>(panel, "txticonIP").Text = "127.0.0.1";
            Fixture.Field<TextBox>(panel, "textboxRconip").Text = port.ToString();
            Fixture.Field<TextBox>(panel, "textboxRconpass").Text = password;
            Fixture.Field<TextBox>(panel, "txtBCMessage").Text = "0.5";
            Fixture.Field<TextBox>(panel, "txtBCFrequency").Text = "30.5";
            Fixture.Field<TextBox>(panel, "txtserverPass").Text = match;
            Thread.Sleep(500);
            Fixture.Call(panel, "Button1_Click", panel, EventArgs.Empty);
            return panel;
        }

        [Fact]
        public void MainWindowOpensWithItsThreeMenusAndCloses()
        {
            using (Form1 form = new Form1())
            {
                form.Show();
                Fixture.Pump(300);
                Assert.True(form.Visible);
                Assert.Equal(3, Fixture.Field<MenuStrip>(form, "mainMenuStrip").Items.Count);
                form.Close();
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void GamePathAndToggledOptionAreRestoredAtTheNextStartAndAnAssignedKeyIsStored()
        {
            string path = "\\games\\mohaa\\MOHAA.exe";
            using (Form1 form = new Form1())
            {
                form.Show();
                Fixture.Field<TextBox>(form, "pathTextBox").Text = path;
                Fixture.Field<Button>(form, "saveConfigButton").PerformClick();
                ToolStripMenuItem notify = Fixture.Field<ToolStripMenuItem>(form, "notifyMenuItem");
                bool before = notify.Checked;
                notify.PerformClick();
                Fixture.Field<ToolStripMenuItem>(form, "overlayKeyAssignMenuItem").PerformClick();
                Fixture.Call(Fixture.Opened<AssignCustomKey>(), "OnKeyDown", new KeyEventArgs(Keys.F7));
                form.Close();
                using (Form1 again = new Form1())
                {
                    again.Show();
                    Assert.Equal(path, Fixture.Field<TextBox>(again, "pathTextBox").Text);
                    Assert.Equal(!before, Fixture.Field<ToolStripMenuItem>(again, "notifyMenuItem").Checked);
                    Assert.Equal(((int)Keys.F7).ToString(), new Config { cfgFile = ResourceStrings.DecodeString(2490) }.GetValue(ResourceStrings.DecodeString(54277)));
                    again.Close();
                }
            }
        }

        [Fact]
        public void StartStopsWithItsMessageWhenTheMatchCheckFails()
        {
            Fixture.StartWebService();
            using (Form1 form = new Form1())
            {
                form.Show();
                Fixture.Field<TextBox>(form, "MatchIdTextBox").Text = "nosuchmatch";
                string shown = Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.Field<Button>(form, "StartButton").PerformClick());
                Assert.Contains("nosuchmatch", shown);
                Assert.True(Fixture.Field<Button>(form, "StartButton").Enabled);
                form.Close();
            }
        }

        [Fact]
        public void JoinGameStartsTheGameWithTheNameAndAddressGivenOrTheMapChosen()
        {
            string folder = NewGameFolder();
            using (JoinGame join = new JoinGame(folder + "/MOHAA.exe"))
            {
                join.Show();
                Fixture.Field<TextBox>(join, "textBoxUsername").Text = "Big Al";
                Fixture.Field<TextBox>(join, "textBoxIP").Text = "127.0.0.1:12203";
                Fixture.Call(join, "btnJoinGame_Click", join, EventArgs.Empty);
            }
            string map = Path.Combine(folder, "Multiplayer", "DM_Harbor.BSP");
            Directory.CreateDirectory(Path.GetDirectoryName(map));
            File.WriteAllText(map, "map");
            using (JoinGame join = new JoinGame(folder + "/MOHAA.exe"))
            {
                join.Show();
                Fixture.AnswerFileDialog(map, () => Fixture.Field<Button>(join, "btnJoinRestoreDefault").PerformClick());
            }
            string record = Path.Combine(folder, "game-commandline.txt");
            for (int i = 0; i < 50 && (!File.Exists(record) || File.ReadAllLines(record).Length < 2); i++)
            {
                Thread.Sleep(100);
            }
            Process.Start("pkill", "-f " + folder).WaitForExit();
            string[] started = File.ReadAllLines(record);
            Assert.Contains("+set fs_game Multiplayer +set name \"Big Al\" +connect 127.0.0.1:12203", started);
            Assert.Contains("+set fs_game Multiplayer +map dm_harbor", started);
        }

        [Fact]
        public void ResettingTheResolutionWritesTheScreenSizeIntoAutoexec()
        {
            string folder = NewGameFolder();
            Directory.CreateDirectory(Path.Combine(folder, "Main"));
            string autoexec = Path.Combine(folder, "Main", "autoexec.cfg");
            File.WriteAllText(autoexec, "seta cg_testName \"\"\nseta r_customwidth”640”\n");
            using (Form1 form = new Form1())
            {
                form.Show();
                Fixture.Field<TextBox>(form, "pathTextBox").Text = folder + "\\MOHAA.exe";
                Fixture.AnswerDialogs(DialogResult.Yes, () => Fixture.Field<ToolStripMenuItem>(form, "resetConfigMenuItem").PerformClick());
                form.Close();
            }
            string written = File.ReadAllText(autoexec);
            Size screen = SystemInformation.PrimaryMonitorSize;
            Assert.Contains("seta r_customwidth”" + (screen.Width - 1) + "”", written);
            Assert.Contains("seta r_customheight”" + (screen.Height - 1) + "”", written);
            Assert.DoesNotContain("640", written);
        }
    
        [Fact]
        public void SettingUpAMatchPublishesItsAllowedFilesOnTheMatchService()
        {
            Fixture.StartWebService();
            string pk3 = Path.Combine(NewGameFolder(), "main", "zzz_allowed.pk3");
            File.WriteAllText(pk3, "allowed map");
            string md5 = MOHAACFunctions.GetMD5HashFromFile(pk3);
            string matchId = "match" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string shown;
            using (SetupMatch setup = new SetupMatch())
            {
                setup.Show();
                Fixture.Field<TextBox>(setup, "tB_MatchID").Text = matchId;
                // The first try stops at a file that is gone; the second, without it, goes through.
                setup.FormattedSafePK3String = pk3 + ":" + md5 + "|" + pk3 + ".gone:" + md5 + "|";
                Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.Call(setup, "btn_CreateNewMatch_Click", setup, EventArgs.Empty));
                setup.FormattedSafePK3String = pk3 + ":" + md5 + "|";
                shown = Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.Call(setup, "btn_CreateNewMatch_Click", setup, EventArgs.Empty));
                Assert.Equal("Uploading zzz_allowed.pk3...\n", Fixture.Field<RichTextBox>(setup, "rtb_UploadLog").Text);
            }
            Assert.Contains("is set up", shown);
            string state = Fixture.State();
            Assert.Contains("\"" + matchId + "\": [\"zzz_allowed.pk3:" + md5 + "\"]", state);
            Assert.Contains("\"" + md5 + "\": \"zzz_allowed.pk3\"", state);
        }

        [Fact]
        public void RConPanelStartsListsPlayersSendsCommandsKicksBansAndBroadcasts()
        {
            Fixture.StartWebService();
            string log = Path.GetTempFileName();
            Process server = Process.Start(new ProcessStartInfo("python3", Fixture.Top + "/stubs/rconserver.py --port 12299 --password pw --log " + log
                + " --player 0:Alice:127.0.0.2:12203 --player 1:Bob:127.0.0.3:12203") { UseShellExecute = false });
            try
            {
                using (RConBroadcast panel = StartRConPanel(12299, "pw", "rconmatch"))
                {
                    ListView players = Fixture.Field<ListView>(panel, "lvPlayersAndIds");
                    Assert.Equal(new[] { "0 - Alice", "1 - Bob" }, players.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray());
                    Assert.Equal(30500, Fixture.Field<System.Windows.Forms.Timer>(panel, "autoBanCheckTimer").Interval);
                    players.Items[1].Selected = true;
                    string asked = Fixture.AnswerDialogs(DialogResult.Yes, () => Fixture.Call(panel, "kickPlayerToolStripMenuItem_Click", panel, EventArgs.Empty));
                    Assert.Contains("kick user:\\n\\nBob?", asked);
                    Fixture.Field<TextBox>(panel, "txtadminip").Text = "clientname Alice";
                    string answer = Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.Call(panel, "Button2_Click", panel, EventArgs.Empty));
                    Assert.Contains("Alice 127.0.0.2:12203", answer);
                    Fixture.Field<Button>(panel, "buttonEditBAllist").PerformClick();
                    ServerMonitorBannedIPManager editor = Fixture.Opened<ServerMonitorBannedIPManager>();
                    Fixture.Field<TextBox>(editor, "textBoxBanList").Text = "10.0.0.9 # Eve";
                    Fixture.Field<Button>(editor, "buttonSave").PerformClick();
                    players.Items[1].Selected = false;
                    players.Items[0].Selected = true;
                    Fixture.AnswerDialogs(DialogResult.Yes, () => Fixture.Call(panel, "banPlayerToolStripMenuItem_Click", panel, EventArgs.Empty));
                    // The broadcast half minute has passed.
                    object stamp = Fixture.Field<object>(panel, "broadcastTimeStamp");
                    stamp.GetType().GetField("LastQueryTick").SetValue(stamp, Environment.TickCount - 61000.0);
                    typeof(RConBroadcast).GetField("broadcastTimeStamp", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(panel, stamp);
                    Fixture.Call(panel, "DisplayBCTimer_Tick", panel, EventArgs.Empty);
                    Fixture.Field<Button>(panel, "button1").BackColor = Color.Empty;
                }
                string[] sent = File.ReadAllLines(log);
                Assert.Contains("directkick 1", sent);
                Assert.Contains("directkick 0", sent);
                Assert.Contains(sent, line => line.StartsWith("say ") && line.Contains("SERVER STATUS FOR PASS:rconmatch"));
                Assert.StartsWith("10.0.0.9 # Eve\n127.0.0.2", File.ReadAllText(Path.Combine(Application.StartupPath, "banlist.txt")));
            }
            finally
            {
                server.Kill();
            }
        }

        [Fact]
        public void OverlayCoordinatesAreSavedAndRefusedOutsideTheirRange()
        {
            using (Form1 form = new Form1())
            {
                form.Show();
                Click(form, "coordsOverlayMenuItem");
                SetXYCoordsOverlay overlay = Fixture.Opened<SetXYCoordsOverlay>();
                Fixture.Field<TextBox>(overlay, "x").Text = "-5";
                Fixture.Field<TextBox>(overlay, "y").Text = "240";
                string shown = Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.Field<Button>(overlay, "saveBtn").PerformClick());
                Assert.Contains("Your input is invalid", shown);
                Fixture.Field<TextBox>(overlay, "x").Text = "320";
                Fixture.Field<Button>(overlay, "saveBtn").PerformClick();
                Assert.True(overlay.IsDisposed);
                form.Close();
            }
            string[] saved = File.ReadAllLines(Path.Combine(Application.StartupPath, "Overlays", "SetXYCoordsOverlay.cfg"));
            Assert.Equal(new[] { "XCOORD=320", "YCOORD=240" }, saved);
        }

        [Fact]
        public void ConfiguringTheGameRemovesTheDisallowedLinesFromItsConfig()
        {
            string folder = NewGameFolder();
            string autoexec = Path.Combine(folder, "Main", "autoexec.cfg");
            Directory.CreateDirectory(Path.GetDirectoryName(autoexec));
            File.WriteAllText(autoexec, "seta name”Alice”\nbind w +forward\nset cl_maxpackets 30\n");
            using (Form1 form = MainWindow(folder))
            {
                Click(form, "configureGameMenuItem");
                ConfigFixer fixer = Fixture.Opened<ConfigFixer>();
                RichTextBox output = Fixture.Field<RichTextBox>(fixer, "txtOutput");
                Assert.Contains("Main Config exists and readable!", output.Text);
                Assert.DoesNotContain("\\r\\n", output.Text);
                Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.Field<Button>(fixer, "btnFixConfig").PerformClick());
                Assert.Contains("Removing bind w +forward", output.Text);
                Assert.DoesNotContain("ready to go", output.Text);
                // A second run finds nothing more to remove.
                Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.Field<Button>(fixer, "btnFixConfig").PerformClick());
                Assert.EndsWith("ready to go! Good job!", output.Text);
                fixer.Close();
                form.Close();
            }
            Assert.Equal("set cl_maxpackets 30", File.ReadAllText(autoexec).Trim());
        }

        [Fact]
        public void MakingTheGameStockMovesTheNonStockFilesToTheBackupFoldersAndReportsThem()
        {
            string folder = NewGameFolder();
            string extra = "extra-" + Guid.NewGuid().ToString("N") + ".dll";
            string mod = "zzz-" + Guid.NewGuid().ToString("N") + ".pk3";
            File.WriteAllText(Path.Combine(folder, extra), "extra");
            File.WriteAllText(Path.Combine(folder, "main", mod), "mod");
            File.WriteAllText(Path.Combine(folder, "main", "mp_dm.pk3"), "stock");
            string report;
            using (Form1 form = MainWindow(folder))
            {
                Fixture.AnswerDialogs(DialogResult.No, () => Click(form, "makeMeStockMenuItem"));
                report = Fixture.Field<RichTextBox>(Fixture.Opened<Report>(), "reportTextBox").Text;
                form.Close();
            }
            string backup = Path.Combine(Application.StartupPath, "BackedUp");
            Assert.Contains(extra, report);
            Assert.Contains(mod, report);
            Assert.True(File.Exists(Path.Combine(backup, "MOHAADir", extra)));
            Assert.True(File.Exists(Path.Combine(backup, "main_backup", mod)));
            Assert.True(File.Exists(Path.Combine(folder, "MOHAA.exe")));
            Assert.True(File.Exists(Path.Combine(folder, "main", "mp_dm.pk3")));
        }

        [Fact]
        public void TheInfractionFixerReportsUnknownFilesButNotTheOnesMarkedSafe()
        {
            string folder = NewGameFolder();
            File.WriteAllText(Path.Combine(folder, "cheat.dll"), "cheat");
            File.WriteAllText(Path.Combine(folder, "mine.cfg"), "mine");
            File.WriteAllText(Path.Combine(folder, ResourceStrings.DecodeString(12800)), "not the game");
            // The fixer's second folder is named by a hidden string; it is made under that name.
            Directory.CreateDirectory(folder + ResourceStrings.DecodeString(3572));
            using (Form1 form = MainWindow(folder))
            {
                Click(form, "infractionFixerMenuItem");
                InfractionFixer fixer = Fixture.Opened<InfractionFixer>();
                Fixture.AnswerFileDialog(Path.Combine(folder, "mine.cfg"), () => Fixture.Field<Button>(fixer, "openButton").PerformClick());
                Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.Field<Button>(fixer, "bt_Close").PerformClick());
                string found = Fixture.Field<RichTextBox>(fixer, "rtb_main").Text;
                Assert.Contains(ResourceStrings.DecodeString(15407) + "cheat.dll", found);
                Assert.DoesNotContain("mine.cfg", found);
                // The game's executable is checked against its hash, not reported as unknown.
                Assert.Contains(ResourceStrings.DecodeString(12800) + ResourceStrings.DecodeString(14040), found);
                form.Close();
            }
        }

        [Fact]
        public void DemoProtectionSetsNewDemosReadOnlyAndUnprotectClearsIt()
        {
            string folder = NewGameFolder();
            using (Form1 form = MainWindow(folder))
            {
                Fixture.Field<Button>(form, "saveConfigButton").PerformClick();
                Click(form, "demoProtectionMenuItem");
                CheckBox protect = Fixture.Field<CheckBox>(Fixture.Opened<DemoProtectionOptions>(), "checkBoxProtect");
                if (!protect.Checked)
                {
                    Fixture.Call(protect, "OnClick", EventArgs.Empty);
                }
                form.Close();
            }
            string demo = Path.Combine(folder, "main", "match.dm_6");
            using (Form1 form = new Form1())
            {
                form.Show();
                File.WriteAllText(demo, "demo");
                for (int i = 0; i < 30 && !new FileInfo(demo).IsReadOnly; i++)
                {
                    Fixture.Pump(100);
                }
                Assert.True(new FileInfo(demo).IsReadOnly);
                Click(form, "unprotectDemoMenuItem");
                UnprotectDemo unprotect = Fixture.Opened<UnprotectDemo>();
                string shown = Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.AnswerFileDialog(demo, () => Fixture.Field<Button>(unprotect, "buttonChoose").PerformClick()));
                Assert.Contains("1 demo(s) unprotected.", shown);
                form.Close();
            }
            Assert.False(new FileInfo(demo).IsReadOnly);
        }

        [Fact]
        public void AFaultReportIsCheckedBeforeItIsMade()
        {
            using (ReportProblem report = new ReportProblem())
            {
                report.Show();
                TextBox email = Fixture.Field<TextBox>(report, "EmailAdressBox");
                RichTextBox description = Fixture.Field<RichTextBox>(report, "richTextBox1");
                TabControl tabs = Fixture.Field<TabControl>(report, "tabControl1");
                Action submit = () => Fixture.Field<Button>(report, "button1").PerformClick();
                email.Text = "Alice@Example";
                Assert.Contains("correct email address", Fixture.AnswerDialogs(DialogResult.OK, submit));
                email.Text = "Alice@Example.org";
                description.Text = "It crashes";
                Assert.Contains("too short", Fixture.AnswerDialogs(DialogResult.OK, submit));
                // The untouched placeholder is no description.
                description.Text = string.Empty;
                Fixture.Call(report, "richTextBox1_Leave", description, EventArgs.Empty);
                Assert.Contains("too short", Fixture.AnswerDialogs(DialogResult.OK, submit));
                description.Text = "It crashes on Start twice.";
                Assert.Equal(Color.LightGreen, description.BackColor);
                Fixture.Field<CheckBox>(report, "OtherCheckBox").Checked = true;
                Assert.Equal(string.Empty, Fixture.AnswerDialogs(DialogResult.OK, submit));
                Assert.Equal(report.FinalReport, Fixture.Field<RichTextBox>(report, "richTextBox2").Text);
                Assert.StartsWith("Other Non-Listed Error, It crashes on Start twice.", report.FinalReport);
                Assert.Contains("Alice@Example.org", report.FinalReport);
                // An edit after Submit is in the report once its tab is opened again.
                tabs.SelectedIndex = 0;
                description.Text = "It crashes on Start, twice over.";
                Assert.Equal(string.Empty, Fixture.AnswerDialogs(DialogResult.OK, () => tabs.SelectedIndex = 1));
                Assert.Contains("twice over", report.FinalReport);
                // A cleared address gets its placeholder back and is no longer valid.
                email.Text = string.Empty;
                Fixture.Call(report, "EmailAdressBox_Leave", email, EventArgs.Empty);
                Assert.False(report.HasEnteredValidEmail);
            }
        }

        [Fact]
        public void AccountStatusOpensForTheNameGivenAndThePasswordIsChanged()
        {
            Fixture.StartWebService();
            using (Form1 form = new Form1())
            {
                form.Show();
                Fixture.WhileShown(window =>
                {
                    if (window is EnterUsername)
                    {
                        Fixture.Field<TextBox>(window, "textBoxUsername").Text = "alice";
                        Fixture.Field<Button>(window, "buttonOK").PerformClick();
                    }
                }, () => Click(form, "accountStatusMenuItem"));
                Assert.NotEmpty(Application.OpenForms.OfType<ViewAccountStatus>());
                string shown = Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.WhileShown(window =>
                {
                    if (window is ChangePassword)
                    {
                        Fixture.Field<TextBox>(window, "textBoxAccountName").Text = "alice";
                        Fixture.Field<TextBox>(window, "textBoxOldPassword").Text = "secret";
                        Fixture.Field<TextBox>(window, "textBoxNewPassword").Text = "secret2";
                        Fixture.Field<Button>(window, "buttonChange").PerformClick();
                    }
                }, () => Click(form, "changePasswordMenuItem")));
                Assert.Contains("Password changed.", shown);
                form.Close();
            }
            Assert.Contains("\"alice\": \"secret2\"", Fixture.State());
        }

        [Fact]
        public void EachRemainingMenuOpensWhatItNames()
        {
            string folder = NewGameFolder();
            string file = Path.Combine(Path.GetTempPath(), "zzz-" + Guid.NewGuid().ToString("N") + ".pk3");
            File.WriteAllText(file, "file");
            string log = Path.Combine(Application.StartupPath, "log.txt");
            File.AppendAllText(log, string.Empty);
            int logged = File.ReadAllText(log).Length;
            using (Form1 form = MainWindow(folder))
            {
                // Mono opens no web page here: each menu logs its page's address and the program stays open.
                foreach (string page in new[] { "optimizerMenuItem", "downloadMenuItem", "mohaaCidMenuItem", "handEyeTrainerMenuItem", "downloadFileMenuItem" })
                {
                    Click(form, page);
                }
                Click(form, "setupMatchMenuItem");
                Click(form, "rconBroadcastMenuItem");
                Click(form, "reportProblemMenuItem");
                Fixture.Field<Button>(form, "joinGameButton").PerformClick();
                Fixture.AnswerFileDialog(file, () => Click(form, "installFileMenuItem"));
                Assert.NotNull(Fixture.Opened<SetupMatch>());
                Assert.NotNull(Fixture.Opened<RConBroadcast>());
                Assert.NotNull(Fixture.Opened<ReportProblem>());
                Assert.NotNull(Fixture.Opened<JoinGame>());
                Assert.True(form.Visible);
                form.Close();
            }
            Assert.True(File.Exists(Path.Combine(folder, "main", Path.GetFileName(file))));
            string opened = File.ReadAllText(log).Substring(logged);
            foreach (string page in new[] { "optimizer", "downloads", "cid", "handeyetrainer", "files" })
            {
                Assert.Contains("OpenWebPage http://update.example/" + page + ": ", opened);
            }
        }

        [Fact]
        public void WhenTheGameStartsTheLaunchChecksRunAndCountAForbiddenWindowAndWhileItRunsClosingAsksAndConfigureRefuses()
        {
            string folder = NewGameFolder();
            File.WriteAllText(Path.Combine(folder, "config.cfg"), "seta name \"Alice\"\r\nseta fov 90\r\n");
            Directory.CreateDirectory(Path.Combine(folder, "Main"));
            // The game's data folder is named by a hidden string; it is made under that name.
            Directory.CreateDirectory(folder + ResourceStrings.DecodeString(3572));
            File.WriteAllText(Path.Combine(folder, "Main", "autoexec.cfg"), "seta name”Alice”\n");
            // The game stand-in is titled after its file name.
            string forbidden = Path.Combine(NewGameFolder(), "SoundPad.exe");
            File.Copy(Path.Combine(folder, "MOHAA.exe"), forbidden);
            WithWindowManager(() =>
            {
                using (Process.Start(new ProcessStartInfo(forbidden) { UseShellExecute = false }))
                using (Form1 form = MainWindow(folder))
                {
                    Click(form, "configureGameMenuItem");
                    Fixture.Opened<ConfigFixer>().Close();
                    Process.Start(new ProcessStartInfo(Path.Combine(folder, "MOHAA.exe")) { UseShellExecute = false });
                    RichTextBox output = Fixture.Field<RichTextBox>(form, "LogTextBox");
                    Fixture.AnswerDialogs(DialogResult.OK, () =>
                    {
                        for (int i = 0; i < 150 && !(output.Text.Contains("Verification finished in ") && output.BackColor == Color.LightSalmon); i++)
                        {
                            Fixture.Pump(100);
                        }
                    });
                    Assert.Contains("seta cg_testName \"Alice", output.Text);
                    Assert.Contains("Starting verification...\n" + ResourceStrings.DecodeString(77830) + "\nseta cg_testName \"\"\nScanning open windows...", output.Text);
                    Assert.Contains("Verification finished in ", output.Text);
                    Assert.Equal(Color.LightSalmon, output.BackColor);
                    string refused = Fixture.AnswerDialogs(DialogResult.OK, () =>
                    {
                        Click(form, "configureGameMenuItem");
                        Click(form, "resetConfigMenuItem");
                    });
                    Assert.Contains("can't close this window when an overlay is opened", refused);
                    Assert.Contains("can't open this window when an overlay is opened", refused);
                    Assert.Contains("Mohaa client is running", Fixture.AnswerDialogs(DialogResult.No, form.Close));
                    Assert.False(form.IsDisposed);
                    Fixture.AnswerDialogs(DialogResult.Yes, form.Close);
                    Assert.True(form.IsDisposed);
                }
            });
            Process.Start("pkill", "-f " + Path.GetDirectoryName(forbidden)).WaitForExit();
            Process.Start("pkill", "-f " + folder).WaitForExit();
            Assert.Contains("Automatic Client Upload Shutdown : Closing...", File.ReadAllText(Path.Combine(folder, "game-console.txt")));
        }

        /// <summary>
        /// Runs action with openbox as the window manager, which Xvfb lacks.
        /// </summary>
        private static void WithWindowManager(Action action)
        {
            Process windowManager = Process.Start(new ProcessStartInfo("openbox") { UseShellExecute = false });
            Thread.Sleep(1000);
            try
            {
                action();
            }
            finally
            {
                windowManager.Kill();
            }
        }

        [Fact]
        public void MinimizingShowsTheMatchInTheTrayAndTheTrayRestoresTheWindow()
        {
            // Minimizing needs a window manager.
            WithWindowManager(MinimizeAndRestore);
        }

        private static void MinimizeAndRestore()
        {
            using (Form1 form = new Form1())
            {
                form.Show();
                Fixture.Field<TextBox>(form, "MatchIdTextBox").Text = "m1";
                form.WindowState = FormWindowState.Minimized;
                Fixture.Pump(500);
                NotifyIcon tray = Fixture.Field<NotifyIcon>(form, "TrayIcon");
                Assert.Equal(ResourceStrings.DecodeString(56502) + "m1", tray.Text);
                Fixture.Call(tray, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Fixture.Pump(300);
                Assert.Equal(FormWindowState.Normal, form.WindowState);
                Assert.True(form.Visible);
                form.Close();
            }
        }
    }
}
