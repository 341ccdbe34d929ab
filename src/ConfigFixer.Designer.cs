using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MOHAAC
{
    public sealed partial class ConfigFixer : Form
    {
        public int TotalItemsRemoved;
        /// <summary>
        /// Path to config
        /// </summary>
        public string ConfigPath = string.Empty;
        /// <summary>
        /// Name of the config
        /// </summary>
        public string ConfigName = string.Empty;
        /// <summary>
        /// If we have a new config we need to fix
        /// </summary>
        public string NewConfigPath = string.Empty;

        /// <summary>
        /// Config lines that match the allowed binds and must be kept
        /// </summary>
        private readonly List<string> _disallowedBinds = new List<string>();

        /// <summary>
        /// Terms whose lines get removed from the config
        /// </summary>
        private readonly List<string> _allowedValues = new List<string>();

        /// <summary>
        /// Set when reading or writing a config failed during Fix Config
        /// </summary>
        private bool _fixFailed;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configPath"></param>
        /// <param name="newConfigPath"></param>
        /// <param name="configName"></param>
        public ConfigFixer(string configPath, string newConfigPath, string configName)
        {
            ConfigPath = configPath;
            ConfigName = configName;
            NewConfigPath = newConfigPath;
            InitializeComponent();
        }

        /// <summary>
        /// Designer
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private GroupBox gbConfigToFix;
        private Label lblConfigFileName;
        private Label lblConfigLocation;
        private TextBox txtConfigLocation;
        private ListBox lstConfigDisallowedList;
        private GroupBox gbCustomConfigSettings;
        private Button btnAddBind;
        private ListBox lstAllowedBinds;
        private Button btnResetAllowed;
        private Label lblLocationCaution;
        private Label lblAllowedSettings;
        private TextBox txtNewConfigLocation;
        private Label lblNewConfigLocation;
        private Button btnFixConfig;
        private RichTextBox txtOutput;
        private Button btnResetBinds;
        private Button btnClearAllowedBinds;
        private Button btnChooseNewConfig;

        private void InitializeComponent()
        {
            gbConfigToFix = new GroupBox();
            this.btnChooseNewConfig = new System.Windows.Forms.Button();
            this.txtNewConfigLocation = new System.Windows.Forms.TextBox();
            this.lblNewConfigLocation = new System.Windows.Forms.Label();
            this.txtConfigLocation = new System.Windows.Forms.TextBox();
            this.lblConfigLocation = new System.Windows.Forms.Label();
            this.lblConfigFileName = new System.Windows.Forms.Label();
            this.lstConfigDisallowedList = new System.Windows.Forms.ListBox();
            this.gbCustomConfigSettings = new System.Windows.Forms.GroupBox();
            this.btnClearAllowedBinds = new System.Windows.Forms.Button();
            this.btnResetBinds = new System.Windows.Forms.Button();
            this.lstAllowedBinds = new System.Windows.Forms.ListBox();
            this.btnAddBind = new System.Windows.Forms.Button();
            this.lblLocationCaution = new System.Windows.Forms.Label();
            this.lblAllowedSettings = new System.Windows.Forms.Label();
            this.btnResetAllowed = new System.Windows.Forms.Button();
            this.btnFixConfig = new System.Windows.Forms.Button();
            this.txtOutput = new System.Windows.Forms.RichTextBox();
            gbConfigToFix.SuspendLayout();
            gbCustomConfigSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbConfigToFix
            // 
            gbConfigToFix.Controls.Add(this.btnChooseNewConfig);
            gbConfigToFix.Controls.Add(this.txtNewConfigLocation);
            gbConfigToFix.Controls.Add(this.lblNewConfigLocation);
            gbConfigToFix.Controls.Add(this.txtConfigLocation);
            gbConfigToFix.Controls.Add(this.lblConfigLocation);
            gbConfigToFix.Controls.Add(this.lblConfigFileName);
            gbConfigToFix.Location = new System.Drawing.Point(16, 15);
            gbConfigToFix.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            gbConfigToFix.Name = "gbConfigToFix";
            gbConfigToFix.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            gbConfigToFix.Size = new System.Drawing.Size(440, 130);
            gbConfigToFix.TabIndex = 0;
            gbConfigToFix.TabStop = false;
            gbConfigToFix.Text = "Config to fix";
            // 
            // btnChooseNewConfig
            // 
            this.btnChooseNewConfig.Location = new System.Drawing.Point(144, 102);
            this.btnChooseNewConfig.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnChooseNewConfig.Name = "btnChooseNewConfig";
            this.btnChooseNewConfig.Size = new System.Drawing.Size(173, 25);
            this.btnChooseNewConfig.TabIndex = 11;
            this.btnChooseNewConfig.Text = "Choose a new cfg to fix";
            this.btnChooseNewConfig.UseVisualStyleBackColor = true;
            this.btnChooseNewConfig.Click += new System.EventHandler(this.btnChooseNewConfig_Click);
            // 
            // txtNewConfigLocation
            // 
            this.txtNewConfigLocation.Location = new System.Drawing.Point(131, 57);
            this.txtNewConfigLocation.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtNewConfigLocation.Name = "txtNewConfigLocation";
            this.txtNewConfigLocation.ReadOnly = true;
            this.txtNewConfigLocation.Size = new System.Drawing.Size(292, 22);
            this.txtNewConfigLocation.TabIndex = 4;
            // 
            // lblNewConfigLocation
            // 
            this.lblNewConfigLocation.AutoSize = true;
            this.lblNewConfigLocation.Location = new System.Drawing.Point(16, 58);
            this.lblNewConfigLocation.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblNewConfigLocation.Name = "lblNewConfigLocation";
            this.lblNewConfigLocation.Size = new System.Drawing.Size(111, 17);
            this.lblNewConfigLocation.TabIndex = 3;
            this.lblNewConfigLocation.Text = "New Config path:";
            // 
            // txtConfigLocation
            // 
            this.txtConfigLocation.Location = new System.Drawing.Point(60, 30);
            this.txtConfigLocation.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtConfigLocation.Name = "txtConfigLocation";
            this.txtConfigLocation.ReadOnly = true;
            this.txtConfigLocation.Size = new System.Drawing.Size(363, 22);
            this.txtConfigLocation.TabIndex = 2;
            // 
            // lblConfigLocation
            // 
            this.lblConfigLocation.AutoSize = true;
            this.lblConfigLocation.Location = new System.Drawing.Point(15, 85);
            this.lblConfigLocation.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblConfigLocation.Name = "lblConfigLocation";
            this.lblConfigLocation.Size = new System.Drawing.Size(107, 17);
            this.lblConfigLocation.TabIndex = 1;
            this.lblConfigLocation.Text = "Fixing Config at:";
            // 
            // lblConfigFileName
            // 
            this.lblConfigFileName.AutoSize = true;
            this.lblConfigFileName.Location = new System.Drawing.Point(15, 33);
            this.lblConfigFileName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblConfigFileName.Name = "lblConfigFileName";
            this.lblConfigFileName.Size = new System.Drawing.Size(41, 17);
            this.lblConfigFileName.TabIndex = 0;
            this.lblConfigFileName.Text = "Config:";
            // 
            // lstConfigDisallowedList
            // 
            this.lstConfigDisallowedList.FormattingEnabled = true;
            this.lstConfigDisallowedList.ItemHeight = 16;
            this.lstConfigDisallowedList.Items.AddRange(new object[] {
            "bind",
            "seta",
            "unbind",
            "alias",
            "rate"});
            this.lstConfigDisallowedList.Location = new System.Drawing.Point(33, 70);
            this.lstConfigDisallowedList.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.lstConfigDisallowedList.Name = "lstConfigDisallowedList";
            this.lstConfigDisallowedList.Size = new System.Drawing.Size(159, 196);
            this.lstConfigDisallowedList.TabIndex = 3;
            // 
            // gbCustomConfigSettings
            // 
            gbCustomConfigSettings.Controls.Add(this.btnClearAllowedBinds);
            gbCustomConfigSettings.Controls.Add(this.btnResetBinds);
            gbCustomConfigSettings.Controls.Add(this.lstAllowedBinds);
            gbCustomConfigSettings.Controls.Add(this.btnAddBind);
            gbCustomConfigSettings.Controls.Add(this.lblLocationCaution);
            gbCustomConfigSettings.Controls.Add(this.lblAllowedSettings);
            gbCustomConfigSettings.Controls.Add(this.btnResetAllowed);
            gbCustomConfigSettings.Controls.Add(this.lstConfigDisallowedList);
            gbCustomConfigSettings.Location = new System.Drawing.Point(16, 162);
            gbCustomConfigSettings.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            gbCustomConfigSettings.Name = "gbCustomConfigSettings";
            gbCustomConfigSettings.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            gbCustomConfigSettings.Size = new System.Drawing.Size(440, 298);
            gbCustomConfigSettings.TabIndex = 3;
            gbCustomConfigSettings.TabStop = false;
            this.gbCustomConfigSettings.Text = "Custom config settings";
            // 
            // btnClearAllowedBinds
            // 
            this.btnClearAllowedBinds.Location = new System.Drawing.Point(301, 268);
            this.btnClearAllowedBinds.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnClearAllowedBinds.Name = "btnClearAllowedBinds";
            this.btnClearAllowedBinds.Size = new System.Drawing.Size(56, 25);
            this.btnClearAllowedBinds.TabIndex = 10;
            this.btnClearAllowedBinds.Text = "Clear";
            this.btnClearAllowedBinds.UseVisualStyleBackColor = true;
            this.btnClearAllowedBinds.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnResetBinds
            // 
            this.btnResetBinds.Location = new System.Drawing.Point(88, 268);
            this.btnResetBinds.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnResetBinds.Name = "btnResetBinds";
            this.btnResetBinds.Size = new System.Drawing.Size(56, 25);
            this.btnResetBinds.TabIndex = 9;
            this.btnResetBinds.Text = "Clear";
            this.btnResetBinds.UseVisualStyleBackColor = true;
            this.btnResetBinds.Click += new System.EventHandler(this.btnResetAllowed_Click);
            // 
            // lstAllowedBinds
            // 
            this.lstAllowedBinds.FormattingEnabled = true;
            this.lstAllowedBinds.ItemHeight = 16;
            this.lstAllowedBinds.Location = new System.Drawing.Point(249, 70);
            this.lstAllowedBinds.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.lstAllowedBinds.Name = "lstAllowedBinds";
            this.lstAllowedBinds.Size = new System.Drawing.Size(159, 196);
            this.lstAllowedBinds.TabIndex = 8;
            // 
            // btnAddBind
            // 
            this.btnAddBind.Location = new System.Drawing.Point(301, 44);
            this.btnAddBind.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnAddBind.Name = "btnAddBind";
            this.btnAddBind.Size = new System.Drawing.Size(56, 25);
            this.btnAddBind.TabIndex = 7;
            this.btnAddBind.Text = "Add";
            this.btnAddBind.UseVisualStyleBackColor = true;
            this.btnAddBind.Click += new System.EventHandler(this.btnAddDisallowed_Click);
            // 
            // lblLocationCaution
            // 
            this.lblLocationCaution.AutoSize = true;
            this.lblLocationCaution.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLocationCaution.Location = new System.Drawing.Point(247, 26);
            this.lblLocationCaution.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLocationCaution.Name = "lblLocationCaution";
            this.lblLocationCaution.Size = new System.Drawing.Size(169, 16);
            this.lblLocationCaution.TabIndex = 6;
            this.lblLocationCaution.Text = "The following will be removed:";
            // 
            // lblAllowedSettings
            // 
            this.lblAllowedSettings.AutoSize = true;
            this.lblAllowedSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAllowedSettings.Location = new System.Drawing.Point(33, 26);
            this.lblAllowedSettings.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAllowedSettings.Name = "lblAllowedSettings";
            this.lblAllowedSettings.Size = new System.Drawing.Size(178, 16);
            this.lblAllowedSettings.TabIndex = 5;
            this.lblAllowedSettings.Text = "The following will stay over:";
            // 
            // btnResetAllowed
            // 
            this.btnResetAllowed.Location = new System.Drawing.Point(88, 44);
            this.btnResetAllowed.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnResetAllowed.Name = "btnResetAllowed";
            this.btnResetAllowed.Size = new System.Drawing.Size(56, 25);
            this.btnResetAllowed.TabIndex = 4;
            this.btnResetAllowed.Text = "Add";
            this.btnResetAllowed.UseVisualStyleBackColor = true;
            this.btnResetAllowed.Click += new System.EventHandler(this.btnAddAllowed_Click);
            // 
            // btnFixConfig
            // 
            this.btnFixConfig.Enabled = false;
            this.btnFixConfig.Location = new System.Drawing.Point(168, 464);
            this.btnFixConfig.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnFixConfig.Name = "btnFixConfig";
            this.btnFixConfig.Size = new System.Drawing.Size(143, 44);
            this.btnFixConfig.TabIndex = 5;
            this.btnFixConfig.Text = "Fix Config!";
            this.btnFixConfig.UseVisualStyleBackColor = true;
            this.btnFixConfig.Click += new System.EventHandler(this.btnFixConfig_Click);
            // 
            // txtOutput
            // 
            this.txtOutput.Location = new System.Drawing.Point(17, 511);
            this.txtOutput.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.ReadOnly = true;
            this.txtOutput.Size = new System.Drawing.Size(423, 100);
            this.txtOutput.TabIndex = 6;
            this.txtOutput.Text = "";
            // 
            // ConfigFixer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(467, 617);
            this.Controls.Add(this.txtOutput);
            this.Controls.Add(this.btnFixConfig);
            this.Controls.Add(gbCustomConfigSettings);
            this.Controls.Add(gbConfigToFix);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.MaximizeBox = false;
            this.Name = "ConfigFixer";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Config Fix Tool";
            this.Load += new System.EventHandler(this.ConfigFixer_Load);
            gbConfigToFix.ResumeLayout(false);
            gbConfigToFix.PerformLayout();
            gbCustomConfigSettings.ResumeLayout(false);
            gbCustomConfigSettings.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Function to check if a particular config entry is ok or not
        /// </summary>
        /// <param name="configPath">Path to config to check</param>
        /// <param name="configEntry">String to check</param>
        private void DisallowedEntries(string configPath, string configEntry)
        {
            try
            {
                var contents = string.Empty;
                // First make sure the file exists
                if (File.Exists(configPath))
                {
                    // Read the contents
                    contents = File.ReadAllText(configPath);
                }
                else
                {
                    return;
                }

                var lines = contents.Split('\n');

                foreach (var line in lines)
                {
                    if (line.ToLower().Contains(configEntry) && line.Length < 75)
                    {
                        // Verify that we didn't add this item above, so it doesn't get removed
                        if (!_disallowedBinds.Contains(line.ToLower()))
                        {
                            // Leave vid_restart alone
                            if (!line.ToLower().Equals("vid_restart\r"))
                            {
                                // Leave the forced user setting alone
                                if (!line.ToLower().Equals("setsetu \"forcesetuser\""))
                                {
                                    // Remove the line from the config
                                    contents = contents.Replace(line, string.Empty);

                                    // Post changes to the output box
                                    txtOutput.Text += "Removing " + line + "\r\n";
                                    TotalItemsRemoved++;
                                }
                            }
                        }
                    }
                }

                // Write back whatever is left of the config
                if (!string.IsNullOrEmpty(contents))
                {
                    // first make sure this file can actually be written to
                    if (!MOHAACFunctions.IsFileLocked(new FileInfo(configPath)))
                    {
                        // write the file
                        using (var configFile = new StreamWriter(configPath))
                        {
                            configFile.Write(contents);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Couldn't write to the config at '" + configPath + "'. They are likely some binds that Im not cleaning up. This will hurt your chances of validating.", "RENVEVIK Validation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.AddLine("Error: " + ex.Message + "\r\nTrace:\r\n" + ex.StackTrace + "\r\nInner: " + (ex.InnerException != null ? ex.InnerException.Message : string.Empty) + "\r\nSource: " + ex.Source);
                txtOutput.Text += "Error: " + ex.Message + "\r\n";
                _fixFailed = true;
            }
        }

        // This gets rid of every line that isn't what we want
        private void FixConfig(string configPath)
        {
            try
            {
                if (File.Exists(configPath))
                {
                    var contents = File.ReadAllText(configPath);

                    var lines = contents.Split('\n');

                    // Add all of the settings to an array we'll use later.
                    for (var i = 0; i < lstConfigDisallowedList.Items.Count; i++)
                    {
                        _allowedValues.Add(lstConfigDisallowedList.Items[i].ToString());
                    }

                    var matches = new List<string>();

                    Action<string> findEntries = (ln) =>
                    {
                        // Add all of the lines we have here that contain our user-defined entries
                        for (var i = 0; i < lstAllowedBinds.Items.Count; i++)
                        {
                            if (ln.ToLower().Contains(lstAllowedBinds.Items[i].ToString().ToLower()))
                            {
                                Log.AddLine("Keeping " + ln.ToLower());
                                _disallowedBinds.Add(ln.ToLower());
                            }
                        }

                        _allowedValues.ForEach(delegate(String e)
                        {
                            // Make sure we're checking out that we haven't added it already
                            if (!_disallowedBinds.Contains(ln.ToLower()))
                            {
                                if (ln.ToLower().Contains(e.ToLower()))
                                {
                                    // This will preserve setu <noclip>, even though it has 'set' in it
                                    if (!ln.ToLower().Contains("forcesetuser"))
                                        matches.Add(e.ToLower());
                                }
                            }
                            else
                            {
                                Log.AddLine("Couldn't add " + ln.ToLower());
                            }
                        });
                    };

                    // Loop through each line in the config
                    foreach (var line in lines)
                    {
                        findEntries(line);
                    }

                    // Check each entry to see if it needs to be checked
                    foreach (var item in matches)
                    {
                        DisallowedEntries(configPath, item);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.AddLine("Error: " + ex.Message + "\r\nTrace:\r\n" + ex.StackTrace + "\r\nInner: " + (ex.InnerException != null ? ex.InnerException.Message : string.Empty) + "\r\nSource: " + ex.Source);
                txtOutput.Text += "Error: " + ex.Message + "\r\n";
                _fixFailed = true;
            }
        }

        #region Buttons
        // Event to handle adding a new item to the disallowed binds list
        private void btnAddAllowed_Click(object sender, EventArgs e)
        {
            using (var a = new AddItemDialog())
            {
                a.ShowDialog();

                if (!string.IsNullOrEmpty(a.GetItem))
                {
                    lstConfigDisallowedList.Items.Add(a.GetItem);
                }
            }
        }

        // Event to handle adding a new item to the allowed binds list
        private void btnAddDisallowed_Click(object sender, EventArgs e)
        {
            using (var a = new AddItemDialog())
            {
                a.ShowDialog();

                if (!string.IsNullOrEmpty(a.GetItem))
                {
                    lstAllowedBinds.Items.Add(a.GetItem);
                }
            }
        }

        /// <summary>
        /// Callback to populate the list box and textbox when the form is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigFixer_Load(object sender, EventArgs e)
        {
            // Populate the control
            txtConfigLocation.Text = ConfigPath;
            txtNewConfigLocation.Text = NewConfigPath;

            lblConfigLocation.Text = @"Fixing Config At: " + ConfigName;

            // If the new config file actually exists, we can try to fix it, but the old one doesnt matter
            if (!string.IsNullOrEmpty(NewConfigPath))
            {
                if (File.Exists(NewConfigPath))
                {
                    var f = new FileInfo(NewConfigPath);
                    txtOutput.Text += @"The config specified via xuilaunch exists...";

                    if (!f.IsReadOnly)
                    {
                        txtOutput.Text += "\r\nxuilaunch config exists and readable!\r\n\r\n";
                    }
                    else
                    {
                        txtOutput.Text += "\r\nxuilaunch detected, but marked as read-only. Fix file property of this cfg and retry.\r\n";
                        return;
                    }
                }
            }

            // As long as the main config exists, we can fix it
            if (File.Exists(ConfigPath))
            {
                var f = new FileInfo(ConfigPath);
                txtOutput.Text += @"The config in the main folder exists...";

                if (!f.IsReadOnly)
                {
                    txtOutput.Text += "\r\nMain Config exists and readable!\r\n\r\n";
                }
                else
                {
                    MessageBox.Show("RENVEVIK found your config in your main MOHAA directory, but its marked as read only. Please uncheck read only in the file properties, and rerun this utility.", "RENVEVIK Validation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Close();
                    return;
                }
            }
            else
            {
                txtOutput.Text += "\r\nConfig in MOHAA directory does not exist.\r\n";
                return;
            }

            btnFixConfig.Enabled = true;
        }

        private void btnFixConfig_Click(object sender, EventArgs e)
        {
            _disallowedBinds.Clear();
            _allowedValues.Clear();
            TotalItemsRemoved = 0;
            _fixFailed = false;

            if (File.Exists(ConfigPath))
            {
                FixConfig(ConfigPath);
            }

            if (File.Exists(NewConfigPath))
            {
                FixConfig(NewConfigPath);
            }

            if (TotalItemsRemoved == 0 && !_fixFailed)
            {
                txtOutput.Text += @"RENVEVIK Validation says your config is ready to go! Good job!";
            }
        }

        private void btnResetAllowed_Click(object sender, EventArgs e)
        {
            // Clear what we have first
            lstConfigDisallowedList.Items.Clear();

            // Populate With Default
            lstConfigDisallowedList.Items.Add("bind");
            lstConfigDisallowedList.Items.Add("seta");
            lstConfigDisallowedList.Items.Add("unbind");
            lstConfigDisallowedList.Items.Add("alias");
            lstConfigDisallowedList.Items.Add("rate");
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            lstAllowedBinds.Items.Clear();
        }

        private void btnChooseNewConfig_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ConfigName))
            {
                if (File.Exists(ConfigPath))
                {
                    var f = new FileInfo(ConfigPath);
                    if (!f.IsReadOnly)
                    {
                        var contents = File.ReadAllText(ConfigPath);
                        var lines = contents.Split('\n');

                        foreach (var line in lines)
                        {
                            if (line.Contains(ConfigName))
                            {
                                var closingQuotation = line.IndexOf("\"", System.StringComparison.Ordinal);
                                if (closingQuotation == -1)
                                {
                                    var result = MessageBox.Show("Sorry, we couldn't find a new config to fix from MOHAA. You'll need to check the file a little further and clean out manually for now.", "RENVEVIK Validation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return;
                                }

                                var newLine = contents.Replace(line, line.Remove(closingQuotation) + "\"");

                                File.WriteAllText(ConfigPath, newLine);

                                // Read the new line
                                contents = File.ReadAllText(ConfigPath);

                                var executedConfig = string.Empty;

                                if (line.Remove(closingQuotation).Contains("+exec"))
                                {
                                    // Get the substr
                                    var index = line.Remove(closingQuotation).IndexOf("+exec", System.StringComparison.Ordinal);
                                    executedConfig = line.Remove(closingQuotation).Remove(index, "+exec".Length).Replace("\"", string.Empty);
                                }
                                else if (line.Remove(closingQuotation).Contains("+load"))
                                {
                                    var index = line.Remove(closingQuotation).IndexOf("+load", System.StringComparison.Ordinal);
                                    executedConfig = line.Remove(closingQuotation).Remove(index, "+load".Length).Replace("\"", string.Empty);
                                }
                                else if (line.Remove(closingQuotation).Contains("+set"))
                                {
                                    var index = line.Remove(closingQuotation).IndexOf("+set", System.StringComparison.Ordinal);
                                    executedConfig = line.Remove(closingQuotation).Remove(index, "+set".Length).Replace("\"", string.Empty);
                                }

                                // Check to make sure old value isn't in there anymore
                                if (!contents.Contains(line))
                                {
                                    lblConfigLocation.Text = @"Fixing Config At: " + executedConfig;
                                    // The config named on the line is the new one that Fix Config
                                    // works on, in the folder of the main config.
                                    if (!string.IsNullOrEmpty(executedConfig))
                                    {
                                        NewConfigPath = MOHAACFunctions.GetPathFromFile(ConfigPath) + "\\" + executedConfig.Trim();
                                        txtNewConfigLocation.Text = NewConfigPath;
                                    }
                                }
                                else
                                {
                                    MessageBox.Show("Couldn't change the config to the new path. This wont stop you from continuing, but the config might not be fixed because of the path.", "RENVEVIK Validation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }

                            }
                        }
                    }
                    else
                    {
                        var result = MessageBox.Show("Couldn't set the config path info. The config is marked as read-only. Please uncheck it in the file properties, then rerun this utility.  This wont stop you from continuing, but the config might not be fixed because of the path.", "RENVEVIK Validation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            else
            {
                MessageBox.Show("Couldn't set the config path info. This wont stop you from continuing, but the config might not be fixed because of the path.", "RENVEVIK Validation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion
    }
}
