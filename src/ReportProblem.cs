/*
 * Collects a fault report in a two-tab dialog and sends it over HTTP. The first tab gathers the
 * affected areas as check boxes, a description and a reply email address, and text-change handlers
 * colour both text fields and keep HasEnteredValidEmail current. Pressing Submit or switching to
 * the second tab runs the same two checks, then CreateReport builds the text that fills the
 * read-only preview and FinalReport. Send Report puts FinalReport, escaped, into a request URL and
 * judges the reply by a success marker.
 */
namespace MOHAAC {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using Support;

    /// <summary>
    /// Placeholder texts also mark a field as empty: click handlers clear them, leave handlers put
    /// them back, and both checks refuse them by their exact text.
    /// </summary>
    public sealed class ReportProblem : Form {
        private IContainer components = null;
        /// <summary>
        /// Set only by EmailAdressBox_TextChanged, so it always follows the box's latest text;
        /// CreateReport and the tab handler read it.
        /// </summary>
        public bool HasEnteredValidEmail = false;
        /// <summary>
        /// Stays empty until a report passes both checks; SendReport sends whatever it holds.
        /// </summary>
        public string FinalReport = string.Empty;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private GroupBox groupBox1;
        private CheckBox OtherCheckBox;
        private CheckBox RoverRCCheckBox;
        private CheckBox OnlineTabCheckBox;
        private CheckBox FavouriteTabCheckBox;
        private RichTextBox richTextBox1;
        private Button button1;
        private GroupBox groupBox2;
        private RichTextBox richTextBox2;
        private Label label1;
        private TextBox EmailAdressBox;
        private Button button2;

        public ReportProblem() {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (this.components != null) {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.groupBox1 = new GroupBox();
            this.EmailAdressBox = new TextBox();
            this.button1 = new Button();
            this.OtherCheckBox = new CheckBox();
            this.RoverRCCheckBox = new CheckBox();
            this.OnlineTabCheckBox = new CheckBox();
            this.FavouriteTabCheckBox = new CheckBox();
            this.richTextBox1 = new RichTextBox();
            this.tabPage2 = new TabPage();
            this.groupBox2 = new GroupBox();
            this.button2 = new Button();
            this.label1 = new Label();
            this.richTextBox2 = new RichTextBox();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            //
            // tabControl1
            //
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.RightToLeft = RightToLeft.No;
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(341, 355);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);
            this.tabControl1.Selected += new TabControlEventHandler(this.tabControl1_Selected);
            //
            // tabPage1
            //
            this.tabPage1.BorderStyle = BorderStyle.Fixed3D;
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Location = new Point(4, 24);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(333, 327);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Report Fault";
            this.tabPage1.UseVisualStyleBackColor = true;
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.EmailAdressBox);
            this.groupBox1.Controls.Add(this.button1);
            this.groupBox1.Controls.Add(this.OtherCheckBox);
            this.groupBox1.Controls.Add(this.RoverRCCheckBox);
            this.groupBox1.Controls.Add(this.OnlineTabCheckBox);
            this.groupBox1.Controls.Add(this.FavouriteTabCheckBox);
            this.groupBox1.Controls.Add(this.richTextBox1);
            this.groupBox1.Location = new Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(317, 316);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Report A Fault";
            //
            // EmailAdressBox
            //
            this.EmailAdressBox.Location = new Point(98, 140);
            this.EmailAdressBox.Name = "EmailAdressBox";
            this.EmailAdressBox.Size = new Size(122, 21);
            this.EmailAdressBox.TabIndex = 6;
            this.EmailAdressBox.Text = "< Enter email here";
            this.EmailAdressBox.Click += new EventHandler(this.EmailAdressBox_Click);
            this.EmailAdressBox.TextChanged += new EventHandler(this.EmailAdressBox_TextChanged);
            this.EmailAdressBox.KeyPress += new KeyPressEventHandler(this.EmailAdressBox_KeyPress);
            this.EmailAdressBox.Leave += new EventHandler(this.EmailAdressBox_Leave);
            //
            // button1
            //
            this.button1.Location = new Point(108, 282);
            this.button1.Name = "button1";
            this.button1.Size = new Size(100, 23);
            this.button1.TabIndex = 5;
            this.button1.Text = "Submit";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.CreateReport);
            //
            // OtherCheckBox
            //
            this.OtherCheckBox.AutoSize = true;
            this.OtherCheckBox.Location = new Point(23, 103);
            this.OtherCheckBox.Name = "OtherCheckBox";
            this.OtherCheckBox.Size = new Size(221, 17);
            this.OtherCheckBox.TabIndex = 4;
            this.OtherCheckBox.Text = "My problem is not present on the above list";
            this.OtherCheckBox.UseVisualStyleBackColor = true;
            //
            // RoverRCCheckBox
            //
            this.RoverRCCheckBox.AutoSize = true;
            this.RoverRCCheckBox.Location = new Point(86, 78);
            this.RoverRCCheckBox.Name = "RoverRCCheckBox";
            this.RoverRCCheckBox.Size = new Size(118, 17);
            this.RoverRCCheckBox.TabIndex = 3;
            this.RoverRCCheckBox.Text = "RCon/RoverRC Tab";
            this.RoverRCCheckBox.UseVisualStyleBackColor = true;
            //
            // OnlineTabCheckBox
            //
            this.OnlineTabCheckBox.AutoSize = true;
            this.OnlineTabCheckBox.Location = new Point(86, 53);
            this.OnlineTabCheckBox.Name = "OnlineTabCheckBox";
            this.OnlineTabCheckBox.Size = new Size(127, 17);
            this.OnlineTabCheckBox.TabIndex = 2;
            this.OnlineTabCheckBox.Text = "Online Servers Tab";
            this.OnlineTabCheckBox.UseVisualStyleBackColor = true;
            //
            // FavouriteTabCheckBox
            //
            this.FavouriteTabCheckBox.AutoSize = true;
            this.FavouriteTabCheckBox.Location = new Point(86, 28);
            this.FavouriteTabCheckBox.Name = "FavouriteTabCheckBox";
            this.FavouriteTabCheckBox.Size = new Size(127, 17);
            this.FavouriteTabCheckBox.TabIndex = 1;
            this.FavouriteTabCheckBox.Text = "Favourite Servers Tab";
            this.FavouriteTabCheckBox.UseVisualStyleBackColor = true;
            //
            // richTextBox1
            //
            this.richTextBox1.Location = new Point(13, 176);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new Size(291, 96);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "Write a description of the fault here (e.g. Steps to reproduce)";
            this.richTextBox1.Click += new EventHandler(this.richTextBox1_Click);
            this.richTextBox1.TextChanged += new EventHandler(this.richTextBox1_TextChanged);
            this.richTextBox1.Leave += new EventHandler(this.richTextBox1_Leave);
            //
            // tabPage2
            //
            this.tabPage2.BorderStyle = BorderStyle.Fixed3D;
            this.tabPage2.Controls.Add(this.groupBox2);
            this.tabPage2.Location = new Point(4, 24);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new Size(333, 327);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Submit Report";
            this.tabPage2.UseVisualStyleBackColor = true;
            //
            // groupBox2
            //
            this.groupBox2.Controls.Add(this.button2);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.richTextBox2);
            this.groupBox2.Location = new Point(6, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(317, 316);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Report Preview/Generator";
            //
            // button2
            //
            this.button2.Location = new Point(107, 244);
            this.button2.Name = "button2";
            this.button2.Size = new Size(100, 23);
            this.button2.TabIndex = 6;
            this.button2.Text = "Send Report";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.SendReport);
            //
            // label1
            //
            this.label1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(186)));
            this.label1.Location = new Point(6, 33);
            this.label1.Name = "label1";
            this.label1.Size = new Size(305, 46);
            this.label1.TabIndex = 1;
            this.label1.Text = "Below is a preview of the report. If you wish to e-mail it manually remove this te" +
    "xt, and copy(CTRL+C) it. Making this NOT equal null.";
            //
            // richTextBox2
            //
            this.richTextBox2.Location = new Point(35, 92);
            this.richTextBox2.Name = "richTextBox2";
            this.richTextBox2.ReadOnly = true;
            this.richTextBox2.Size = new Size(247, 137);
            this.richTextBox2.TabIndex = 0;
            this.richTextBox2.Text = "";
            //
            // ReportProblem
            //
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(341, 356);
            this.Controls.Add(this.tabControl1);
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.MaximizeBox = false;
            this.Name = "ReportProblem";
            this.RightToLeft = RightToLeft.No;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Report a fault";
            this.TopMost = true;
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The email is checked first, so when both fields are wrong only the email message shows.
        /// Example: with Favourite and Other checked and the description "List freezes on refresh"
        /// (23 characters), the report reads "Favourite Tab, Other Non-Listed Error, List freezes
        /// on refresh", then a blank line, then the reply line with a tab before the address.
        /// </summary>
        private void CreateReport(object sender, EventArgs e) {
            if (!this.HasEnteredValidEmail) {
                MessageBox.Show("Check you have entered a correct email address first.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            if (this.richTextBox1.Text.Length < 20 || this.richTextBox1.Text.Equals("Write a description of the fault here (e.g. Steps to reproduce)")) {
                MessageBox.Show("Your description is too short. Please describe the fault in detail", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            var report = new StringBuilder();
            if (this.FavouriteTabCheckBox.Checked) {
                report.Append("Favourite Tab, ");
            }

            if (this.OnlineTabCheckBox.Checked) {
                report.Append("Online Servers Tab, ");
            }

            if (this.RoverRCCheckBox.Checked) {
                report.Append("RCon/RoverRC Tab, ");
            }

            // Every area name ends in ", ", so the description follows the last name after it.
            if (this.OtherCheckBox.Checked) {
                report.Append("Other Non-Listed Error, ");
            }

            // Adding NewLine before AppendLine ends the description with two line breaks, which
            // leaves the blank line above the reply line.
            report.AppendLine(this.richTextBox1.Text + Environment.NewLine);
            report.AppendLine("Please email replies to\t" + this.EmailAdressBox.Text + " only.");
            // When Submit calls this, the tab switch raises SelectedIndexChanged, and that handler
            // runs this method again, nested. The inner call fills the preview and FinalReport
            // first, then the outer call writes the same text.
            this.tabControl1.SelectedTab = this.tabPage2;
            this.richTextBox2.Text = report.ToString();
            // FinalReport is only set here; opening the preview tab makes it again, so Send
            // Report posts the report as the form stands.
            this.FinalReport = report.ToString();
        }

        /// <summary>
        /// Only the exact placeholder is cleared, so a typed description survives later clicks.
        /// </summary>
        private void richTextBox1_Click(object sender, EventArgs e) {
            if (this.richTextBox1.Text.Equals("Write a description of the fault here (e.g. Steps to reproduce)")) {
                this.richTextBox1.Text = "";
            }
        }

        /// <summary>
        /// Clears only the exact placeholder, so an address the user has typed is kept.
        /// </summary>
        private void EmailAdressBox_Click(object sender, EventArgs e) {
            if (this.EmailAdressBox.Text.Equals("< Enter email here")) {
                this.EmailAdressBox.Text = "";
            }
        }

        private void EmailAdressBox_KeyPress(object sender, KeyPressEventArgs e) {
        }

        private void EmailAdressBox_TextChanged(object sender, EventArgs e) {
            // Every change of the text is checked, the placeholder put back on leaving included.
            if (!this.IsValidEmail(this.EmailAdressBox.Text) || this.EmailAdressBox.Text.Length < 3) {
                this.HasEnteredValidEmail = false;
                this.EmailAdressBox.BackColor = Color.LightSalmon;
            }
            else {
                this.HasEnteredValidEmail = true;
                this.EmailAdressBox.BackColor = Color.LightGreen;
            }
        }

        private bool IsValidEmail(string address) {
            // Letter case is ignored. \A and \z anchor the whole string, so surrounding spaces
            // fail.
            return Regex.IsMatch(address, "\\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\\z", RegexOptions.IgnoreCase);
        }

        private void richTextBox1_TextChanged(object sender, EventArgs e) {
            // The colour follows the rule that submitting checks: at least 20 characters.
            if (this.richTextBox1.Text.Length >= 20 && !this.richTextBox1.Text.Equals("Write a description of the fault here (e.g. Steps to reproduce)")) {
                this.richTextBox1.BackColor = Color.LightGreen;
            }
            else {
                this.richTextBox1.BackColor = Color.LightSalmon;
            }
        }

        private void EmailAdressBox_Leave(object sender, EventArgs e) {
            // Restoring the placeholder changes the text, so HasEnteredValidEmail is checked again.
            if (string.IsNullOrEmpty(this.EmailAdressBox.Text)) {
                this.EmailAdressBox.Text = "< Enter email here";
            }
        }

        private void richTextBox1_Leave(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(this.richTextBox1.Text)) {
                // The placeholder is longer than 20 characters; the checks refuse it by its text.
                this.richTextBox1.Text = "Write a description of the fault here (e.g. Steps to reproduce)";
            }
        }

        private void tabControl1_Selected(object sender, TabControlEventArgs e) {
        }

        /// <summary>
        /// Setting SelectedIndex back to 0 raises this event again with index 0, which does
        /// nothing. If both checks fail, both messages show before the first tab returns.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e) {
            if (this.tabControl1.SelectedIndex == 1) {
                if (!this.HasEnteredValidEmail) {
                    MessageBox.Show("Check you have entered a correct email address first.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.tabControl1.SelectedIndex = 0;
                }

                if (this.richTextBox1.Text.Length < 20 || this.richTextBox1.Text.Equals("Write a description of the fault here (e.g. Steps to reproduce)")) {
                    MessageBox.Show("Your description is too short. Please describe the fault in detail", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.tabControl1.SelectedIndex = 0;
                }

                // The preview, and so what Send Report sends, is made again from the form as it
                // stands now.
                if (this.tabControl1.SelectedIndex == 1) {
                    this.CreateReport(sender, e);
                }
            }
        }

        /// <summary>
        /// The address is a decoded resource string with the escaped report appended, so the whole
        /// report travels inside the URL and a long report makes a long URL.
        /// </summary>
        private void SendReport(object sender, EventArgs e) {
            try {
                string response;
                using (var request = new WebClient()) {
                    response = request.DownloadString(ResourceStrings.DecodeString(28169) + Uri.EscapeDataString(this.FinalReport));
                }

                // Only the reply text decides success. Any other reply shows the same error box as
                // an exception thrown anywhere in the try block.
                if (response.Contains("SuccessCode")) {
                    MessageBox.Show("Thank you, your report has been successfully submitted. The issue should be fixed", "Report submitted", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else {
                    MessageBox.Show("The report has not been sent due to an error. Please ensure your report is short and your email is correct. Try again later.", ResourceStrings.DecodeString(9720), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception) {
                MessageBox.Show("The report has not been sent due to an error. Please ensure your report is short and your email is correct. Try again later.", ResourceStrings.DecodeString(9720), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
