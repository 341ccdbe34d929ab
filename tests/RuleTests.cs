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
    }
}
