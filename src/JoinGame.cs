/*
 * A small fixed dialog that starts the game executable at MOHAAPATH, either connecting to a server
 * or loading a chosen map. The constructor fills the name and address boxes from
 * MOHAACvariables.cfg through Config. Join Game saves both boxes back before launching with
 * fs_game Multiplayer, name and connect arguments. The map button instead asks for a .bsp file and
 * passes its name to +map. Both launch paths close the form afterwards, and each box swaps its
 * placeholder for empty text on click and back on leave.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

#endregion

namespace MOHAAC
{
	public sealed class JoinGame : Form
	{
		private IContainer components;

        private TextBox textBoxUsername;

        private Button btnJoinRestoreDefault;

        private TextBox textBoxIP;

        private Button btnJoinGame;

        private OpenFileDialog JoinGame_OpenFileDialog;

        private GroupBox joinGameGroupBox;
        /// <summary>
        /// Full path of the game executable; the folder GetPathFromFile returns for it is used as
        /// the working directory and as the base of the Multiplayer folder.
        /// </summary>
        public string MOHAAPATH = string.Empty;
		public JoinGame(string MOHAAPath)
		{

            InitializeComponent();
            MOHAAPATH = MOHAAPath;
            Config Config = new Config()
            {
                cfgFile = "MOHAACvariables.cfg"
            };
            // A stored "false" keeps the "Player" text set in InitializeComponent.
            if (Config.GetValue("joingame_username") != "false")
            {
                textBoxUsername.Text = Config.GetValue("joingame_username");
            }
            if (Config.GetValue("joingame_ip") == "0.0.0.0" || Config.GetValue("joingame_ip") == "false")
            {
                textBoxIP.Text = "0.0.0.0";
                return;
            }
            textBoxIP.Text = Config.GetValue("joingame_ip");
        }
        /// <summary>
        /// Only the exact placeholder is cleared, so a typed name survives a click.
        /// </summary>
        private void textBoxUsername_Click(object sender, EventArgs e)
        {
            if (textBoxUsername.Text == "Player")
            {
                textBoxUsername.Text = string.Empty;
            }
        }

        private void textBoxUsername_Leave(object sender, EventArgs e)
        {
            if (textBoxUsername.Text == string.Empty)
            {
                textBoxUsername.Text = "Player";
            }
        }

        private void textBoxIP_Click(object sender, EventArgs e)
        {
            if (textBoxIP.Text == "0.0.0.0")
            {
                textBoxIP.Text = string.Empty;
            }
        }

        private void textBoxIP_Leave(object sender, EventArgs e)
        {
            if (textBoxIP.Text == string.Empty)
            {
                textBoxIP.Text = "0.0.0.0";
            }
        }

        private void btnJoinGame_Click(object sender, EventArgs e)
        {
            Config Config = new Config()
            {
                cfgFile = "MOHAACvariables.cfg"
            };
            // The values are written before Start, so they stay saved even if the launch throws.
            Config.SetValue("joingame_username", textBoxUsername.Text);
            Config.SetValue("joingame_ip", textBoxIP.Text);
            Process process = new Process();
            process.StartInfo.FileName = MOHAAPATH;
            process.StartInfo.WorkingDirectory = MOHAACFunctions.GetPathFromFile(MOHAAPATH);
            // The name is quoted, so a name containing spaces stays one command-line argument.
            process.StartInfo.Arguments = "+set fs_game Multiplayer +set name \"" + textBoxUsername.Text.Replace("\"", string.Empty) + "\" +connect " + textBoxIP.Text;
            process.Start();
            base.Dispose();
            Close();
        }

        private void btnJoinRestoreDefault_Click(object sender, EventArgs e)
        {
            // The dialog opens in the Multiplayer subfolder of the executable's folder when that
            // folder exists.
            string partialMOHAAPath = MOHAACFunctions.GetPathFromFile(MOHAAPATH) + "\\Multiplayer";
            if (Directory.Exists(partialMOHAAPath))
            {
                JoinGame_OpenFileDialog.InitialDirectory = partialMOHAAPath;
                JoinGame_OpenFileDialog.ShowDialog();
                // An empty FileName, as when the dialog is cancelled before any pick, returns with
                // the form still open.
                if (string.IsNullOrEmpty(JoinGame_OpenFileDialog.FileName))
                {
                    return;
                }
                if (JoinGame_OpenFileDialog.SafeFileName != null)
                {
                    Process process = new Process();
                    process.StartInfo.FileName = MOHAAPATH;
                    process.StartInfo.WorkingDirectory = MOHAACFunctions.GetPathFromFile(MOHAAPATH);
                    // Lowercasing first lets Replace also strip an upper-case extension, e.g.
                    // "Town.BSP" becomes "town".
                    process.StartInfo.Arguments = "+set fs_game Multiplayer +map " + JoinGame_OpenFileDialog.SafeFileName.ToLower().Replace(".bsp", string.Empty);
                    process.Start();
                }
                base.Dispose();
                Close();
                return;
            }
            // Without a Multiplayer folder the dialog opens at its default location, then the same
            // launch steps follow.
            JoinGame_OpenFileDialog.ShowDialog();
            if (string.IsNullOrEmpty(JoinGame_OpenFileDialog.FileName))
            {
                return;
            }
            if (JoinGame_OpenFileDialog.SafeFileName != null)
            {
                Process process2 = new Process();
                process2.StartInfo.FileName = MOHAAPATH;
                process2.StartInfo.WorkingDirectory = MOHAACFunctions.GetPathFromFile(MOHAAPATH);
                process2.StartInfo.Arguments = "+set fs_game Multiplayer +map " + JoinGame_OpenFileDialog.SafeFileName.ToLower().Replace(".bsp", string.Empty);
                process2.Start();
            }
            base.Dispose();
            Close();
        }
        /// <summary>
        /// Frees the designer container before the base form releases its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// The map button keeps the control name "buttonCustomMap" and the label "Multiplayer Map";
		/// the form is TopMost and cannot be resized.
		/// </summary>
		private void InitializeComponent()
		{
            this.textBoxUsername = new TextBox();
            this.btnJoinGame = new Button();
            this.textBoxIP = new TextBox();
            this.btnJoinRestoreDefault = new Button();
            this.JoinGame_OpenFileDialog = new OpenFileDialog();
            this.joinGameGroupBox = new GroupBox();
            this.joinGameGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.Location = new Point(19, 32);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new Size(176, 22);
            this.textBoxUsername.TabIndex = 0;
            this.textBoxUsername.Text = "Player";
            this.textBoxUsername.TextAlign = HorizontalAlignment.Center;
            this.textBoxUsername.Click += new EventHandler(this.textBoxUsername_Click);
            this.textBoxUsername.Leave += new EventHandler(this.textBoxUsername_Leave);
            // 
            // btnJoinGame
            // 
            this.btnJoinGame.Location = new Point(51, 89);
            this.btnJoinGame.Name = "btnJoinGame";
            this.btnJoinGame.Size = new Size(121, 42);
            this.btnJoinGame.TabIndex = 1;
            this.btnJoinGame.Text = "Join Game";
            this.btnJoinGame.UseVisualStyleBackColor = true;
            this.btnJoinGame.Click += new EventHandler(this.btnJoinGame_Click);
            // 
            // textBoxIP
            // 
            this.textBoxIP.Location = new Point(59, 61);
            this.textBoxIP.Name = "textBoxIP";
            this.textBoxIP.Size = new Size(100, 22);
            this.textBoxIP.TabIndex = 2;
            this.textBoxIP.Text = "0.0.0.0";
            this.textBoxIP.TextAlign = HorizontalAlignment.Center;
            this.textBoxIP.Click += new EventHandler(this.textBoxIP_Click);
            this.textBoxIP.Leave += new EventHandler(this.textBoxIP_Leave);
            // 
            // btnJoinRestoreDefault
            // 
            this.btnJoinRestoreDefault.Font = new Font("Microsoft Sans Serif", 7.2f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btnJoinRestoreDefault.Location = new Point(59, 137);
            this.btnJoinRestoreDefault.Name = "buttonCustomMap";
            this.btnJoinRestoreDefault.Size = new Size(108, 31);
            this.btnJoinRestoreDefault.TabIndex = 4;
            this.btnJoinRestoreDefault.Text = "Multiplayer Map";
            this.btnJoinRestoreDefault.UseVisualStyleBackColor = true;
            this.btnJoinRestoreDefault.Click += new EventHandler(this.btnJoinRestoreDefault_Click);
            // 
            // JoinGame_OpenFileDialog
            // 
            this.JoinGame_OpenFileDialog.Filter = "bsp files (*.bsp)|*.bsp";
            // 
            // joinGameGroupBox
            // 
            this.joinGameGroupBox.Controls.Add(this.btnJoinRestoreDefault);
            this.joinGameGroupBox.Controls.Add(this.textBoxUsername);
            this.joinGameGroupBox.Controls.Add(this.btnJoinGame);
            this.joinGameGroupBox.Controls.Add(this.textBoxIP);
            this.joinGameGroupBox.Font = new Font("Microsoft Sans Serif", 7.8f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.joinGameGroupBox.Location = new Point(2, 2);
            this.joinGameGroupBox.Name = "joinGameGroupBox";
            this.joinGameGroupBox.Size = new Size(212, 178);
            this.joinGameGroupBox.TabIndex = 5;
            this.joinGameGroupBox.TabStop = false;
            this.joinGameGroupBox.Text = "JoinGame";
            // 
            // JoinGame
            // 
            this.AutoScaleDimensions = new SizeF(8f, 17f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(217, 183);
            this.Controls.Add(this.joinGameGroupBox);
            this.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "JoinGame";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "JoinGame";
            this.TopMost = true;
            this.joinGameGroupBox.ResumeLayout(false);
            this.joinGameGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
