/*
 * Handlers on the main form for game tools. Two handlers find autoexec.cfg in the Main folder
 * under the install path typed in pathTextBox and refuse to run while state.IsGameRunning is true:
 * one makes sure a player name is set and then opens ConfigFixer, the other rewrites the
 * resolution entries. Config lines are written as "seta key”value" through InsertValueInConfig and
 * removed through MOHAACFunctions.RemoveFromConfig. The remaining handlers open tool windows, save
 * a startup option, fetch server data for the IP:port in MatchIdTextBox, or list the top-level
 * windows through EnumWindows.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Speech.Synthesis;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Drawing.Imaging;
using System.Management;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography;
using System.Net.Sockets;
using System.Globalization;
using System.Xml;
namespace MOHAAC
{
    public sealed partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Order matters: resolve the install directory, make sure the MOHAAC_cfgs folder and
        /// autoexec.cfg exist, prompt for a name if none is found, then re-read the file and pass
        /// the name to ConfigFixer.
        /// </summary>
        private void ConfigureGameClick(object sender, EventArgs e)
        {
            // Configuring is blocked while the game is running.
            if (state.IsGameRunning == true)
            {
                DialogResult result2 = MessageBox.Show("You can't close this window when an overlay is opened!", "Important Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (!String.IsNullOrEmpty(pathTextBox.Text))
            {
                    // The resolved directory is stored in the MOHAAPath field on every click that
                    // gets past the empty-path check.
                    MOHAAPath = GetDirectoryPath(pathTextBox.Text);
                    // Paths are joined with backslashes, so an install directory C:\Games\MOHAA
                    // gives C:\Games\MOHAA\Main\autoexec.cfg.
                    string cfgFile = MOHAAPath + "\\Main\\autoexec.cfg";
                    string mohaautoexecPath = MOHAAPath + "\\Main\\mohaac_autoexec.cfg";
                    string executedfgs = MOHAAPath + "\\Main\\MOHAAC_cfgs";

                    bool IsExists = System.IO.Directory.Exists(executedfgs);

                    if (!IsExists)
                    {
                        // CreateDirectory also creates any missing parent folders.
                        Directory.CreateDirectory(executedfgs);
                    }

                    if (!File.Exists(cfgFile))
                    {
                        // The template from the Binaries folder is copied only when no
                        // autoexec.cfg exists, so an existing file is never replaced.
                        File.Copy(Application.StartupPath + "/Binaries/autoexec.cfg", cfgFile);
                    }
                    if (File.Exists(cfgFile))
                    {
                        // The text is lower-cased and every backslash is removed before the
                        // search, so "seta Name”Sniper" and "seta name\”Sniper" both count as a
                        // name entry.
                        string ExistingConfigFileContents = File.ReadAllText(cfgFile).ToLower().Replace("\\", String.Empty);

                        // The match is on the substring name”, so any key ending in "name" that is
                        // directly followed by ” also counts as a name and skips the prompt.
                        if (!ExistingConfigFileContents.ToLower().Contains("name”"))
                        {
                            SpecifyMOHAAName SelectName = new SpecifyMOHAAName();
                            SelectName.ShowDialog();
                            // InputValue is read only after the modal dialog has closed.
                            MOHAAPlayerName = SelectName.InputValue;
                            // An empty value or the literal "DEFAULT" means no name was chosen;
                            // the user is warned, nothing is written, and the method still goes on
                            // to open ConfigFixer.
                            if (!String.IsNullOrEmpty(MOHAAPlayerName) && !MOHAAPlayerName.Equals("DEFAULT"))
                            {
                                // For example, the input Sniper writes "seta name”Sniper"; unlike
                                // the resolution entries, no closing ” is added.
                                InsertValueInConfig(cfgFile, "seta name”" + MOHAAPlayerName);
                            }
                            else
                            {
                                MessageBox.Show("You can cancel the Player Name selection only if you already have set a name inside your config-file(autoexec.cfg)", "Important Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        }
                        // The file is read again so a name inserted just above is picked up; case
                        // is kept this time, so the extracted name keeps its original casing.
                        ExistingConfigFileContents = File.ReadAllText(cfgFile).Replace("\\", String.Empty);

                        // Every ” is stripped from the extracted value before it is passed on as
                        // the player name.
                        string MOHAACName = ExtractConfigValue(ExistingConfigFileContents, "name”").Replace("”", String.Empty);
                        if (!File.Exists(mohaautoexecPath))
                        {
                            // An empty path tells ConfigFixer that mohaac_autoexec.cfg was not
                            // found.
                            mohaautoexecPath = String.Empty;
                        }

                        ConfigFixer Fix = new ConfigFixer(cfgFile, mohaautoexecPath, MOHAACName);
                        Fix.Show();
                    }
                    else
                    {
                        MessageBox.Show("Your autoexec.cfg(and mohaac_cfg.cfg) are either missing or your installation directory is wrongly set.", "Important Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
            }
            else
            {
                    MessageBox.Show("You must specify your MOH Installation directory", "MOHAAC", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void OpenDemoProtectionOptions(object sender, EventArgs e)
        {
            // Each click creates a new non-modal window, so repeated clicks open several copies.
            DemoProtectionOptions Opts = new DemoProtectionOptions();
            Opts.Show();
        }

        private void OpenUnprotectDemo(object sender, EventArgs e)
        {
            UnprotectDemo UnprotDemo = new UnprotectDemo();
            UnprotDemo.Show();
        }

        /// <summary>
        /// Returns the downloaded XML for the IP:port in MatchIdTextBox, escaped so that ":"
        /// becomes %3A; on any exception it returns an empty string, so callers cannot tell a
        /// failure from an empty reply.
        /// </summary>
        private string FetchServerInfo()
        {
            string Xml = String.Empty;
            try
            {
                WebClient wc = new WebClient();
                Xml = wc.DownloadString("http://admin.tracker.example/api/ServerInfo.php?IPPORT=" + Uri.EscapeDataString(MatchIdTextBox.Text));
                return Xml;
            }
            catch (Exception ex)
            {
                // The parts are joined with no separators between the labels.
                Log.AddLine("Message: " + ex.Message + "InnerException: " + (ex.InnerException != null ? ex.InnerException.Message : String.Empty) + "Source: " + ex.Source);
            }
            return Xml;
        }

        /// <summary>
        /// Same contract as FetchServerInfo but against the status endpoint: empty on failure, and
        /// the error goes to the log.
        /// </summary>
        private string FetchServerStatus()
        {
            string Xml = String.Empty;
            try
            {
                WebClient wc = new WebClient();
                Xml = wc.DownloadString("http://admin.tracker.example/api/ServerStatus.php?IPPORT=" + Uri.EscapeDataString(MatchIdTextBox.Text));
                return Xml;
            }
            catch (Exception ex)
            {
                Log.AddLine("Message: " + ex.Message + "InnerException: " + (ex.InnerException != null ? ex.InnerException.Message : String.Empty) + "Source: " + ex.Source);
            }
            return Xml;
        }

        /// <summary>
        /// Flips the menu check mark and saves the new state as the string "true" or "false" under
        /// DebugModeEnabledOnStartup in MOHAACCFGOptions.cfg.
        /// </summary>
        private void ToggleOverlayHotkeyOption(object sender, EventArgs e)
        {
            Config cfg = new Config() { cfgFile = "MOHAACCFGOptions.cfg" };

            if (OverlayHotkeyMenu.CheckState == CheckState.Checked)
            {
                // Checked and CheckState are set together so both properties show the same state.
                OverlayHotkeyMenu.Checked = false;
                OverlayHotkeyMenu.CheckState = CheckState.Unchecked;
                cfg.SetValue("DebugModeEnabledOnStartup", "false");
            }
            else
            {
                OverlayHotkeyMenu.Checked = true;
                OverlayHotkeyMenu.CheckState = CheckState.Checked;
                cfg.SetValue("DebugModeEnabledOnStartup", "true");
            }
        }

        private void ResetConfigForResolution(object sender, EventArgs e)
        {
            // The resolution reset is blocked for the same reason as configuring the game: the
            // game is running.
            if (state.IsGameRunning == true)
            {
                DialogResult result2 = MessageBox.Show("You can't open this window when an overlay is opened!", "Important Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (!String.IsNullOrEmpty(pathTextBox.Text))
            {
                    // Unlike ConfigureGameClick, this builds the path locally and leaves MOHAAPath
                    // unchanged.
                    string cfgFile = GetDirectoryPath(pathTextBox.Text) + "\\Main\\autoexec.cfg";
                    if (File.Exists(cfgFile))
                    {
                        FileInfo fi = new FileInfo(cfgFile);

                        // The file is changed only when it is not read-only and the user answers
                        // Yes.
                        if (!fi.IsReadOnly == true)
                        {
                            DialogResult result = MessageBox.Show("This will clear all of your custom settings; nonetheless create a backup of your mohaac_autoexec.cfg. Continue?", "Question?", MessageBoxButtons.YesNo, MessageBoxIcon.Information);

                            if (result == System.Windows.Forms.DialogResult.Yes)
                            {
                                // The old width, height and fullscreen lines are removed before
                                // new ones are inserted, so each key ends up with only one entry.
                                MOHAACFunctions.RemoveFromConfig(cfgFile, "seta r_customheight”");
                                MOHAACFunctions.RemoveFromConfig(cfgFile, "seta r_customwidth”");

                                //Setting Fullscreen to 1!
                                MOHAACFunctions.RemoveFromConfig(cfgFile, "seta r_fullscreen”");
                                InsertValueInConfig(cfgFile, "seta r_fullscreen”1”");

                                //Setting the new resolution!
                                System.Drawing.Size size = System.Windows.Forms.SystemInformation.PrimaryMonitorSize;

                                // Each size is one pixel smaller than the primary monitor:
                                // 1920x1080 gives r_customwidth 1919 and r_customheight 1079,
                                // formatted with the invariant culture.
                                InsertValueInConfig(cfgFile, "seta r_customwidth”" + (size.Width - 1).ToString(System.Globalization.CultureInfo.InvariantCulture) + "”");
                                InsertValueInConfig(cfgFile, "seta r_customheight”" + (size.Height - 1).ToString(System.Globalization.CultureInfo.InvariantCulture) + "”");

                                // The button the user clicks is not read; the changes are already
                                // saved at this point.
                                MessageBox.Show("Successfully increased the screen resolution! Please restart your game to implement the changes!", "Important Information", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                            }
                        }
                        else
                        {
                            DialogResult result = MessageBox.Show("Your autoexec isn't writable therefore this setting can't be applied. Please grant read/write access to your autoexec (special settings)", "Important Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                    else
                    {
                        DialogResult result = MessageBox.Show("The mohaac_autoexec is missing/your config files location is wrong!", "Important Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
            }
            else
            {
                MessageBox.Show("You didn't specify your moh installation directory above!", "Important Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
        }

        private void OpenCoordsOverlay(object sender, EventArgs e)
        {
            SetXYCoordsOverlay SetOverlay = new SetXYCoordsOverlay();
            SetOverlay.Show();
        }

        private void ScanOpenWindows(object sender, EventArgs e)
        {
            // EnumWindows calls InspectWindow once for each top-level window and returns only
            // after it finishes, so the local delegate stays alive for the whole enumeration; the
            // lParam passed is 0.
            EnumWindowsProc ewp = new EnumWindowsProc(InspectWindow);
            EnumWindows(ewp, 0);
        }
    }
}
