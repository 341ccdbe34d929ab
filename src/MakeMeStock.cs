/*
 * Moves files and folders that are not on fixed keep lists, or picked by the user, out of a game
 * directory and its main subfolder into backup folders under the application's startup directory.
 * MakeMeStockF does all the work in one pass: it may ask which files to keep, sets the path
 * fields, creates the backup folders, moves the root files, then the main files and folders, then
 * copies the configuration file and strips player lines from it. The stripping goes through
 * RevertMPStockConfig and then RemoveSettingLines, and the second one reads CONFIGPATH, so
 * MakeMeStockF must set that field first. Each move is logged to a text report, which is shown at
 * the end after the backup folder is opened in Explorer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace MOHAAC
{
    /// <summary>
    /// Moves non-stock files from the game directory and
    /// gamedir/main
    /// to backup folders in the application's startup directory
    /// The configuration file is copied to the backup folder and player-specific settings are removed from it
    /// </summary>
    public sealed class MakeMeStock
    {

        // Construct.
        public MakeMeStock()
        {
        }

        /// <summary>
        /// Files selected by the user that are kept in place
        /// </summary>
        private readonly List<string> PreservedFiles = new List<string>();

        /// <summary>
        /// default configuration filename for the MOHAA launcher for multiplayer
        /// </summary>
        public string CONFIGPATH = string.Empty;

        /// <summary>
        /// Destination directory for configuration file (filename: "cfgstock.cfg")
        /// The backup path is the application's startup directory as a string
        /// </summary>
        public string DestinationCONFIGSPath = string.Empty;

        /// <summary>
        /// Destination directory for main (assets/campaigns = directories)
        /// The backup path is the application's startup directory as a string
        /// </summary>
        public string DestinationMAINPath = string.Empty;

        /// <summary>
        /// Destination directory for mohaa root (configs/launcher information)
        /// The backup path is the application's startup directory as a string
        /// </summary>
        public string DestinationMOHAAPath = string.Empty;

        /// <summary>
        /// main directory as a string
        /// </summary>
        public string MAINPATH = string.Empty;

        /// <summary>
        /// installation directory for MOHAA's multiplayer
        /// </summary>
        public string MOHAAPATH = string.Empty;

        /// <summary>
        /// MOHAAPath is the game root, and all sub-paths are built by adding a backslash and a name
        /// to it. When comingFromInfixer is true, the keep-files prompt is skipped. PreservedFiles
        /// is never cleared, so names added by earlier calls on the same instance are still kept.
        /// </summary>
        public void MakeMeStockF(string MOHAAPath, bool comingFromInfixer)
        {
            if (!comingFromInfixer)
            {
                // The user is asked about extra files to keep only on a direct run, not when
                // comingFromInfixer is set.
                DialogResult dr = MessageBox.Show("Do you have any additional files that you need to keep in your MOHAA folder?", "Keep Additional Files?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    //Allow the user to select multiple files
                    OpenFileDialog f = new OpenFileDialog();
                    // Multiselect lets the user mark several files to keep in one pass through the
                    // dialog.
                    f.Multiselect = true;
                    // FileName is cleared first because the ShowDialog result is never checked. A
                    // cancelled dialog leaves FileName empty, and the test below then adds
                    // nothing.
                    f.FileName = string.Empty;
                    f.ShowDialog();
                    if (!string.IsNullOrEmpty(f.FileName))
                    {
                        foreach (string str in f.FileNames)
                        {
                            // Only the bare file name is stored, so a picked file is matched by
                            // name in both the root loop and the main loop. For example, picking
                            // C:\Game\main\mymap.pk3 keeps any file named mymap.pk3 in either
                            // folder. List.Contains compares with exact case, unlike the
                            // lowercased keep lists.
                            PreservedFiles.Add(Path.GetFileName(str));
                        }
                    }
                }
            }

            // The three source paths are kept in fields because the helper methods below read
            // CONFIGPATH rather than taking a path argument.
            MOHAAPATH = MOHAAPath;
            MAINPATH = MOHAAPATH + "\\main";
            CONFIGPATH = MOHAAPATH + "\\cfgdefault.cfg";

            // BackedUp is the shared parent of the three backup folders created next. It is made
            // first so that each later folder has a parent.
            if (!System.IO.Directory.Exists(Application.StartupPath + "\\BackedUp"))
            {
                System.IO.Directory.CreateDirectory(Application.StartupPath + "\\BackedUp");
            }

            if (!System.IO.Directory.Exists(Application.StartupPath + "\\BackedUp\\MOHAADir"))
            {
                System.IO.Directory.CreateDirectory(Application.StartupPath + "\\BackedUp\\MOHAADir");
            }

            // Destination fields are assigned only after their folders exist, so the moves below
            // never target a missing folder.
            DestinationMOHAAPath = Application.StartupPath + "\\BackedUp\\MOHAADir";

            if (!System.IO.Directory.Exists(Application.StartupPath + "\\BackedUp\\main_backup"))
            {
                System.IO.Directory.CreateDirectory(Application.StartupPath + "\\BackedUp\\main_backup");
            }

            DestinationMAINPath = Application.StartupPath + "\\BackedUp\\main_backup";

            if (!System.IO.Directory.Exists(Application.StartupPath + "\\BackedUp\\ConfigBackup"))
            {
                System.IO.Directory.CreateDirectory(Application.StartupPath + "\\BackedUp\\ConfigBackup");
            }

            // ConfigBackup holds only the single cfgstock.cfg copy made further down.
            DestinationCONFIGSPath = Application.StartupPath + "\\BackedUp\\ConfigBackup";



            // Each moved file or folder adds one line to this report, and skipped collisions add a
            // line ending in "already exists". Files that match a keep list add nothing.
            StringBuilder report = new StringBuilder();
            report.AppendLine("Welcome to the Backup Report for [Call of Duty]");
            {
                // Only top-level files of the game root are looked at here. Subfolders of the root
                // are left in place, and main is handled in its own block below.
                DirectoryInfo dir = new DirectoryInfo(MOHAAPATH);

                foreach (FileInfo fil in dir.GetFiles())
                {
                    // Each nested test is one entry of the root keep list, compared against the
                    // lowercased name, so case is ignored. A file stays where it is if it matches
                    // any entry. It is moved only if it passes every test.
                    if (fil.Name.ToLower() != "mohaa.exe")
                    {
                        if (fil.Name.ToLower() != "punkbuster.cfg")
                        {
                            if (fil.Name.ToLower() != "punkbuster.exe")
                            {
                                if (fil.Name.ToLower() != "videosettings.cfg")
                                {
                                    if (fil.Name.ToLower() != "readmeru.rtf")
                                    {
                                        if (fil.Name.ToLower() != "readme.txt")
                                        {
                                            if (fil.Name.ToLower() != "readmede.txt")
                                            {
                                                if (fil.Name.ToLower() != "readmefr.txt")
                                                {
                                                    if (fil.Name.ToLower() != "readmeit.txt")
                                                    {
                                                        if (fil.Name.ToLower() != "mohtweak.cfg")
                                                        {
                                                            if (fil.Name.ToLower() != "readmeru.txt")
                                                            {
                                                                if (fil.Name.ToLower() != "zerorank.pk3")
                                                                {
                                                                    if (fil.Name.ToLower() != "mohinfixermp.exe")
                                                                    {
                                                                        if (fil.Name.ToLower() != "mohinfixersp.exe")
                                                                        {
                                                                            if (fil.Name.ToLower() != "stocksp.exe")
                                                                            {
                                                                                if (fil.Name.ToLower() != "binkw32.dll")
                                                                                {
                                                                                    if (fil.Name.ToLower() != "binkw32-orig.dll")
                                                                                    {
                                                                                        // Files the user picked in the dialog are also left
                                                                                        // in place. This check is case-sensitive.
                                                                                        if (!PreservedFiles.Contains(fil.Name))
                                                                                        {
                                                                                            // An existing backup with the same name is never
                                                                                            // overwritten. The file stays in the game folder,
                                                                                            // and the report says it already exists. Without
                                                                                            // this check, MoveTo would throw on the collision.
                                                                                            if (!System.IO.File.Exists(DestinationMOHAAPath + "\\" + fil.Name))
                                                                                            {
                                                                                                // There is no try block around the moves, so an
                                                                                                // exception here (for example a locked file) leaves
                                                                                                // MakeMeStockF before the config step and before the
                                                                                                // report is shown. Files moved up to that point stay
                                                                                                // in the backup folder.
                                                                                                fil.MoveTo(DestinationMOHAAPath + "\\" + fil.Name);
                                                                                                // Only the name is logged. The report tells the user
                                                                                                // the backup location once, near the end.
                                                                                                report.AppendLine(fil.Name);
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                report.AppendLine(fil.Name + " already exists");
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                //Clear main directory
                report.AppendLine("Files in ~/Main Directory Processed ");
                {
                    // Same pass as for the root, but over the top-level files of main, using a
                    // longer keep list of archives and configuration files.
                    DirectoryInfo mainDir = new DirectoryInfo(MAINPATH);
                    //Move each file to backup directory
                    foreach (FileInfo fil in mainDir.GetFiles())
                    {
                        // As in the root loop, the lowercased name must differ from every entry
                        // for the file to be moved. A name matching any entry stays in main.
                        if (fil.Name.ToLower() != "mp_dm.pk3")
                        {
                            if (fil.Name.ToLower() != "mp_houses.pk3")
                            {
                                if (fil.Name.ToLower() != "ent-addpak-1.197.pk3")
                                {
                                    if (fil.Name.ToLower() != "mp_vot026_aeroscout.pk3")
                                    {
                                        if (fil.Name.ToLower() != "server-beta1")
                                        {
                                            if (fil.Name.ToLower() != "autoexec.cfg")
                                            {
                                                if (fil.Name.ToLower() != "cfgdefault.cfg")
                                                {
                                                    if (fil.Name.ToLower() != "moh_easylocalhost-v10.cfg")
                                                    {
                                                        if (fil.Name.ToLower() != "moh_lo_options-v1.6.cfg")
                                                        {
                                                            if (fil.Name.ToLower() != "server_wmod.cfg")
                                                            {
                                                                if (fil.Name.ToLower() != "server_tdm-v076.cfg")
                                                                {
                                                                    if (fil.Name.ToLower() != "moh_localhostnobots.cfg")
                                                                    {
                                                                        if (fil.Name.ToLower() != "moh_tdm_dev_servers_v102.cfg")
                                                                        {
                                                                            if (fil.Name.ToLower() != "sp_mohdm1.pk3")
                                                                            {
                                                                                if (fil.Name.ToLower() != "sp_mohdm1_lodfix.pk3")
                                                                                {
                                                                                    if (fil.Name.ToLower() != "zz-mohpk1.pk3")
                                                                                    {
                                                                                        if (fil.Name.ToLower() != "zz-mohpk2.pk3")
                                                                                        {
                                                                                            if (fil.Name.ToLower() != "zz-mohpk3.pk3")
                                                                                            {
                                                                                                if (fil.Name.ToLower() != "zz-mohpk4.pk3")
                                                                                                {
                                                                                                    if (fil.Name.ToLower() != "zz-mohpk5.pk3")
                                                                                                    {
                                                                                                        if (fil.Name.ToLower() != "zz-mohpk6.pk3")
                                                                                                        {
                                                                                                            if (fil.Name.ToLower() != "zz-mohpk5.pk3")
                                                                                                            {
                                                                                                                // User-picked names are kept here as well, so a name
                                                                                                                // picked once applies to both folders.
                                                                                                                if (!PreservedFiles.Contains(fil.Name))
                                                                                                                {
                                                                                                                    // If the name already exists in main_backup, the
                                                                                                                    // file is left in main and reported instead of being
                                                                                                                    // moved.
                                                                                                                    if (!System.IO.File.Exists(DestinationMAINPath + "\\" + fil.Name))
                                                                                                                    {
                                                                                                                        // The file is moved, not copied, so main loses it
                                                                                                                        // and the backup folder gains it.
                                                                                                                        fil.MoveTo(DestinationMAINPath + "\\" + fil.Name);
                                                                                                                        report.AppendLine(fil.Name);
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        // Listed in the report so the user can see which
                                                                                                                        // files are still in main because of a name
                                                                                                                        // collision.
                                                                                                                        report.AppendLine(fil.Name + " already exists");
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //Move main subfolders to backup directory, except the stock ones
                    foreach (DirectoryInfo direc in mainDir.GetDirectories())
                    {
                        // Subfolders of main are checked against their own keep list by lowercased
                        // name. Folders that are not listed are moved whole into main_backup. A
                        // folder named backedup is excluded, so a backup folder inside main is not
                        // moved into itself.
                        if (direc.Name.ToLower() != "animations_mp")
                        {
                            if (direc.Name.ToLower() != "exe")
                            {
                                if (direc.Name.ToLower() != "gamex86")
                                {
                                    if (direc.Name.ToLower() != "mondo/menu/menu")
                                    {
                                        if (direc.Name.ToLower() != "resource")
                                        {
                                            if (direc.Name.ToLower() != "ui")
                                            {
                                                if (direc.Name.ToLower() != "nocracktro")
                                                {
                                                    if (direc.Name.ToLower() != "backedup")
                                                    {
                                                        // DirectoryInfo.MoveTo moves the whole tree. A
                                                        // folder with the same name already in main_backup
                                                        // blocks the move, and the report notes it instead.
                                                        if (!System.IO.Directory.Exists(DestinationMAINPath + "\\" + direc.Name))
                                                        {
                                                            direc.MoveTo(DestinationMAINPath + "\\" + direc.Name);
                                                            // Folder lines carry the prefix "Folder", which sets
                                                            // them apart from file lines in the same report.
                                                            report.AppendLine("Folder "+direc.Name);
                                                        }
                                                        else
                                                        {
                                                            report.AppendLine("Folder "+direc.Name + " already exists");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //Copy configuration file to backup dir
                    {
                        // This runs only if a file is still at CONFIGPATH at this point. The root
                        // keep list above has no entry for cfgdefault.cfg, so the file remains
                        // only if the user preserved it or a same-named backup in MOHAADir blocked
                        // its move.
                        if (System.IO.File.Exists(this.CONFIGPATH))
                        {
                            // IsReadOnly on this FileInfo decides whether the original may later
                            // be rewritten by RevertMPStockConfig.
                            FileInfo mhcconfig = new FileInfo(this.CONFIGPATH);
                            // backedUp stays false when the file is read-only or when cfgstock.cfg
                            // already exists in ConfigBackup. Either case leads to the warning
                            // below.
                            bool backedUp = false;
                            //Check if file read-only
                            if (!mhcconfig.IsReadOnly)
                            {
                                //Check if file exists in destination dir
                                if (!System.IO.File.Exists(DestinationCONFIGSPath + "\\cfgstock.cfg"))
                                {
                                    //Check if a backup file is present
                                    if (System.IO.File.Exists(DestinationCONFIGSPath + "\\cfgstock.cfg"))
                                    {
                                        FileInfo configmpconfig = new FileInfo(DestinationCONFIGSPath + "\\cfgstock.cfg");
                                        //Delete the existing backup to be able to copy current file
                                        if (!configmpconfig.IsReadOnly)
                                        {
                                            System.IO.File.Delete(DestinationCONFIGSPath + "\\cfgstock.cfg");
                                        }
                                    }
                                    //Backup file to BackedUp\\ConfigBackup
                                    System.IO.File.Copy(this.CONFIGPATH, DestinationCONFIGSPath + "\\cfgstock.cfg");
                                    // The original is stripped only after the copy is made, so
                                    // cfgstock.cfg keeps the player's name, rate and similar
                                    // lines, while the game's own file loses them.
                                    RevertMPStockConfig(this.CONFIGPATH);
                                    // Logged only on this path, so the report shows whether the
                                    // configuration backup was actually made.
                                    report.AppendLine("MP Configuration File");
                                    backedUp = true;
                                }
                            }
                            // The warning appears only when the configuration file exists but was
                            // not backed up. A missing file gives no message, because the outer
                            // check skips this whole block.
                            if (!backedUp)
                            {
                                MessageBox.Show("There was either no configuration found for 'Medal of Honor Allied Assault'\nor the configuration file is using default settings\n\n" +
                                                "Please run MOHAA Multiplayer then close afterwards\n\nThis means after you uninstall this Cracktro the configuration file will be there", "No configuration was found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        }
                    }

                    // The backup location is added once at the end rather than on every file line.
                    report.AppendLine("You can find the files that were relocated into\n" + Application.StartupPath + "\\BackedUp");

                        // The backup folder is opened in Explorer, found through the windir
                        // environment variable, so the user can see the moved files. This happens
                        // before the report is shown.
                        string backupFolder = Application.StartupPath + "\\BackedUp";
                        string windowsFolder = System.Environment.GetEnvironmentVariable("windir");
                        Process explorer = new Process();
                        explorer.StartInfo.FileName = windowsFolder + "\\explorer.exe";
                        explorer.StartInfo.Arguments = backupFolder;
                        explorer.Start();

                    // The Report object is built from the full accumulated text and shown last,
                    // after all moves and the configuration step are done.
                    Report ret = new Report(report.ToString());
                    ret.Show();
                }
            }
        }

        /// <summary>
        /// Reads the configuration file and collects which of four player-specific setting prefixes
        /// occur in it. It then calls RemoveSettingLines once per match, and that call rereads and
        /// rewrites CONFIGPATH each time. The File argument is used only for this first read.
        /// </summary>
        private void RevertMPStockConfig(string File)
        {
            // The empty catch swallows any read or write error. A failed cleanup therefore never
            // stops MakeMeStockF, and the backup copy has already been made by then.
            try
            {
                if (System.IO.File.Exists(File))
                {
                    // The whole file is read at once. The text is split on '\n' only, so lines
                    // from a CRLF file keep a trailing '\r'. That does not affect the Contains
                    // tests below.
                    string value = System.IO.File.ReadAllText(File);
                    //Remove Playname, Rate, Snaps, etc from multiplayer server
                    List<string> ConfigContents = new List<string>(new string[] { "seta snaps", "seta sex", "seta rate", "seta name" });
                    List<string> matches = new List<string>();
                    // Every line is tested against all four prefixes, so one line can add more
                    // than one entry to matches.
                    foreach (string val in value.Split('\n'))
                    {
                        ConfigContents.ForEach(s =>
                        {
                            // Matching is a lowercased substring test, so a line such as "SETA
                            // Name \"Player\"" matches the entry "seta name".
                            if (val.ToLower().Contains(s.ToLower()))
                            {
                                // A line that also contains "set cg_subtitles" is never counted,
                                // even if it holds one of the prefixes.
                                if (!val.ToLower().Contains("set cg_subtitles".ToLower()))
                                {
                                    // The prefix is stored, not the line. Two lines with "seta
                                    // name" add "seta name" twice, and the second call to
                                    // RemoveSettingLines then finds nothing left to remove.
                                    matches.Add(s);
                                }
                            }
                        });
                    }

                    // Each entry triggers a full read and rewrite of the file, one after another,
                    // so later calls see the result of earlier ones.
                    foreach (string match in matches)
                    {
                        RemoveSettingLines(match);
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Removes every line of the file at CONFIGPATH that contains setting (ignoring case) and
        /// is shorter than 75 characters, then writes the result back to the same file.
        /// </summary>
        private void RemoveSettingLines(string setting)
        {
            try
            {
                // The path comes from the CONFIGPATH field, not from the caller, so MakeMeStockF
                // must have set it before this runs.
                string path = CONFIGPATH;
                string value = string.Empty;
                if (System.IO.File.Exists(path))
                {
                    value = System.IO.File.ReadAllText(path);
                }
                else
                {
                    // A missing file is not an error here. The method simply returns, leaving
                    // nothing to change.
                    return;
                }

                // The array from Split is made once from the text as first read. Reassigning value
                // inside the loop does not change which lines are visited.
                foreach (string line in value.Split('\n'))
                {
                    // Letter case is ignored, as when the settings were found.
                    if (line.ToLower().Contains(setting.ToLower()))
                    {
                        // Lines of 75 characters or more are left in place even when they match.
                        // For example, "seta name \"Player\"\r" has 19 characters and is removed.
                        if (line.Length < 75)
                        {
                            // Replace removes every occurrence of this exact line text anywhere in
                            // the file, but not the '\n' after it, so an empty line remains. For
                            // example, "a\nseta rate 25000\r\nb" becomes "a\n\nb".
                            value = value.Replace(line, string.Empty);
                        }
                    }
                }

                // If the text is empty after the removals, nothing is written, and the file on
                // disk keeps its earlier contents.
                if (!string.IsNullOrEmpty(value))
                {
                    // StreamWriter with only a path overwrites the file and writes UTF-8 without a
                    // byte order mark. The using block closes the file before the next
                    // RemoveSettingLines call reads it again.
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(path))
                    {
                        sw.Write(value);
                    }
                }
            }
            catch
            {

            }
        }
    }
}
