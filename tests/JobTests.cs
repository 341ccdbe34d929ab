using System.Drawing;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MOHAAC.Tests
{
    public class JobTests
    {
        private static string NewGameFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "mohaa-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "main"));
            File.Copy(Fixture.Top + "/stubs/bin/MOHAA.exe", Path.Combine(folder, "MOHAA.exe"));
            return folder;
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
        public void GamePathAndToggledOptionAreRestoredAtTheNextStart()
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
                form.Close();
                using (Form1 again = new Form1())
                {
                    again.Show();
                    Assert.Equal(path, Fixture.Field<TextBox>(again, "pathTextBox").Text);
                    Assert.Equal(!before, Fixture.Field<ToolStripMenuItem>(again, "notifyMenuItem").Checked);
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
        public void JoinGameStartsTheGameWithTheNameAndAddressGiven()
        {
            string folder = NewGameFolder();
            using (JoinGame join = new JoinGame(folder + "/MOHAA.exe"))
            {
                join.Show();
                Fixture.Field<TextBox>(join, "textBoxUsername").Text = "Alice";
                Fixture.Field<TextBox>(join, "textBoxIP").Text = "127.0.0.1:12203";
                Fixture.Call(join, "btnJoinGame_Click", join, EventArgs.Empty);
            }
            string record = Path.Combine(folder, "game-commandline.txt");
            for (int i = 0; i < 50 && !File.Exists(record); i++)
            {
                Thread.Sleep(100);
            }
            Process.Start("pkill", "-f " + folder).WaitForExit();
            Assert.Equal("+set fs_game Multiplayer +set name Alice +connect 127.0.0.1:12203", File.ReadAllText(record).Trim());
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
    }
}
