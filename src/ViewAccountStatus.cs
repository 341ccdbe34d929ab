using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;

namespace MOHAAC
{
    /// <summary>
    /// Shows the account status that the web service answers at the address data.
    /// </summary>
    public sealed class ViewAccountStatus : Form
    {
        private IContainer components;
        private RichTextBox detailsTextBox;

        public ViewAccountStatus(string data)
        {
            InitializeComponent();
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    detailsTextBox.Text = webClient.DownloadString(data);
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
            Text = "Account status";
            ResumeLayout(false);
        }
    }
}
