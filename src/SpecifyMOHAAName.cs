namespace MOHAAC {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Form used to specify the name used by the user in MOHAA's multiplayer.
    ///
    /// If the user does not enter a name before an allotted time the name will produced
    /// will default to Windows login name.
    /// </summary>
    public sealed class SpecifyMOHAAName: Form {
        /// <summary>
        /// The MOHAA name that will be specified by the user.
        /// </summary>
        public string MOHAAName = string.Empty;

        /// <summary>
        /// Container for components.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private TextBox InputtedValue;

        private Button Accept;

        private System.Windows.Forms.Timer AutoUsernameImplementer;

        private Label CountdownText;

        private GroupBox InputName;

        private TextBox MOHAANameCountdown;

        private TextBox Information;

        /// <summary>
        /// Starts counting down for the Autouser name implementation
        /// so it goes from 30 -> 0.
        /// </summary>
        private int AutoUsernameImplementerNumberCountDown = 30;

        /// <summary>
        /// Constructor for the SpecifyMOHAAName class.
        /// </summary>
        public SpecifyMOHAAName() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the MOHAA name.
        /// </summary>
        /// <value>MOHAA name.</value>
        public string InputValue {
            get {
                return "\"" + this.InputtedValue.Text.Replace("\"", string.Empty) + "\"";
            }
        }

        /// <summary>
        /// Name that will be used accross MiteTo.
        ///
        /// This method checks if the user is intentially trying to cause potential problems for MiteTo.
        /// </summary>
        /// <returns>The MOHAA name.</returns>
        public string GetMOHAAName() {
            if(this.InputtedValue.Text.ToLower().Contains("\"")) {
                    MessageBox.Show("WTF? I told you not to use these symbols!", "Wtf?",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);

                    return string.Empty;
            } else {
                return this.InputtedValue.Text;
            }
        }

        /// <summary>
        /// Close the dialog for SpecifyMOHAAName when required.
        /// </summary>
        /// <param name="sender">Sender is objectified.</param>
        /// <param name="e">All event arguments (unused).</param>
        private void InputtedValueOnClick(object sender, EventArgs e) {
            this.MOHAAName = this.InputtedValue.Text;
            this.Close();
        }

        /// <summary>
        /// Method that decreases the time allotted to specify the MOHAA name otherwise 
        /// the name produced will default to Windows login name.
        /// </summary>
        /// <param name="sender">Sender is objectified.</param>
        /// <param name="e">All event arguments (unused).</param>
        private void AutoUsernameImplementerOnClick(object sender, EventArgs e) {
            this.MOHAANameCountdown.Text = "Username default in: " + (--this.AutoUsernameImplementerNumberCountDown) + " seconds";

            if(this.AutoUsernameImplementerNumberCountDown == 0) {
                    // A name the user typed is kept; only an empty box gets the login name.
                    if(string.IsNullOrEmpty(this.InputtedValue.Text)) {
                        this.InputtedValue.Text = Environment.UserName;
                    }
                    this.Close();
                }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if(disposing) {
                if(this.components != null) {
                        this.components.Dispose();
                    }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the components.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.InputtedValue = new TextBox();
            this.Accept = new Button();
            this.AutoUsernameImplementer = new System.Windows.Forms.Timer(this.components);
            this.CountdownText = new Label();
            this.InputName = new GroupBox();
            this.Information = new TextBox();
            this.MOHAANameCountdown = new TextBox();
            this.InputName.SuspendLayout();
            this.SuspendLayout();

            // InputtedValue
            this.InputtedValue.Location = new Point(180, 70);
            this.InputtedValue.Margin = new Padding(2, 3, 2, 3);
            this.InputtedValue.Name = "InputtedValue";
            this.InputtedValue.Size = new Size(154, 22);
            this.InputtedValue.TabIndex = 1;

            // Accept
            this.Accept.Font = new Font("Tahoma", 7.8F, FontStyle.Regular, GraphicsUnit.Point, (byte) (0));
            this.Accept.Location = new Point(218, 98);
            this.Accept.Margin = new Padding(2, 3, 2, 3);
            this.Accept.Name = "Accept";
            this.Accept.Size = new Size(90, 23);
            this.Accept.TabIndex = 2;
            this.Accept.Text = "Accept";
            this.Accept.UseVisualStyleBackColor = true;
            this.Accept.Click += new System.EventHandler(this.InputtedValueOnClick);

            // AutoUsernameImplementer
            this.AutoUsernameImplementer.Enabled = true;
            this.AutoUsernameImplementer.Interval = 1000;
            this.AutoUsernameImplementer.Tick += new System.EventHandler(this.AutoUsernameImplementerOnClick);

            // CountdownText
            this.CountdownText.AutoSize = true;
            this.CountdownText.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) (0));
            this.CountdownText.Location = new Point(21, 85);
            this.CountdownText.Margin = new Padding(2, 0, 2, 0);
            this.CountdownText.Name = "CountdownText";
            this.CountdownText.Size = new Size(0, 17);
            this.CountdownText.TabIndex = 3;

            // InputName
            this.InputName.Controls.Add(this.MOHAANameCountdown);
            this.InputName.Controls.Add(this.Information);
            this.InputName.Controls.Add(this.InputtedValue);
            this.InputName.Controls.Add(this.Accept);
            this.InputName.Font = new Font("Tahoma", 7.8F, FontStyle.Regular, GraphicsUnit.Point, (byte) (0));
            this.InputName.Location = new Point(0, 0);
            this.InputName.Name = "InputName";
            this.InputName.Size = new Size(523, 171);
            this.InputName.TabIndex = 4;
            this.InputName.TabStop = false;
            this.InputName.Text = "Please input MOHAA name or default will be chosen in: ";

            // Information
            this.Information.Location = new Point(24, 128);
            this.Information.Name = "Information";
            this.Information.ReadOnly = true;
            this.Information.Size = new Size(485, 22);
            this.Information.TabIndex = 0;

            // MOHAANameCountdown
            this.MOHAANameCountdown.Font = new Font("Tahoma", 7.8F, FontStyle.Regular, GraphicsUnit.Point, (byte) (0));
            this.MOHAANameCountdown.Location = new Point(24, 31);
            this.MOHAANameCountdown.Margin = new Padding(2, 3, 2, 3);
            this.MOHAANameCountdown.Name = "MOHAANameCountdown";
            this.MOHAANameCountdown.ReadOnly = true;
            this.MOHAANameCountdown.Size = new Size(485, 22);
            this.MOHAANameCountdown.TabIndex = 3;
            this.MOHAANameCountdown.Text = "Username default in: 30 seconds";

            // SpecifyMOHAAName
            this.AutoScaleDimensions = new SizeF(8F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(526, 179);
            this.Controls.Add(this.InputName);
            this.Controls.Add(this.CountdownText);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) (0));
            this.Margin = new Padding(2, 3, 2, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SpecifyMOHAAName";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "MOHAA Username";
            this.TopMost = true;
            this.InputName.ResumeLayout(false);
            this.InputName.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
