using System.ComponentModel;
using System.Windows.Forms;

namespace MOHAAC
{
    /// <summary>
    /// Tells that uploads are running.
    /// </summary>
    public sealed class UploadStatus : Form
    {
        private IContainer components;
        private Label labelUploading;

        public UploadStatus()
        {
            InitializeComponent();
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
            labelUploading = new Label();
            SuspendLayout();
            labelUploading.Dock = DockStyle.Fill;
            labelUploading.Text = "Uploading demos and screenshots, please wait...";
            labelUploading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            ClientSize = new System.Drawing.Size(300, 60);
            Controls.Add(labelUploading);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Uploading";
            ResumeLayout(false);
        }
    }
}
