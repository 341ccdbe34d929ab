using System.ComponentModel;
using System.Windows.Forms;

namespace MOHAAC
{
    /// <summary>
    /// Shows a report text.
    /// </summary>
    public sealed class Report : Form
    {
        private IContainer components;
        private RichTextBox reportTextBox;

        public Report(string text)
        {
            InitializeComponent();
            reportTextBox.Text = text;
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
            reportTextBox = new RichTextBox();
            SuspendLayout();
            reportTextBox.Dock = DockStyle.Fill;
            reportTextBox.ReadOnly = true;
            ClientSize = new System.Drawing.Size(500, 400);
            Controls.Add(reportTextBox);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Report";
            ResumeLayout(false);
        }
    }
}
