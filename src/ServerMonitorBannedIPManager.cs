using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace MOHAAC
{
    /// <summary>
    /// Edits banlist.txt beside the program: one "ip # name" line a ban, as the RCon panel writes them.
    /// </summary>
    public sealed class ServerMonitorBannedIPManager : Form
    {
        private IContainer components;
        private TextBox textBoxBanList;
        private Button buttonSave;
        private readonly string _banList = Application.StartupPath + "/banlist.txt";

        public ServerMonitorBannedIPManager()
        {
            InitializeComponent();
            if (File.Exists(_banList))
            {
                textBoxBanList.Text = File.ReadAllText(_banList).Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            string text = textBoxBanList.Text.Replace("\r\n", "\n");
            // The RCon panel appends bans, so the last line is ended.
            File.WriteAllText(_banList, text.Length == 0 || text.EndsWith("\n") ? text : text + "\n");
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            textBoxBanList = new TextBox();
            buttonSave = new Button();
            SuspendLayout();
            textBoxBanList.Location = new System.Drawing.Point(12, 12);
            textBoxBanList.Multiline = true;
            textBoxBanList.ScrollBars = ScrollBars.Vertical;
            textBoxBanList.Size = new System.Drawing.Size(360, 240);
            buttonSave.Location = new System.Drawing.Point(12, 258);
            buttonSave.Size = new System.Drawing.Size(360, 24);
            buttonSave.Text = "Save";
            buttonSave.Click += buttonSave_Click;
            ClientSize = new System.Drawing.Size(384, 294);
            Controls.Add(textBoxBanList);
            Controls.Add(buttonSave);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Banned IPs";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
