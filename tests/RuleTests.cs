using System;
using System.Diagnostics;
using System.IO;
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
                Fixture.WhileShown(window =>
                {
                    if (window is AddItemDialog)
                    {
                        Fixture.Field<TextBox>(window, "InputtedValue").Text = "+forward";
                        Fixture.Field<Button>(window, "AcceptInput").PerformClick();
                    }
                }, () => Fixture.Field<Button>(fixer, "btnAddBind").PerformClick());
                Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.Field<Button>(fixer, "btnFixConfig").PerformClick());
                fixer.Close();
                form.Close();
            }
            Assert.Equal("bind w +forward", File.ReadAllText(autoexec).Trim());
        }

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
            string kept = Path.Combine(folder, "kept-" + Guid.NewGuid().ToString("N") + ".dll");
            File.WriteAllText(kept, "kept");
            using (Form1 form = MainWindow(folder))
            {
                Fixture.AnswerDialogs(DialogResult.Yes, () => Fixture.AnswerFileDialog(kept, () => Click(form, "makeMeStockMenuItem")));
                form.Close();
            }
            Assert.True(File.Exists(kept));
        }

        [Fact]
        public void TheRConPanelDoesNotStartWithAWrongPassword()
        {
            Fixture.StartWebService();
            Process server = Process.Start(new ProcessStartInfo("python3", Fixture.Top + "/stubs/rconserver.py --port 12298 --password pw") { UseShellExecute = false });
            try
            {
                using (RConBroadcast panel = StartRConPanel(12298, "guess", "wrongpw"))
                {
                    Assert.Equal("Bad RConPassword!", Fixture.Field<Button>(panel, "button1").Text);
                    Assert.False(Fixture.Field<Timer>(panel, "displayBCTimer").Enabled);
                    Assert.Empty(Fixture.Field<ListView>(panel, "lvPlayersAndIds").Items);
                }
            }
            finally
            {
                server.Kill();
            }
        }

        [Fact]
        public void AnsweringNoAtTheBanPromptSendsNothingToTheServer()
        {
            Fixture.StartWebService();
            string log = Path.GetTempFileName();
            Process server = Process.Start(new ProcessStartInfo("python3", Fixture.Top + "/stubs/rconserver.py --port 12297 --password pw --log " + log
                + " --player 0:Alice:127.0.0.2:12203") { UseShellExecute = false });
            try
            {
                using (RConBroadcast panel = StartRConPanel(12297, "pw", "nobanmatch"))
                {
                    Fixture.Field<ListView>(panel, "lvPlayersAndIds").Items[0].Selected = true;
                    Fixture.AnswerDialogs(DialogResult.No, () => Fixture.Call(panel, "banPlayerToolStripMenuItem_Click", panel, EventArgs.Empty));
                }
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
            Directory.Delete(Path.Combine(folder, "main"));
            string file = Path.GetTempFileName();
            using (Form1 form = MainWindow(folder))
            {
                Fixture.AnswerFileDialog(file, () => Click(form, "installFileMenuItem"));
                Assert.True(form.Visible);
                form.Close();
            }
            Assert.Contains("InstallMohaaFile: Could not find a part of the path", File.ReadAllText(Path.Combine(Application.StartupPath, "log.txt")));
        }

        [Fact]
        public void ConfiguringAGameWithoutAutoexecSeedsTheStockOneAndWritesTheNameAsked()
        {
            string folder = NewGameFolder();
            Directory.CreateDirectory(Path.Combine(folder, "Main"));
            using (Form1 form = MainWindow(folder))
            {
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
                Assert.Contains(listed.StartsWith(changed) ? "has changed since it was listed" : "contains PK3 in its file name", shown);
            }
            Assert.DoesNotContain("\"refused\"", Fixture.State());
        }
    }
}
