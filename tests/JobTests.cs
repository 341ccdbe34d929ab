using System.Drawing;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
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
                setup.FormattedSafePK3String = pk3 + ":" + md5 + "|";
                shown = Fixture.AnswerDialogs(DialogResult.OK, () => Fixture.Call(setup, "btn_CreateNewMatch_Click", setup, EventArgs.Empty));
            }
            Assert.Contains("is set up", shown);
            string state = Fixture.State();
            Assert.Contains("\"" + matchId + "\": [\"zzz_allowed.pk3:" + md5 + "\"]", state);
            Assert.Contains("\"" + md5 + "\": \"zzz_allowed.pk3\"", state);
        }

        [Fact]
        public void RConPanelStartsListsPlayersAndKicks()
        {
            Fixture.StartWebService();
            string log = Path.GetTempFileName();
            Process server = Process.Start(new ProcessStartInfo("python3", Fixture.Top + "/stubs/rconserver.py --port 12299 --password pw --log " + log
                + " --player 0:Alice:127.0.0.2:12203 --player 1:Bob:127.0.0.3:12203") { UseShellExecute = false });
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadString("http://match.example/setfiles.php?files=&id=rconmatch");
                }
                using (RConBroadcast panel = new RConBroadcast())
                {
                    panel.Show();
                    Fixture.Field<TextBox>(panel, "txticonIP").Text = "127.0.0.1";
                    Fixture.Field<TextBox>(panel, "textboxRconip").Text = "12299";
                    Fixture.Field<TextBox>(panel, "textboxRconpass").Text = "pw";
                    Fixture.Field<TextBox>(panel, "txtBCMessage").Text = "5";
                    Fixture.Field<TextBox>(panel, "txtBCFrequency").Text = "30";
                    Fixture.Field<TextBox>(panel, "txtserverPass").Text = "rconmatch";
                    Thread.Sleep(500);
                    Fixture.Call(panel, "Button1_Click", panel, EventArgs.Empty);
                    ListView players = Fixture.Field<ListView>(panel, "lvPlayersAndIds");
                    Assert.Equal(new[] { "0 - Alice", "1 - Bob" }, players.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray());
                    players.Items[1].Selected = true;
                    Fixture.AnswerDialogs(DialogResult.Yes, () => Fixture.Call(panel, "kickPlayerToolStripMenuItem_Click", panel, EventArgs.Empty));
                    Fixture.Field<Button>(panel, "button1").BackColor = Color.Empty;
                }
                Assert.Contains("directkick 1", File.ReadAllText(log));
            }
            finally
            {
                server.Kill();
            }
        }
    }
}
