using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using Support;

namespace MOHAAC
{
    /// <summary>
    /// Shows a match's details from the match service.
    /// </summary>
    public sealed class ViewMatch : Form
    {
        private IContainer components;
        private RichTextBox detailsTextBox;

        public ViewMatch(string matchId)
        {
            InitializeComponent();
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    detailsTextBox.Text = webClient.DownloadString(string.Format(Constants.MatchDetailsURL, Uri.EscapeDataString(matchId)));
                }
            }
            catch (Exception ex)
            {
                detailsTextBox.Text = "The web service could not be reached: " + ex.Message;
            }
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
            detailsTextBox = new RichTextBox();
            SuspendLayout();
            detailsTextBox.Dock = DockStyle.Fill;
            detailsTextBox.ReadOnly = true;
            ClientSize = new System.Drawing.Size(400, 300);
            Controls.Add(detailsTextBox);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Match details";
            ResumeLayout(false);
        }
    }
}
