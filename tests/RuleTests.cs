/*
 * xUnit tests drive the program's WinForms windows through Fixture's reflection helpers and the
 * NewGameFolder, MainWindow, Click and StartRConPanel helpers from JobTests, to check the rules
 * and error paths of the jobs. Each test builds a temporary game folder, or starts the Python RCon
 * server script on a fixed port, then acts through menu items, buttons or handlers called by name.
 * Modal dialogs are answered with a fixed result, and the text that AnswerDialogs returns is
 * checked. Files, logs, control states and the web service state are checked afterwards. Some
 * tests write banlist.txt and read log.txt in Application.StartupPath, so those files are shared
 * between tests.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static MOHAAC.Tests.JobTests;

namespace MOHAAC.Tests
{
    /// <summary>
    /// The rules and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// The autoexec starts with a name line and two binds; once +forward is added to the
        /// allowed list, fixing must leave exactly the one bind whose command is allowed, dropping
        /// both the name line and the mouse1 bind.
        /// </summary>
        [Fact]
        public void ConfigFixerKeepsTheLinesOfAnAllowedBind()
        {
            string folder = NewGameFolder();
            string autoexec = Path.Combine(folder, "Main", "autoexec.cfg");
            Directory.CreateDirectory(Path.GetDirectoryName(autoexec));
            File.WriteAllText(autoexec, "seta name”Alice”\nbind w +forward\nbind mouse1 +attack\n");
            using (Form1 form = MainWindow(folder))
            {
                Click(form, "configureGameMenuItem");
                ConfigFixer fixer = Fixture.Opened<ConfigFixer>();
                // The first callback fills and accepts any AddItemDialog that appears while
                // btnAddBind is clicked, so the allowed command is entered exactly as a user would
                // type it.
                Fixture.WhileShown(window =>
                {
                    if (window is AddItemDialog)
                    {
                        Fixture.Field<TextBox>(window, "InputtedValue").Text = "+forward";
                        Fixture.Field<Button>(window, "AcceptInput").PerformClick();
                    }
                }, () => Fixture.Field<Button>(fixer, "btnAddBind").PerformClick());
                // Fixing a config with an allowed bind is expected to show no message text at all.
                Assert.Equal(string.Empty, Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.Field<Button>(fixer, "btnFixConfig").PerformClick()));
                fixer.Close();
                form.Close();
            }
            Assert.Equal("bind w +forward", File.ReadAllText(autoexec).Trim());
        }

        /// <summary>
        /// The first half checks which config the name line points to and what fixing it keeps; the
        /// second half checks that a read-only autoexec stops the fixer as soon as it is shown.
        /// </summary>
        [Fact]
        public void ConfigFixerTakesTheConfigExecutedOnTheNameLineAndClosesOnAReadOnlyConfig()
        {
            string main = Path.Combine(NewGameFolder(), "Main");
            string autoexec = Path.Combine(main, "autoexec.cfg");
            string named = Path.Combine(main, "alice.cfg");
            Directory.CreateDirectory(main);
            File.WriteAllText(named, "bind w +forward\nset fov 90\n");
            // A keyword after the first quote names no config.
            File.WriteAllText(autoexec, "seta name \"Alice\" +exec other.cfg\n");
            using (ConfigFixer fixer = new ConfigFixer(autoexec, string.Empty, "Alice"))
            {
                fixer.Show();
                // The choose handler is called by name so that the same action can be repeated
                // after the autoexec is rewritten.
                Action choose = () => Fixture.Call(fixer, "btnChooseNewConfig_Click", fixer, EventArgs.Empty);
                Fixture.AnswerDialogs(DialogResult.OK, choose);
                Assert.Equal(string.Empty, fixer.NewConfigPath);
                // Here +exec comes before the quoted name, so alice.cfg in the same folder is
                // taken and its path is copied into the location text box.
                File.WriteAllText(autoexec, "+exec alice.cfg \"Alice\"\n");
                Fixture.AnswerDialogs(DialogResult.OK, choose);
                Assert.Equal(fixer.NewConfigPath, Fixture.Field<TextBox>(fixer, "txtNewConfigLocation").Text);
                Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.Field<Button>(fixer, "btnFixConfig").PerformClick());
            }
            // No command was added to the allowed list, so fixing alice.cfg drops its bind line
            // and keeps only the non-bind setting.
            Assert.Equal("set fov 90", File.ReadAllText(named).Trim());
            new FileInfo(autoexec).IsReadOnly = true;
            using (ConfigFixer fixer = new ConfigFixer(autoexec, string.Empty, "Alice"))
            {
                // Showing the fixer on a read-only autoexec reports it; the form then ends hidden
                // and the fix button is disabled.
                Assert.Contains("marked as read only", Fixture.AnswerDialogs(DialogResult.OK, fixer.Show));
                Assert.False(fixer.Visible);
                Assert.False(Fixture.Field<Button>(fixer, "btnFixConfig").Enabled);
            }
        }

        /// <summary>
        /// Even after Yes is answered to the reset prompt, a read-only autoexec must be reported
        /// and left byte for byte as it was, trailing newline included.
        /// </summary>
        [Fact]
        public void ResettingTheResolutionLeavesAReadOnlyAutoexecAlone()
        {
            string folder = NewGameFolder();
            string autoexec = Path.Combine(folder, "Main", "autoexec.cfg");
            Directory.CreateDirectory(Path.GetDirectoryName(autoexec));
            File.WriteAllText(autoexec, "seta r_customwidth”640”\n");
            new FileInfo(autoexec).IsReadOnly = true;
            string shown;
            using (Form1 form = MainWindow(folder))
            {
                shown = Fixture.AnswerDialogs(DialogResult.Yes, () => Click(form, "resetConfigMenuItem"));
                form.Close();
            }
            Assert.Contains("autoexec isn't writable", shown);
            Assert.Equal("seta r_customwidth”640”\n", File.ReadAllText(autoexec));
        }

        [Fact]
        public void MakingTheGameStockKeepsTheFilesTheUserChoseToKeep()
        {
            string folder = NewGameFolder();
            // A GUID in the name makes the kept file unique to this run.
            string kept = Path.Combine(folder, "kept-" + Guid.NewGuid().ToString("N") + ".dll");
            File.WriteAllText(kept, "kept");
            using (Form1 form = MainWindow(folder))
            {
                // The file dialog is answered with the kept file and every confirmation with Yes,
                // so the stock reset runs fully and must still leave that file in place.
                Fixture.AnswerDialogs(DialogResult.Yes, () => Fixture.AnswerFileDialog(kept, () => Click(form, "makeMeStockMenuItem")));
                form.Close();
            }
            Assert.True(File.Exists(kept));
        }

        [Fact]
        public void TheRConPanelDoesNotStartWithAWrongPasswordOrWithoutAReply()
        {
            Fixture.StartWebService();
            // The script listens on port 12298 and accepts only the password pw.
            Process server = Process.Start(new ProcessStartInfo("python3", Fixture.Top + "/stubs/rconserver.py --port 12298 --password pw") { UseShellExecute = false });
            try
            {
                // A wrong password must show on the button, leave the broadcast timer off and list
                // no players.
                using (RConBroadcast panel = StartRConPanel(12298, "guess", "wrongpw"))
                {
                    Assert.Equal("Bad RConPassword!", Fixture.Field<Button>(panel, "button1").Text);
                    Assert.False(Fixture.Field<Timer>(panel, "displayBCTimer").Enabled);
                    Assert.Empty(Fixture.Field<ListView>(panel, "lvPlayersAndIds").Items);
                }
                // No server answers on this port.
                using (RConBroadcast panel = StartRConPanel(12296, "pw", "noreply"))
                {
                    // With no reply, the panel reports it on the button and again leaves the timer
                    // off.
                    Assert.Equal("No reply from the server!", Fixture.Field<Button>(panel, "button1").Text);
                    Assert.False(Fixture.Field<Timer>(panel, "displayBCTimer").Enabled);
                }
            }
            finally
            {
                // Killing the server in finally frees the port even when an assertion fails.
                server.Kill();
            }
        }

        [Fact]
        public void AnsweringNoAtTheBanPromptOrAnAddressThatOnlyBeginsABannedOneKicksNobody()
        {
            Fixture.StartWebService();
            string log = Path.GetTempFileName();
            // The server writes every command it receives to the temp log and reports one player
            // at 127.0.0.4.
            Process server = Process.Start(new ProcessStartInfo("python3", Fixture.Top + "/stubs/rconserver.py --port 12297 --password pw --log " + log
                + " --player 0:Alice:127.0.0.4:12203") { UseShellExecute = false });
            try
            {
                File.WriteAllText(Path.Combine(Application.StartupPath, "banlist.txt"), "127.0.0.45 # Eve\n");
                using (RConBroadcast panel = StartRConPanel(12297, "pw", "nobanmatch"))
                {
                    Fixture.Field<ListView>(panel, "lvPlayersAndIds").Items[0].Selected = true;
                    // The ban prompt is answered No, then one auto-ban check runs by hand instead
                    // of waiting for its timer.
                    Fixture.AnswerDialogs(DialogResult.No, () => Fixture.Call(panel, "banPlayerToolStripMenuItem_Click", panel, EventArgs.Empty));
                    Fixture.Call(panel, "AutoBanCheckTimer_Tick", panel, EventArgs.Empty);
                }
                // A status line in the log shows that the panel reached the server, so a missing
                // directkick means nobody was kicked rather than that the connection failed.
                Assert.Contains("status", File.ReadAllLines(log));
                Assert.DoesNotContain(File.ReadAllLines(log), line => line.StartsWith("directkick"));
            }
            finally
            {
                server.Kill();
            }
        }

        [Fact]
        public void InstallingIntoAGameFolderWithoutMainLogsTheFailureAndTheProgramStaysOpen()
        {
            string folder = NewGameFolder();
            // Only the lowercase main folder that NewGameFolder made is removed, so installing has
            // no target folder.
            Directory.Delete(Path.Combine(folder, "main"));
            string file = Path.GetTempFileName();
            using (Form1 form = MainWindow(folder))
            {
                Fixture.AnswerFileDialog(file, () => Click(form, "installFileMenuItem"));
                Assert.True(form.Visible);
                form.Close();
            }
            // The failure goes to log.txt beside the program, with the method name as prefix,
            // while the window stays open.
            Assert.Contains("InstallMohaaFile: Could not find a part of the path", File.ReadAllText(Path.Combine(Application.StartupPath, "log.txt")));
        }

        [Fact]
        public void ConfiguringAGameWithoutAutoexecSeedsTheStockOneAndWritesTheNameAsked()
        {
            string folder = NewGameFolder();
            // Main exists but has no autoexec, so configuring must first seed the stock one.
            Directory.CreateDirectory(Path.Combine(folder, "Main"));
            using (Form1 form = MainWindow(folder))
            {
                // Any SpecifyMOHAAName window that appears is filled in and accepted, as a user
                // would answer it.
                Fixture.WhileShown(window =>
                {
                    if (window is SpecifyMOHAAName)
                    {
                        Fixture.Field<TextBox>(window, "InputtedValue").Text = "Alice";
                        Fixture.Field<Button>(window, "Accept").PerformClick();
                    }
                }, () => Click(form, "configureGameMenuItem"));
                Assert.Contains("Alice", Fixture.Field<Label>(Fixture.Opened<ConfigFixer>(), "lblConfigLocation").Text);
                form.Close();
            }
            string autoexec = File.ReadAllText(Path.Combine(folder, "Main", "autoexec.cfg"));
            // The seeded file uses CRLF line endings, and the name is written straight after the
            // cg_testName line.
            Assert.Contains("seta cg_testName \"\"\r\nseta name”\"Alice\"\r\n", autoexec);
        }

        [Fact]
        public void SettingUpAMatchStopsAtAChangedFileOrAPk3NameInCapitals()
        {
            Fixture.StartWebService();
            string main = Path.Combine(NewGameFolder(), "main");
            string changed = Path.Combine(main, "changed.pk3");
            string capitals = Path.Combine(main, "CAPITALS.PK3");
            File.WriteAllText(changed, "changed");
            File.WriteAllText(capitals, "capitals");
            // Each entry has the form path:hash|; the first has a hash that cannot match the
            // file's contents, while the second has the true MD5 but a name in capitals, so each
            // entry is refused for one reason only.
            foreach (string listed in new[] { changed + ":0123456789abcdef0123456789abcdef|", capitals + ":" + MOHAACFunctions.GetMD5HashFromFile(capitals) + "|" })
            {
                string shown;
                using (SetupMatch setup = new SetupMatch())
                {
                    setup.Show();
                    Fixture.Field<TextBox>(setup, "tB_MatchID").Text = "refused";
                    setup.FormattedSafePK3String = listed;
                    shown = Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.Call(setup, "btn_CreateNewMatch_Click", setup, EventArgs.Empty));
                }
                // The expected message depends on which entry is being tried.
                Assert.Contains(listed.StartsWith(changed) ? "has changed since it was listed" : "contains PK3 in its file name", shown);
            }
            // Neither refused attempt may have sent the match ID to the web service.
            Assert.DoesNotContain("\"refused\"", Fixture.State());
        }

        [Fact]
        public void TheGameFileCheckCountsAMissingDataFolderABannedCommandInItsOwnFilesAndALogHitOnce()
        {
            Fixture.StartWebService();
            string folder = NewGameFolder() + "/";
            using (Form1 form = new Form1())
            {
                form.Show();
                form.MOHAAPath = folder;
                // FailureCount is read by reflection from the private nested State type held in
                // the form's state field.
                Func<int> found = () => (int)typeof(Form1).GetNestedType("State", BindingFlags.NonPublic).GetField("FailureCount").GetValue(Fixture.Field<object>(form, "state"));
                Fixture.Call(form, "CheckDataFolderFiles", form, EventArgs.Empty);
                // A missing data folder counts as one failure and turns the log box LightSalmon.
                Assert.Equal(1, found());
                Assert.Equal(Color.LightSalmon, Fixture.Field<RichTextBox>(form, "LogTextBox").BackColor);
                // The data folder and the first log are named by hidden strings; they are made under those names.
                string data = folder + ResourceStrings.DecodeString(3572);
                Directory.CreateDirectory(data);
                File.WriteAllText(Path.Combine(data, "cheats.cfg"), "bind x noclip\n");
                File.WriteAllText(folder + ResourceStrings.DecodeString(3583), "x " + ResourceStrings.DecodeString(78272) + "\n");
                Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.Call(form, "CheckDataFolderFiles", form, EventArgs.Empty));
                // The unknown file, the banned command in it and the log line, once each.
                Assert.Equal(4, found());
                form.Close();
            }
        }

        [Fact]
        public void TheNameAskedForKeepsWhatWasTypedWhenItsCountdownEnds()
        {
            using (SpecifyMOHAAName ask = new SpecifyMOHAAName())
            {
                ask.Show();
                Fixture.Field<TextBox>(ask, "InputtedValue").Text = "Alice";
                // Setting the countdown to 2 means two ticks end it: the first shows one second
                // left, and the second keeps the typed name, wrapped in double quotes, instead of
                // a default.
                typeof(SpecifyMOHAAName).GetField("AutoUsernameImplementerNumberCountDown", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ask, 2);
                Fixture.Call(ask, "AutoUsernameImplementerOnClick", ask, EventArgs.Empty);
                Assert.Equal("Username default in: 1 seconds", Fixture.Field<TextBox>(ask, "MOHAANameCountdown").Text);
                Fixture.Call(ask, "AutoUsernameImplementerOnClick", ask, EventArgs.Empty);
                Assert.Equal("\"Alice\"", ask.InputValue);
            }
        }
    }
}
