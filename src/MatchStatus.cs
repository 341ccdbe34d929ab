using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MOHAAC
{
    /// <summary>
    /// Shows the running match's id and the time since it started, beside the main window.
    /// </summary>
    public sealed class MatchStatus : Form
    {
        private IContainer components;
        private Label labelStatus;
        private Label labelTime;
        private Timer clockTimer;
        private readonly Form1 _main;
        private readonly int _startTick;

        public MatchStatus(string text, Form1 main, int startTick)
        {
            _main = main;
            _startTick = startTick;
            InitializeComponent();
            labelStatus.Text = text;
            ClockTimer_Tick(this, EventArgs.Empty);
        }

        private void ClockTimer_Tick(object sender, EventArgs e)
        {
            TimeSpan elapsed = TimeSpan.FromMilliseconds(Environment.TickCount - _startTick);
            labelTime.Text = _main.ReportBackMatchID() + "  " + elapsed.ToString(@"hh\:mm\:ss");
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
            labelStatus = new Label();
            labelTime = new Label();
            clockTimer = new Timer(components);
            SuspendLayout();
            labelStatus.Location = new System.Drawing.Point(8, 8);
            labelStatus.Size = new System.Drawing.Size(200, 20);
            labelTime.Location = new System.Drawing.Point(8, 32);
            labelTime.Size = new System.Drawing.Size(200, 20);
            clockTimer.Enabled = true;
            clockTimer.Interval = 1000;
            clockTimer.Tick += ClockTimer_Tick;
            ClientSize = new System.Drawing.Size(216, 60);
            Controls.Add(labelStatus);
            Controls.Add(labelTime);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = ResourceStrings.DecodeString(56463);
            ResumeLayout(false);
        }
    }
}
