/*
 * Runs a game-server monitor form that talks to the server's RCon port over UDP and keeps a player
 * list from the "status" reply. On Start it checks the input boxes, saves them to
 * ./data/settings.cfg and tests the password with "status". It then enables displayBCTimer, which
 * every 30 seconds refreshes ActiveIPs from a web service, rebuilds PlayersList and the list view,
 * and now and then says a summary on the server. It also enables autoBanCheckTimer, which kicks
 * players whose IP is in banlist.txt; BroadCastMessageTimer handles non-active players on a
 * background worker. A LightGreen Start button is the "running" flag that the closing prompt and
 * the worker read.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Threading;

namespace MOHAAC
{
    /// <summary>
    /// Input boxes show validity by colour: LightGreen means accepted and LightSalmon rejected.
    /// Other handlers read those colours back instead of validating the text again.
    /// </summary>
    public sealed class RConBroadcast : Form
    {
        /// <summary>
        /// One player row parsed from a status reply. ClientNumber and IP are text cut from the
        /// reply line. Active is true when the player's IP occurs in ActiveIPs.
        /// </summary>
        public struct Players
        {
            public volatile string ClientNumber;
            public volatile string PlayerName;
            public volatile bool Active;
            public volatile string IP;
        }

        /// <summary>
        /// Holds the Environment.TickCount of the last summary broadcast, kept as a double so that
        /// the elapsed-seconds division in DisplayBCTimer_Tick is done in floating point.
        /// </summary>
        private struct TickStamp
        {
            public double LastQueryTick;
        }

        public const string DashedLineTillName = "--- ----- ---- ";
        /// <summary>
        /// Its length is the fixed column where GetPlayerNameFromResponseString starts a player
        /// name. The same text heads the summary sent by DisplayBCTimer_Tick.
        /// </summary>
        public const string DashedLineFull = "--- ----- ---- --------------- ------- --------------------- ----- -----";

        private IContainer components;
        private TextBox txticonIP;
        private TextBox textboxRconip;
        private TextBox textboxRconpass;
        private Button button1;
        private TextBox txtserverPass;
        private System.Windows.Forms.Timer checkPlayersTimer;
        private System.Windows.Forms.Timer displayBCTimer;
        private System.Windows.Forms.Timer BroadCastMessageTimer;
        private CheckBox checkboxToggleBCNames;
        private Label labelBCMessage;
        private TextBox txtBCMessage;
        private GroupBox groupBoxBroadcast;
        private GroupBox groupBoxAdmin;
        private Label labelAdminHint;
        private TextBox txtadminip;
        private Label labelAdminResponse;
        private Label labelAdminTitle;
        private Button button2;
        private ListView lvPlayersAndIds;
        private ImageList imageList1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem kickPlayerToolStripMenuItem;
        private ToolStripMenuItem getCNameToolStripMenuItem;
        private ToolStripMenuItem banPlayerToolStripMenuItem;
        private TextBox txtBCFrequency;
        private Label labelBCFrequency;
        private System.Windows.Forms.Timer autoBanCheckTimer;
        private Button buttonEditBAllist;
        /// <summary>
        /// Set when Start succeeds and again at each summary broadcast; DisplayBCTimer_Tick
        /// measures the broadcast interval from it.
        /// </summary>
        private TickStamp broadcastTimeStamp;

        /// <summary>
        /// Raw text from iConWebTHR, replaced on each refresh. A player's Active flag is a
        /// substring test against this whole text, so an empty download leaves every player
        /// inactive.
        /// </summary>
        public string ActiveIPs = string.Empty;
        public List<string> PlayersDrawn = new List<string>();
        /// <summary>
        /// Cleared and filled by GetServerPlayers under a lock on the list itself. The background
        /// worker copies it under the same lock.
        /// </summary>
        public List<Players> PlayersList = new List<Players>();
        /// <summary>
        /// Set to PlayersList.Count after each refresh in Start and DisplayBCTimer_Tick, and again
        /// on every Paint.
        /// </summary>
        public volatile int number_players;
        public RConBroadcast()
        {
            InitializeComponent();
        }
        
        private static readonly Regex ip_regex = new Regex(@"^(?:(?:25[0-5]|2[0-4]\d|1?\d?\d)\.){3}(?:25[0-5]|2[0-4]\d|1?\d?\d)$"
            , RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// The timers, the context menu and the image list are created with the components
        /// container, so disposing it also stops and releases the timers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The placeholder texts set here, including the double space in "IConWeb  service IP", are
        /// compared character for character by the Click, Leave and Start handlers.
        /// BroadCastMessageTimer starts enabled at construction. displayBCTimer and
        /// autoBanCheckTimer start disabled and are enabled by Button1_Click.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RConBroadcast));
            txticonIP = new TextBox();
            textboxRconip = new TextBox();
            textboxRconpass = new TextBox();
            button1 = new Button();
            txtserverPass = new TextBox();
            checkPlayersTimer = new System.Windows.Forms.Timer(components);
            displayBCTimer = new System.Windows.Forms.Timer(components);
            BroadCastMessageTimer = new System.Windows.Forms.Timer(components);
            checkboxToggleBCNames = new CheckBox();
            labelBCMessage = new Label();
            txtBCMessage = new TextBox();
            groupBoxBroadcast = new GroupBox();
            buttonEditBAllist = new Button();
            txtBCFrequency = new TextBox();
            labelBCFrequency = new Label();
            groupBoxAdmin = new GroupBox();
            button2 = new Button();
            labelAdminHint = new Label();
            txtadminip = new TextBox();
            labelAdminResponse = new Label();
            labelAdminTitle = new Label();
            lvPlayersAndIds = new ListView();
            contextMenuStrip1 = new ContextMenuStrip(components);
            getCNameToolStripMenuItem = new ToolStripMenuItem();
            kickPlayerToolStripMenuItem = new ToolStripMenuItem();
            banPlayerToolStripMenuItem = new ToolStripMenuItem();
            imageList1 = new ImageList(components);
            autoBanCheckTimer = new System.Windows.Forms.Timer(components);
            groupBoxBroadcast.SuspendLayout();
            groupBoxAdmin.SuspendLayout();
            contextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // txticonIP
            // 
            txticonIP.Location = new Point(16, 11);
            txticonIP.Margin = new Padding(4);
            txticonIP.Name = "txticonIP";
            txticonIP.Size = new Size(132, 22);
            txticonIP.TabIndex = 0;
            txticonIP.Text = "IConWeb  service IP";
            txticonIP.Click += TxticonIP;
            txticonIP.TextChanged += TxticonIP_TextChanged;
            txticonIP.Leave += TxticonIP_Leave;
            // 
            // textboxRconip
            // 
            textboxRconip.Location = new Point(16, 43);
            textboxRconip.Margin = new Padding(4);
            textboxRconip.Name = "textboxRconip";
            textboxRconip.Size = new Size(132, 22);
            textboxRconip.TabIndex = 1;
            textboxRconip.Text = "RCon game port";
            textboxRconip.Click += TextboxRconip_Click;
            textboxRconip.TextChanged += TextboxRconip_TextChanged;
            textboxRconip.Leave += TextboxRconip_Leave;
            // 
            // textboxRconpass
            // 
            textboxRconpass.Location = new Point(16, 75);
            textboxRconpass.Margin = new Padding(4);
            textboxRconpass.Name = "textboxRconpass";
            textboxRconpass.PasswordChar = '-';
            textboxRconpass.Size = new Size(132, 22);
            textboxRconpass.TabIndex = 2;
            textboxRconpass.Text = "Password";
            textboxRconpass.UseSystemPasswordChar = true;
            textboxRconpass.Click += TxtServerPassword_Click;
            textboxRconpass.TextChanged += TextboxRconpass_TextChanged;
            textboxRconpass.Leave += TxtServerPassword_Leave;
            // 
            // button1
            // 
            button1.Location = new Point(157, 11);
            button1.Margin = new Padding(4);
            button1.Name = "button1";
            button1.Size = new Size(100, 121);
            button1.TabIndex = 3;
            button1.Text = "Start";
            button1.UseVisualStyleBackColor = true;
            button1.Click += Button1_Click;
            // 
            // txtserverPass
            // 
            txtserverPass.Location = new Point(16, 107);
            txtserverPass.Margin = new Padding(4);
            txtserverPass.Name = "txtserverPass";
            txtserverPass.Size = new Size(132, 22);
            txtserverPass.TabIndex = 4;
            txtserverPass.Text = "Server password";
            txtserverPass.Click += TxtserverPass_Click;
            txtserverPass.TextChanged += TxtserverPass_TextChanged;
            txtserverPass.Leave += TxtserverPass_Leave;
            // 
            // checkPlayersTimer
            // 
            checkPlayersTimer.Interval = 60000;
            checkPlayersTimer.Tick += checkPlayersTimer_Tick;
            // 
            // displayBCTimer
            // 
            displayBCTimer.Interval = 30000;
            displayBCTimer.Tick += DisplayBCTimer_Tick;
            // 
            // BroadCastMessageTimer
            // 
            BroadCastMessageTimer.Enabled = true;
            BroadCastMessageTimer.Interval = 180000;
            BroadCastMessageTimer.Tick += BroadCastMessageTimer_Tick;
            // 
            // checkboxToggleBCNames
            // 
            checkboxToggleBCNames.AutoSize = true;
            checkboxToggleBCNames.Location = new Point(26, 65);
            checkboxToggleBCNames.Margin = new Padding(4);
            checkboxToggleBCNames.Name = "checkboxToggleBCNames";
            checkboxToggleBCNames.Size = new Size(213, 21);
            checkboxToggleBCNames.TabIndex = 6;
            checkboxToggleBCNames.Text = "Broadcast player names";
            checkboxToggleBCNames.UseVisualStyleBackColor = true;
            checkboxToggleBCNames.CheckedChanged += checkboxToggleBCNames_CheckedChanged;
            // 
            // labelBCMessage
            // 
            labelBCMessage.AutoSize = true;
            labelBCMessage.Location = new Point(26, 22);
            labelBCMessage.Margin = new Padding(4, 0, 4, 0);
            labelBCMessage.Name = "labelBCMessage";
            labelBCMessage.Size = new Size(162, 17);
            labelBCMessage.TabIndex = 8;
            labelBCMessage.Text = "Status interval (minutes):";
            // 
            // txtBCMessage
            // 
            txtBCMessage.Location = new Point(188, 20);
            txtBCMessage.Margin = new Padding(4);
            txtBCMessage.Name = "txtBCMessage";
            txtBCMessage.Size = new Size(27, 22);
            txtBCMessage.TabIndex = 9;
            txtBCMessage.Text = "5";
            txtBCMessage.TextChanged += TxtBCMessage_TextChanged;
            // 
            // groupBoxBroadcast
            // 
            groupBoxBroadcast.Controls.Add(buttonEditBAllist);
            groupBoxBroadcast.Controls.Add(txtBCFrequency);
            groupBoxBroadcast.Controls.Add(labelBCFrequency);
            groupBoxBroadcast.Controls.Add(checkboxToggleBCNames);
            groupBoxBroadcast.Controls.Add(txtBCMessage);
            groupBoxBroadcast.Controls.Add(labelBCMessage);
            groupBoxBroadcast.Location = new Point(15, 318);
            groupBoxBroadcast.Margin = new Padding(4);
            groupBoxBroadcast.Name = "groupBoxBroadcast";
            groupBoxBroadcast.Padding = new Padding(4);
            groupBoxBroadcast.Size = new Size(259, 124);
            groupBoxBroadcast.TabIndex = 10;
            groupBoxBroadcast.TabStop = false;
            groupBoxBroadcast.Text = "Broadcast";
            // 
            // buttonEditBAllist
            // 
            buttonEditBAllist.Location = new Point(55, 89);
            buttonEditBAllist.Margin = new Padding(4);
            buttonEditBAllist.Name = "buttonEditBAllist";
            buttonEditBAllist.Size = new Size(148, 27);
            buttonEditBAllist.TabIndex = 12;
            buttonEditBAllist.Text = "Edit ban list";
            buttonEditBAllist.UseVisualStyleBackColor = true;
            buttonEditBAllist.Click += buttonEditBAllist_Click;
            // 
            // txtBCFrequency
            // 
            txtBCFrequency.Location = new Point(188, 43);
            txtBCFrequency.Margin = new Padding(4);
            txtBCFrequency.Name = "txtBCFrequency";
            txtBCFrequency.Size = new Size(27, 22);
            txtBCFrequency.TabIndex = 11;
            txtBCFrequency.Text = "30";
            txtBCFrequency.TextChanged += TxtBCFrequency_TextChanged;
            // 
            // labelBCFrequency
            // 
            labelBCFrequency.AutoSize = true;
            labelBCFrequency.Location = new Point(22, 43);
            labelBCFrequency.Margin = new Padding(4, 0, 4, 0);
            labelBCFrequency.Name = "labelBCFrequency";
            labelBCFrequency.Size = new Size(166, 17);
            labelBCFrequency.TabIndex = 10;
            labelBCFrequency.Text = "Ban check interval (s):";
            // 
            // groupBoxAdmin
            // 
            groupBoxAdmin.Controls.Add(button2);
            groupBoxAdmin.Controls.Add(labelAdminHint);
            groupBoxAdmin.Controls.Add(txtadminip);
            groupBoxAdmin.Controls.Add(labelAdminResponse);
            groupBoxAdmin.Controls.Add(labelAdminTitle);
            groupBoxAdmin.Location = new Point(7, 139);
            groupBoxAdmin.Margin = new Padding(4);
            groupBoxAdmin.Name = "groupBoxAdmin";
            groupBoxAdmin.Padding = new Padding(4);
            groupBoxAdmin.Size = new Size(267, 160);
            groupBoxAdmin.TabIndex = 11;
            groupBoxAdmin.TabStop = false;
            groupBoxAdmin.Text = "Admin command";
            // 
            // button2
            // 
            button2.Location = new Point(75, 123);
            button2.Margin = new Padding(4);
            button2.Name = "button2";
            button2.Size = new Size(100, 25);
            button2.TabIndex = 4;
            button2.Text = "Send";
            button2.UseVisualStyleBackColor = true;
            button2.Click += Button2_Click;
            // 
            // labelAdminHint
            // 
            labelAdminHint.AutoSize = true;
            labelAdminHint.Font = new Font("Microsoft Sans Serif", 6.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelAdminHint.Location = new Point(32, 75);
            labelAdminHint.Margin = new Padding(4, 0, 4, 0);
            labelAdminHint.Name = "labelAdminHint";
            labelAdminHint.Size = new Size(206, 15);
            labelAdminHint.TabIndex = 3;
            labelAdminHint.Text = "Type the command below";
            // 
            // txtadminip
            // 
            txtadminip.Location = new Point(21, 94);
            txtadminip.Margin = new Padding(4);
            txtadminip.Name = "txtadminip";
            txtadminip.Size = new Size(220, 22);
            txtadminip.TabIndex = 2;
            txtadminip.Text = "IP admin command";
            txtadminip.Click += txtadminip_Click;
            txtadminip.Leave += txtadminip_Leave;
            // 
            // labelAdminResponse
            // 
            labelAdminResponse.AutoSize = true;
            labelAdminResponse.Font = new Font("Microsoft Sans Serif", 6.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelAdminResponse.Location = new Point(27, 47);
            labelAdminResponse.Margin = new Padding(4, 0, 4, 0);
            labelAdminResponse.Name = "labelAdminResponse";
            labelAdminResponse.Size = new Size(209, 15);
            labelAdminResponse.TabIndex = 1;
            labelAdminResponse.Text = "The server response is shown";
            // 
            // labelAdminTitle
            // 
            labelAdminTitle.AutoSize = true;
            labelAdminTitle.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelAdminTitle.Location = new Point(31, 27);
            labelAdminTitle.Margin = new Padding(4, 0, 4, 0);
            labelAdminTitle.Name = "labelAdminTitle";
            labelAdminTitle.Size = new Size(180, 18);
            labelAdminTitle.TabIndex = 0;
            labelAdminTitle.Text = "Send an RCon command";
            // 
            // lvPlayersAndIds
            // 
            lvPlayersAndIds.ContextMenuStrip = contextMenuStrip1;
            lvPlayersAndIds.Location = new Point(285, 8);
            lvPlayersAndIds.MultiSelect = false;
            lvPlayersAndIds.Name = "lvPlayersAndIds";
            lvPlayersAndIds.Size = new Size(235, 433);
            lvPlayersAndIds.SmallImageList = imageList1;
            lvPlayersAndIds.TabIndex = 12;
            lvPlayersAndIds.UseCompatibleStateImageBehavior = false;
            lvPlayersAndIds.View = View.List;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                getCNameToolStripMenuItem,
                kickPlayerToolStripMenuItem,
                banPlayerToolStripMenuItem});
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(192, 76);
            // 
            // getCNameToolStripMenuItem
            // 
            getCNameToolStripMenuItem.Name = "getCNameToolStripMenuItem";
            getCNameToolStripMenuItem.Size = new Size(191, 24);
            getCNameToolStripMenuItem.Text = "Get client name";
            getCNameToolStripMenuItem.Click += getCNameToolStripMenuItem_Click;
            // 
            // kickPlayerToolStripMenuItem
            // 
            kickPlayerToolStripMenuItem.Name = "kickPlayerToolStripMenuItem";
            kickPlayerToolStripMenuItem.Size = new Size(191, 24);
            kickPlayerToolStripMenuItem.Text = "Kick player";
            kickPlayerToolStripMenuItem.Click += kickPlayerToolStripMenuItem_Click;
            // 
            // banPlayerToolStripMenuItem
            // 
            banPlayerToolStripMenuItem.Name = "banPlayerToolStripMenuItem";
            banPlayerToolStripMenuItem.Size = new Size(191, 24);
            banPlayerToolStripMenuItem.Text = "Ban player";
            banPlayerToolStripMenuItem.Click += banPlayerToolStripMenuItem_Click;
            // 
            // imageList1
            // 
            imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            imageList1.TransparentColor = Color.Transparent;
            imageList1.Images.SetKeyName(0, "inactive");
            imageList1.Images.SetKeyName(1, "active");
            // 
            // autoBanCheckTimer
            // 
            autoBanCheckTimer.Tick += AutoBanCheckTimer_Tick;
            // 
            // RConBroadcast
            // 
            AutoScaleDimensions = new SizeF(8f, 16f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(528, 453);
            Controls.Add(lvPlayersAndIds);
            Controls.Add(groupBoxBroadcast);
            Controls.Add(groupBoxAdmin);
            Controls.Add(txtserverPass);
            Controls.Add(button1);
            Controls.Add(textboxRconpass);
            Controls.Add(textboxRconip);
            Controls.Add(txticonIP);
            Margin = new Padding(4);
            MaximizeBox = false;
            Name = "RConBroadcast";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "RCon Broadcast";
            FormClosing += RConBroadcast_FormClosing;
            Load += MohaacServerMonitor_Load;
            Paint += MohaacServerMonitor_Paint;
            groupBoxBroadcast.ResumeLayout(false);
            groupBoxBroadcast.PerformLayout();
            groupBoxAdmin.ResumeLayout(false);
            groupBoxAdmin.PerformLayout();
            contextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Returns whether the whole text is a dotted IPv4 address per ip_regex. Regex.IsMatch
        /// throws on null, and callers pass control text or split tokens.
        /// </summary>
        private static bool IsIPAddress(string text)
        {
            if ((ip_regex.IsMatch(text))){
                return (true);
            }
            return (false);
        }
        /// <summary>
        /// Clears the placeholder on click so the user types into an empty box. TxticonIP_Leave
        /// restores it when the box is left empty.
        /// </summary>
        private void TxticonIP(object sender, EventArgs e)
        {
            if (txticonIP.Text.Equals("IConWeb  service IP"))
            {
                txticonIP.Text = string.Empty;
            }
        }

        /// <summary>
        /// Restoring the placeholder also fires TxticonIP_TextChanged, which marks the box
        /// LightSalmon because the placeholder is no IP address.
        /// </summary>
        private void TxticonIP_Leave(object sender, EventArgs e)
        {
            if (txticonIP.Text.Equals(string.Empty))
            {
                txticonIP.Text = "IConWeb  service IP";
            }
        }

        /// <summary>
        /// Restoring the placeholder fires TextboxRconip_TextChanged, which rejects it because it
        /// is not a number.
        /// </summary>
        private void TextboxRconip_Leave(object sender, EventArgs e)
        {
            if (textboxRconip.Text.Equals(string.Empty))
            {
                textboxRconip.Text = "RCon game port";
            }
        }

        /// <summary>
        /// Clears the port placeholder on click, as TxticonIP does for the address box.
        /// </summary>
        private void TextboxRconip_Click(object sender, EventArgs e)
        {
            if (textboxRconip.Text.Equals("RCon game port"))
            {
                textboxRconip.Text = string.Empty;
            }
        }

        /// <summary>
        /// The box uses the system password character, so the restored "Password" placeholder shows
        /// masked, and it is not told apart from a real password later.
        /// </summary>
        private void TxtServerPassword_Leave(object sender, EventArgs e)
        {
            if (textboxRconpass.Text.Equals(string.Empty))
            {
                textboxRconpass.Text = "Password";
            }
        }

        /// <summary>
        /// Clears the masked placeholder only when it is still exactly "Password".
        /// </summary>
        private void TxtServerPassword_Click(object sender, EventArgs e)
        {
            if (textboxRconpass.Text.Equals("Password"))
            {
                textboxRconpass.Text = string.Empty;
            }
        }

        /// <summary>
        /// Restoring the placeholder fires TxtserverPass_TextChanged, which sends it to
        /// CheckMatchID like any other text.
        /// </summary>
        private void TxtserverPass_Leave(object sender, EventArgs e)
        {
            if (txtserverPass.Text.Equals(string.Empty))
            {
                txtserverPass.Text = "Server password";
            }
        }

        /// <summary>
        /// Clears the server password placeholder on click.
        /// </summary>
        private void TxtserverPass_Click(object sender, EventArgs e)
        {
            if (txtserverPass.Text.Equals("Server password"))
            {
                txtserverPass.Text = string.Empty;
            }
        }

        /// <summary>
        /// The steps run in this order: non-empty checks, saving the settings, the server password
        /// colour check, the password test with "status", locking the inputs and starting the
        /// timers, and the first player fill. The settings are written before the password test, so
        /// values that fail the test are still saved. The placeholders are non-empty and pass the
        /// first checks. Address and port validity come only through button1.Enabled, which each
        /// TextChanged handler sets from its own box alone.
        /// </summary>
        private void Button1_Click(object sender, EventArgs e)
        {
            // Keys written here are read back by MohaacServerMonitor_Load the next time the form
            // opens. The path is relative to the working directory.
            Config gfilecfg = new Config { cfgFile = "./data/settings.cfg" };

            if (!string.IsNullOrEmpty(txticonIP.Text))
            {
                if (!string.IsNullOrEmpty(textboxRconip.Text))
                {
                    if (!string.IsNullOrEmpty(textboxRconpass.Text) && !string.IsNullOrEmpty(txtBCFrequency.Text))
                    {
                        gfilecfg.SetValue("iconIP", txticonIP.Text);
                        gfilecfg.SetValue("RconGamePort", textboxRconip.Text);
                        gfilecfg.SetValue("RconPass", textboxRconpass.Text);
                        gfilecfg.SetValue("BroadCastMessage", txtBCMessage.Text);
                        gfilecfg.SetValue("BroadCastFrequency", txtBCFrequency.Text);
                    }
                    else
                    {
                        MessageBox.Show("Please fill out the RCon game port and RCon Password.", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("Please fill out the RCon game port and RCon Password.", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                MessageBox.Show("Please fill out the RCon game port and RCon Password.", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // LightGreen is set only by TxtserverPass_TextChanged after CheckMatchID accepted the
            // text, so this step rejects unchecked match ids.
            if (txtserverPass.Text.Equals("Server password") || string.IsNullOrEmpty(txtserverPass.Text) || (txtserverPass.BackColor != Color.LightGreen))
            {
                MessageBox.Show("Please fill out all necessary boxes\n.", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string myresult = SendRconCommand(txticonIP.Text, textboxRconpass.Text, textboxRconip.Text, "status");
            // A reply without "bad rconpassword" counts as success; no reply is a failure.
            if (!string.IsNullOrEmpty(myresult) && !myresult.ToLower().Contains(@"bad rconpassword"))
            {
                // This colour is the running flag that RConBroadcast_FormClosing and
                // BroadCastMessageTimerDotWork test.
                button1.BackColor = Color.LightGreen;
                button1.Text = "Program is running";
            }
            else
            {
                button1.BackColor = Color.LightSalmon;
                button1.Text = string.IsNullOrEmpty(myresult) ? @"No reply from the server!" : @"Bad RConPassword!";
                return;
            }
            if (txtBCFrequency.BackColor == Color.LightGreen)
            {
                autoBanCheckTimer.Interval = (int)(Convert.ToDouble(gfilecfg.GetValue("BroadCastMessage")) * 1000);
            }
            // Every 30 seconds from here on, DisplayBCTimer_Tick refreshes the list and may
            // broadcast.
            displayBCTimer.Enabled = true;
            // The timers read these boxes on every tick, so making them read-only keeps the values
            // they use fixed while the monitor runs.
            button1.Enabled = false;
            textboxRconpass.ReadOnly = true;
            textboxRconip.ReadOnly = true;
            txticonIP.ReadOnly = true;
            txtserverPass.ReadOnly = true;
            txtBCMessage.ReadOnly = true;
            txtBCFrequency.ReadOnly = true;

            autoBanCheckTimer.Enabled = true;
            // The ban check interval is given in seconds, as the box accepts them, decimals
            // included, and converted to milliseconds for the timer. For example, "30" gives 30000.
            autoBanCheckTimer.Interval = (int)(Convert.ToDouble(txtBCFrequency.Text) * 1000);
            
            // ActiveIPs must be fetched first, because GetServerPlayers reads it to set each
            // player's Active flag.
            ActiveIPs = iConWebTHR();
            GetServerPlayers(txticonIP.Text, textboxRconpass.Text, textboxRconip.Text);
            number_players = PlayersList.Count;
            foreach (var player in PlayersList)
            {
                var x = lvPlayersAndIds.Items.Count;
                // Items are written as "clientNumber - name". The context menu handlers split the
                // text back at the first " - ".
                ListViewItem lvitem = lvPlayersAndIds.Items.Insert(x, @"" + player.ClientNumber + @" - " + player.PlayerName);
                // Image index 1 is the "active" key and 0 the "inactive" key of imageList1.
                lvPlayersAndIds.Items[x].ImageIndex = player.Active ? 1 : 0;


            }
            // Starting the stamp here makes the first summary wait a full interval. A "5" in
            // txtBCMessage means 300 seconds after Start.
            broadcastTimeStamp.LastQueryTick = Environment.TickCount;
        }
        
        /// <summary>
        /// Runs on every change of txtserverPass through its TextChanged handler. Each keystroke
        /// makes a blocking web request on the form's thread.
        /// </summary>
        public bool CheckMatchID(string matchid)
        {
            try
            {
                // The match id is escaped so that any text typed in the box can go into the query
                // string; the match service is asked as SetupMatch asks it.
                string url = string.Format(Support.Constants.MOHAACMasterServerReportServerCheckID, Uri.EscapeDataString(matchid));

                string err_response;

                using (var webClient = new WebClient())
                {
                    err_response = webClient.DownloadString(url);
                }

                // Only the service's invalid-id reply counts as a missing match. Any other reply
                // counts as found, and any exception counts as not found.
                if (err_response == Support.Constants.OperationInvalidServerID)
                {
                    return false;
                }                            
            }
            catch (Exception e)
            {
                Log.AddLine(@"Error: " + e.Message + @"InnerException: " + e.InnerException?.Message + @"Source: " + e.Source);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Downloads the text for the current server password box value. On any exception it logs
        /// and returns an empty string, which leaves every player's Active flag false in
        /// GetServerPlayers.
        /// </summary>
        private string iConWebTHR()
        {
            string result = string.Empty;
            try
            {
                WebClient client = new WebClient();
                result = client.DownloadString(@"http://iconweb.example/ip2.php?file=" +
                                               Uri.EscapeDataString(txtserverPass.Text));
                return result;
            }
            catch (Exception e)
            {
                Log.AddLine(@"Error: " + e.Message + @"InnerException: " + e.InnerException?.Message + @"Source: " + e.Source);
            }
            return result;
        }
        /// <summary>
        /// Clears PlayersList and PlayersDrawn first, so any failure leaves an empty list. It sends
        /// "status" in one datagram, reads one reply and turns each line that holds an
        /// address-and-port token into a Players entry. It returns the decoded buffer, or an empty
        /// string when no reply arrives or any step throws.
        /// </summary>
        public string GetServerPlayers(string IP, string rcon, string port)
        {
            number_players = 0;
            lock (PlayersList)
            {
                PlayersList.Clear();
            }
            PlayersDrawn.Clear();
            try
            {
                // The socket is closed however the exchange ends.
                using (Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    // Sends and receives give up after 2 seconds. The receive buffer is sized from
                    // ReceiveBufferSize plus 100, so 10100 bytes.
                    client.ReceiveTimeout = 2000;
                    client.ReceiveBufferSize = 10000;
                    client.SendTimeout = 2000;
                    client.ExclusiveAddressUse = true;
                    IPAddress dest_ip;
                    // IPAddress.Parse and Convert.ToInt32 throw on bad text; the outer catch turns
                    // that into an empty result. A port such as "12203.5" passes the double check
                    // in TextboxRconip_TextChanged but fails here.
                    dest_ip = IPAddress.Parse(IP);
                    IPEndPoint serverEndPoint = new IPEndPoint(dest_ip, Convert.ToInt32(port));
                    try
                    {
                        // On a UDP socket Connect only fixes the default remote end point; no
                        // packet is exchanged.
                        client.Connect(serverEndPoint);
                    }
                    catch (SocketException)
                    {
                        return String.Empty;
                    }

                    // The datagram is four 255 bytes, a byte 2, then the ASCII text: two
                    // backslashes, "rcon", the password and the command. For password "abc" the
                    // text is "\\rcon abc status". Characters outside ASCII become '?'.
                    string rconpack = @"\\rcon " + rcon + @" status";
                    byte[] cmd = System.Text.Encoding.ASCII.GetBytes(rconpack);
                    byte[] rcon_request = new byte[cmd.Length + 5];
                    rcon_request[0] = byte.Parse("255");
                    rcon_request[1] = byte.Parse("255");
                    rcon_request[2] = byte.Parse("255");
                    rcon_request[3] = byte.Parse("255");
                    rcon_request[4] = byte.Parse("2");
                    int index = 5;
                    foreach (byte b in cmd)
                    {
                        rcon_request[index++] = b;
                    }

                    client.Send(rcon_request);
                    byte[] receiveBuffer = new byte[client.ReceiveBufferSize + 100];
                    if (client.Connected)
                    {
                        try
                        {
                            // Only one datagram is read, so a reply split over several datagrams
                            // yields only its first part.
                            client.Receive(receiveBuffer);
                        }
                        catch (SocketException)
                        {
                            // No reply in time: the query fails and the list stays empty.
                            return String.Empty;
                        }
                        if (client.ReceiveBufferSize > 0 && receiveBuffer.Length > 100)
                        {
                            // The whole buffer is decoded, so the unused bytes after the reply end
                            // up as NUL characters on the last line.
                            string resp = Encoding.ASCII.GetString(receiveBuffer);
                            string[] lines = resp.Split('\n');

                            foreach (string li in lines)
                            {
                                // A line with no token passing IsIPAddress, such as a header or
                                // the dashed line, is skipped.
                                if (!string.IsNullOrEmpty(GetIPFromResponseString(li)))
                                {
                                    Players player;
                                    player.PlayerName = GetPlayerNameFromResponseString(li);
                                    player.IP = GetIPFromResponseString(li);
                                    player.ClientNumber = GetClientNumberFromResponseString(li);
                                    // Substring test on the raw ActiveIPs text; no splitting into
                                    // entries is done.
                                    player.Active = ActiveIPs.Contains(player.IP);

                                    if (!string.IsNullOrEmpty(player.IP))
                                    {
                                        lock (PlayersList)
                                        {
                                            PlayersList.Add(player);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    client.Dispose();
                    client.Close();
                    return Encoding.ASCII.GetString(receiveBuffer);
                }
            }
            catch
            {
            }
            return String.Empty;
        }

        /// <summary>
        /// Builds the same datagram as GetServerPlayers with any command text and returns the
        /// decoded 10100-byte buffer: the reply followed by NUL characters. It returns an empty
        /// string on a bad address or port, on a timeout or on any other exception. The command
        /// goes in as given; callers that insert player names pass them through RconArgument first.
        /// </summary>
        public static string SendRconCommand(string IP, string rcon, string port, string commandtosend)
        {
            try
            {
                // The socket is closed however the exchange ends.
                using (Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    client.ReceiveTimeout = 2000;
                    client.ReceiveBufferSize = 10000;
                    client.SendTimeout = 2000;
                    client.ExclusiveAddressUse = true;
                    IPAddress dest_ip;
                    dest_ip = IPAddress.Parse(IP);
                    IPEndPoint serverEndPoint = new IPEndPoint(dest_ip, Convert.ToInt32(port));
                    try
                    {
                        client.Connect(serverEndPoint);
                    }
                    catch (SocketException)
                    {
                        return String.Empty;
                    }

                    string rconpack = @"\\rcon " + rcon + @" " + commandtosend;
                    byte[] cmd = System.Text.Encoding.ASCII.GetBytes(rconpack);
                    byte[] rcon_request = new byte[cmd.Length + 5];
                    rcon_request[0] = byte.Parse("255");
                    rcon_request[1] = byte.Parse("255");
                    rcon_request[2] = byte.Parse("255");
                    rcon_request[3] = byte.Parse("255");
                    rcon_request[4] = byte.Parse("2");
                    int index = 5;
                    foreach (byte b in cmd)
                    {
                        rcon_request[index++] = b;
                    }

                    client.Send(rcon_request);
                    byte[] receiveBuffer = new byte[client.ReceiveBufferSize + 100];
                    if (client.Connected)
                    {
                        try
                        {
                            client.Receive(receiveBuffer);
                        }
                        catch (SocketException)
                        {
                            // No reply in time: the command fails with an empty reply.
                            return String.Empty;
                        }
                    }
                    return Encoding.ASCII.GetString(receiveBuffer);
                }
            }
            catch
            {
            }
            return String.Empty;
        }

        /// <summary>
        /// Restores the boxes from settings.cfg. A stored value equal to "false" in any case leaves
        /// the default text. Setting Text fires the TextChanged validators, so restored boxes are
        /// coloured at once. The server password box is not restored.
        /// </summary>
        private void MohaacServerMonitor_Load(object sender, EventArgs e)
        {
            Config gfilecfg = new Config { cfgFile = "./data/settings.cfg" };

            if (gfilecfg.GetValue("iconIP").ToLower() != "false")
            { txticonIP.Text = gfilecfg.GetValue("iconIP"); }
            if (gfilecfg.GetValue("RconGamePort").ToLower() != "false")
            { textboxRconip.Text = gfilecfg.GetValue("RconGamePort"); }
            if (gfilecfg.GetValue("RconPass").ToLower() != "false")
            { textboxRconpass.Text = gfilecfg.GetValue("RconPass"); }
            if (gfilecfg.GetValue("BroadCastMessage").ToLower() != "false")
            { txtBCMessage.Text = gfilecfg.GetValue("BroadCastMessage"); }
            // Setting Checked fires checkboxToggleBCNames_CheckedChanged, which writes the same
            // value back to the file.
            if (gfilecfg.GetValue("ToggleNameBroadCast").ToLower() == "true")
            { checkboxToggleBCNames.Checked = true; }
            if (!string.IsNullOrEmpty(gfilecfg.GetValue("BroadCastFrequency")))
            { txtBCFrequency.Text = gfilecfg.GetValue("BroadCastFrequency"); }
        }

        /// <summary>
        /// Asks for confirmation only while the Start button is LightGreen, that is, after a
        /// successful start.
        /// </summary>
        private void RConBroadcast_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (button1.BackColor == Color.LightGreen)
            {
                DialogResult dr = MessageBox.Show(@"The broadcast is still running. Do you really want to close it?", @"Warning!!", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question);
                if (dr == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Any text that parses as a double is accepted, so "12203" and "12203.5" turn green while
        /// "abc" turns salmon.
        /// </summary>
        private void TextboxRconip_TextChanged(object sender, EventArgs e)
        {
            double result;

            if (double.TryParse(textboxRconip.Text, out result))
            {
                textboxRconip.BackColor = Color.LightGreen;
                button1.Enabled = true;
            }
            else
            {
                textboxRconip.BackColor = Color.LightSalmon;
                button1.Enabled = false;
            }
        }

        /// <summary>
        /// Enables or disables Start from this box alone, as the other validators do for theirs.
        /// </summary>
        private void TxticonIP_TextChanged(object sender, EventArgs e)
        {
            // The box is accepted only when its whole text is an IPv4 address (ip_regex).
            if (IsIPAddress(txticonIP.Text))
            {
                txticonIP.BackColor = Color.LightGreen;
                button1.Enabled = true;
            }
            else
            {
                txticonIP.BackColor = Color.LightSalmon;
                button1.Enabled = false;
            }
        }

        /// <summary>
        /// Calls CheckMatchID synchronously for each change. A failed download or an invalid-id
        /// reply both turn the box salmon and disable Start.
        /// </summary>
        private void TxtserverPass_TextChanged(object sender, EventArgs e)
        {
           if (CheckMatchID(txtserverPass.Text))
            {
                txtserverPass.BackColor = Color.LightGreen;
                button1.Enabled = true;
            }
            else
            {
                txtserverPass.BackColor = Color.LightSalmon;
                button1.Enabled = false;
            }
        }
        /// <summary>
        /// Depends on the status line layout: the name column must start at DashedLineFull.Length.
        /// With no address found, index stays 0 and one character at column 72 is returned. A line
        /// shorter than 73 characters, or a negative length, throws inside the try and gives an
        /// empty string.
        /// </summary>
        public string GetPlayerNameFromResponseString(string stringToConvert)
        {
            try
            {
                string[] lines = stringToConvert.Split(' ');
                int index = 0;
                foreach (string l in lines)
                {
                    // Only tokens with a colon are checked, and only the part before the first
                    // colon goes to IsIPAddress. The last matching token wins, because the loop does
                    // not break.
                    if (l.Contains(":"))
                    {
                        var ip = l.Split(':')[0];
                        if (IsIPAddress(ip))
                        {
                            index = stringToConvert.IndexOf(ip, StringComparison.Ordinal);
                        }
                    }
                }
                // The name is taken from a fixed offset. It starts after a run as long as
                // DashedLineFull (72 characters) and ends 8 characters before the match found by
                // IsIPAddress. With a match at index 100, the name is 100 - 8 - 72 = 20 characters
                // long.
                var playerlength = (index - 8) - DashedLineFull.Length;
                var playername = stringToConvert.Substring(DashedLineFull.Length ,(index>0?playerlength:1)).Trim();
                return playername;
            }
            catch { }
            return string.Empty;
        }

        public string GetIPFromResponseString(string stringToConvert)
        {
            try
            {
                // This returns the part before the colon of the first space-separated token that
                // passes IsIPAddress. It returns an empty string when none passes, and the caller
                // uses that empty string to skip the line.
                string[] lines = stringToConvert.Split(' ');
                foreach (string l in lines)
                {
                    if (l.Contains(":"))
                    {
                        var ip = l.Split(':')[0];
                        if (IsIPAddress(ip))
                        {
                            return ip;
                        }
                    }
                }


            }
            catch { }
            return string.Empty;
        }
        /// <summary>
        /// Takes the first three characters trimmed, so "  7 50 ..." gives "7". Lines of three
        /// characters or fewer give an empty string.
        /// </summary>
        public string GetClientNumberFromResponseString(string stringToConvert)
        {
            if (stringToConvert.Length <= 3)
            {
                return string.Empty;
            }
            return stringToConvert.Substring(0, 3).Trim();
        }

        /// <summary>
        /// Removes semicolons, carriage returns, line feeds and double quotes, so a"b;c becomes
        /// abc. Null or empty gives an empty string. It is applied to every player name put into a
        /// say or clientname command.
        /// </summary>
        private static string RconArgument(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            return text.Replace(";", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\"", string.Empty);
        }

        /// <summary>
        /// Each 30-second tick does several things. It refreshes ActiveIPs and the player list, and
        /// rebuilds the list view from players with non-empty names. It counts inactive players as
        /// joined and active ones as active. Once at least txtBCMessage minutes have passed since
        /// the stamp, it says a summary. With "5", ticks fall at 30, 60 … 300 seconds, so the tenth
        /// tick broadcasts and resets the stamp. Any exception ends the tick silently.
        /// </summary>
        private void DisplayBCTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(textboxRconpass.Text))
                {

                    if (!string.IsNullOrEmpty(textboxRconip.Text))
                    {
                        if (!string.IsNullOrEmpty(txticonIP.Text))
                        {
                            if(!string.IsNullOrEmpty(txtserverPass.Text))
                            {
                                ActiveIPs = iConWebTHR();
                                GetServerPlayers(txticonIP.Text, textboxRconpass.Text, textboxRconip.Text);
                                number_players = PlayersList.Count;

                                var p = new StringBuilder(@"--- ----- ---- --------------- ------- --------------------- ----- -----\nSERVER STATUS FOR PASS:"+txtserverPass.Text+"\n\n");
                                int newplayercounter = 0;
                                int activeplayercounter = 0;
                                // The view is rebuilt from scratch each tick, so removed players
                                // drop out and colours follow the fresh Active flags.
                                lvPlayersAndIds.Items.Clear();
                                foreach (var player in PlayersList)
                                {
                                    var x = lvPlayersAndIds.Items.Count;

                                    if (!string.IsNullOrEmpty(player.PlayerName))
                                    {
                                        if (!player.Active)
                                        {

                                            newplayercounter++;
                                            p.Append(RconArgument(player.PlayerName) + @" has joined the game\n");
                                            ListViewItem lvitem = lvPlayersAndIds.Items.Insert(x, @"" + player.ClientNumber + @" - " + player.PlayerName);
                                            lvPlayersAndIds.Items[x].ImageIndex = 0;

                                        }
                                        else
                                        {
                                            activeplayercounter++;
                                            ListViewItem lvitem = lvPlayersAndIds.Items.Insert(x, @"" + player.ClientNumber + @" - " + player.PlayerName);
                                            lvPlayersAndIds.Items[x].ImageIndex = 1;

                                        }

                                    }

                                }

                                if (((Environment.TickCount - broadcastTimeStamp.LastQueryTick) / 1000.0) >= (Convert.ToDouble(txtBCMessage.Text) * 60))
                                {
                                    broadcastTimeStamp.LastQueryTick = Environment.TickCount;
                                    
                                    p.Append(@"Server size: Active " + activeplayercounter + @" : " + @"Total " + PlayersList.Count + @"\n\n");
                                   
                                    string result = p.ToString().Replace("Active players: " + activeplayercounter, @"Server size: Active " + activeplayercounter);

                                    // With players present and none inactive, only the short count
                                    // line is said. Otherwise the full text with the join lines
                                    // goes out, including when the list is empty and the total is
                                    // 0.
                                    if (newplayercounter == 0 && PlayersList.Count > 0)
                                    {
                                        SendRconCommand(txticonIP.Text, textboxRconpass.Text, textboxRconip.Text, "say Active : " + activeplayercounter + @" : " + @"Total " + PlayersList.Count + @"\n");
                                    }
                                    else
                                    {
                                        SendRconCommand(txticonIP.Text, textboxRconpass.Text, textboxRconip.Text, @"say " + result);
                                        
                                    }
                                }
                            }
                        }

                    }
                }
            }
            catch { }
        }

        private void checkPlayersTimer_Tick(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Each 180-second tick starts a new BackgroundWorker, so the work runs on a pool thread. A
        /// run with many inactive players sleeps 5 seconds per player; 36 such players take 180
        /// seconds, long enough to overlap the next run.
        /// </summary>
        private void BroadCastMessageTimer_Tick(object sender, EventArgs e)
        {
            var worker = new BackgroundWorker();
            worker.DoWork += BroadCastMessageTimerDotWork;
            worker.WorkerReportsProgress = false;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Does nothing until Start has succeeded and the names checkbox is ticked. For each player
        /// not marked Active, it says a welcome naming them, waits 5 seconds and sends directkick
        /// with the client number from the status reply.
        /// </summary>
        private void BroadCastMessageTimerDotWork(object sender, EventArgs e)
        {
            try
            {
                if (button1.BackColor == Color.LightGreen)
                {                   

                    if (checkboxToggleBCNames.Checked)
                    {
                        // The list is copied under its lock, since the timers on the form's thread
                        // refill it meanwhile.
                        Players[] players;
                        lock (PlayersList)
                        {
                            players = PlayersList.ToArray();
                        }
                        if (players.Length > 0)
                        {
                            foreach (var player in players)
                            {
                                if (!player.Active)
                                {
                                    SendRconCommand(txticonIP.Text, textboxRconpass.Text, textboxRconip.Text, @"say " + RconArgument(player.PlayerName) + @", welcome to the game!");
                                    Thread.Sleep(5000);
                                    SendRconCommand(txticonIP.Text, textboxRconpass.Text, textboxRconip.Text, "directkick " + player.ClientNumber);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Keeps number_players equal to the list size whenever the form repaints.
        /// </summary>
        private void MohaacServerMonitor_Paint(object sender, PaintEventArgs e)
        {
            number_players = PlayersList.Count;
        }

        /// <summary>
        /// Saved immediately on each change, unlike the other settings, which are saved only by
        /// Start.
        /// </summary>
        private void checkboxToggleBCNames_CheckedChanged(object sender, EventArgs e)
        {
            Config gfilecfg = new Config { cfgFile = "./data/settings.cfg" };
            gfilecfg.SetValue("ToggleNameBroadCast", checkboxToggleBCNames.Checked ? "true" : "false");
        }

        private void TextboxRconpass_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clears the admin placeholder on click.
        /// </summary>
        private void txtadminip_Click(object sender, EventArgs e)
        {
            if (txtadminip.Text.Equals("IP admin command"))
            {
                txtadminip.Text = string.Empty;
            }
        }

        /// <summary>
        /// Restores the admin placeholder when the box is left empty.
        /// </summary>
        private void txtadminip_Leave(object sender, EventArgs e)
        {
            if (txtadminip.Text.Equals(string.Empty))
            {
                txtadminip.Text = "IP admin command";
            }
        }

        /// <summary>
        /// Sends the typed text unchanged as an RCon command and shows the raw reply, trailing NULs
        /// included. It requires the address and port boxes to be LightGreen, and does nothing when
        /// any condition fails. The box is emptied after each send.
        /// </summary>
        private void Button2_Click(object sender, EventArgs e)
        {
            if (!txtadminip.Text.Equals("IP admin command"))
            {
                if (!string.IsNullOrEmpty(textboxRconpass.Text))
                {
                    if (!string.IsNullOrEmpty(textboxRconip.Text))
                    {
                        if (!string.IsNullOrEmpty(txticonIP.Text))
                        {
                            if (txticonIP.BackColor == Color.LightGreen)
                            {

                                if (textboxRconip.BackColor == Color.LightGreen)
                                {
                                    string result = SendRconCommand(txticonIP.Text, textboxRconpass.Text, textboxRconip.Text, txtadminip.Text);
                                    MessageBox.Show(result, @"Server Response!!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    txtadminip.Text = string.Empty;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void TxtBCMessage_TextChanged(object sender, EventArgs e)
        {
            double result;

            if (double.TryParse(txtBCMessage.Text, out result))
            {
                txtBCMessage.BackColor = Color.LightGreen;
                button1.Enabled = true;
            }
            else
            {
                txtBCMessage.BackColor = Color.LightSalmon;
                button1.Enabled = false;
            }
        }

        /// <summary>
        /// For an item "3 - Big Joe" the client number is "3" and the name "BigJoe"; the name is
        /// used only in the prompt. With no selection, SelectedItems[0] throws and the catch makes
        /// the click do nothing.
        /// </summary>
        private void kickPlayerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string selectedItem = lvPlayersAndIds.SelectedItems[0].Text;
                int index = selectedItem.IndexOf(@" - ", StringComparison.Ordinal);
                string playerName = selectedItem.Remove(0, index + 3).Replace(@" ", string.Empty);
                var clientNumber = selectedItem.Remove(index).Trim();

                DialogResult dr = MessageBox.Show(@"Are you sure you want to kick user:\n\n" + playerName + @"?", @"Warning!!", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question);

                if (dr == DialogResult.Yes)
                {
                    SendRconCommand(txticonIP.Text, textboxRconpass.Text, textboxRconip.Text, "directkick " + clientNumber);

                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends "clientname" with the name from the selected item, its spaces removed, and shows
        /// the reply under that name as the caption.
        /// </summary>
        private void getCNameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string selectedItem = lvPlayersAndIds.SelectedItems[0].Text;
                int index = selectedItem.IndexOf(@" - ", StringComparison.Ordinal);
                string playerName = selectedItem.Remove(0, index + 3).Replace(@" ", string.Empty);
                string result = SendRconCommand(txticonIP.Text, textboxRconpass.Text, textboxRconip.Text, "clientname " + RconArgument(playerName));

                MessageBox.Show(result, playerName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
            }
            catch
            {
            }
        }
        /// <summary>
        /// After confirmation, each player whose name equals the parsed name has a line "IP # name"
        /// appended to banlist.txt. The player is then kicked by the selected client number,
        /// whether or not a line was written. AutoBanCheckTimer_Tick reads these lines back.
        /// </summary>
        private void banPlayerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string selectedItem = lvPlayersAndIds.SelectedItems[0].Text;
                int index = selectedItem.IndexOf(@" - ", StringComparison.Ordinal);
                string playerName = selectedItem.Remove(0, index + 3).Replace(@" ", string.Empty);
                string clientNumber = selectedItem.Remove(index).Trim();

                DialogResult dr = MessageBox.Show(@"Are you sure you want to ban user:\n\n"+playerName+@"?", @"Warning!!", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question);
                
                if (dr == DialogResult.Yes)
                {
                    foreach (Players player in PlayersList)
                    {
                        // Both the list view name and playerName have their spaces removed, so
                        // this match works only for player names without spaces.
                        if (player.PlayerName.Equals(playerName))
                        {
                            // A ban line is written only if banlist.txt already exists.
                            if (File.Exists(Application.StartupPath + @"/banlist.txt"))
                            {
                                MOHAACFunctions.AddLineToFile(Application.StartupPath + @"/banlist.txt", player.IP + " # " + playerName+ @"\n");
                            }
                        }
                    }
                    SendRconCommand(txticonIP.Text, textboxRconpass.Text, textboxRconip.Text, @"directkick " + clientNumber);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// On each tick (the interval is set by Start from txtBCFrequency) it refreshes ActiveIPs
        /// and PlayersList but not the list view. For each player it reads banlist.txt again. On a
        /// match it says the player's name, sleeps one second on the form's thread and then kicks
        /// by client number.
        /// </summary>
        private void AutoBanCheckTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(textboxRconpass.Text) &&
                    !string.IsNullOrEmpty(textboxRconip.Text) &&
                    !string.IsNullOrEmpty(txticonIP.Text))
                {
                    if (!string.IsNullOrEmpty(txtserverPass.Text))
                    {
                        ActiveIPs = iConWebTHR();
                        GetServerPlayers(txticonIP.Text, textboxRconpass.Text, textboxRconip.Text);
                        foreach (Players player in PlayersList)
                        {
                            if (File.Exists(Application.StartupPath + @"/banlist.txt"))
                            {
                                // A player is banned when a line of the list starts with their IP
                                // as a whole, before the " # name" that follows it.
                                if (File.ReadAllLines(Application.StartupPath + @"/banlist.txt").Any(line => line.Split('#')[0].Trim() == player.IP))
                                {
                                    SendRconCommand(txticonIP.Text, textboxRconpass.Text, textboxRconip.Text, @"say "+RconArgument(player.PlayerName));
                                    Thread.Sleep(1000);
                                    SendRconCommand(txticonIP.Text, textboxRconpass.Text, textboxRconip.Text, "directkick " + player.ClientNumber);
                                }
                            }

                        }

                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Any double is accepted, so decimal seconds such as "2.5" turn green and become 2500 ms
        /// in Button1_Click.
        /// </summary>
        private void TxtBCFrequency_TextChanged(object sender, EventArgs e)
        {
            double result;

            if (double.TryParse(txtBCFrequency.Text, out result))
            {
                txtBCFrequency.BackColor = Color.LightGreen;
                button1.Enabled = true;
            }
            else
            {
                txtBCFrequency.BackColor = Color.LightSalmon;
                button1.Enabled = false;
            }
        }

        /// <summary>
        /// Opens a new, non-modal ban list window on each click; the ban check reads the file fresh
        /// on every tick, so edits there take effect without a restart.
        /// </summary>
        private void buttonEditBAllist_Click(object sender, EventArgs e)
        {
            ServerMonitorBannedIPManager bannedIPManager = new ServerMonitorBannedIPManager();
            bannedIPManager.Show();
        }
    }
}
