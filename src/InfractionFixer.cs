/*
 * A form that checks the files in the folder at MOHAAPath, and in one subfolder beneath it,
 * against lists of accepted hash strings, and fetches replacements for files that match none of
 * them. FixFiles walks the top folder and CheckFiles walks the subfolder; each matches a file by
 * lowercased name against a fixed list, compares the uppercased result of
 * MOHAACFunctions.GetMD5HashFromFile, and on a mismatch runs a Downloader dialog before moving to
 * the next file. Files whose names are not recognised are reported in rtb_main through
 * PrintInfraction unless the user has added them to SafeFiles, which openButton fills and the list
 * box context menu trims. Clicking bt_Close runs FixFiles, then CheckFiles, then
 * MakeMeStock.MakeMeStockF, all on the UI thread, with MOHAAPath from the constructor shared by
 * every step.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Support;

namespace MOHAAC
{
	/// <summary>
	/// Description of InfractionFixer.
	/// </summary>
	public sealed class InfractionFixer : Form
	{
        /// <summary>
        /// Owns contextMenuStrip1, which is created with this container, so disposing the container
        /// in Dispose also disposes the menu.
        /// </summary>
        private IContainer components;
        private GroupBox groupBox2;
        private Button bt_Close;
        /// <summary>
        /// Log view: every status line from both scans is appended here by PrintInfraction, and
        /// FixInfractionsLoad sets its opening text.
        /// </summary>
        private RichTextBox rtb_main;
        private OpenFileDialog openFileDialog1;
        private Button openButton;
        /// <summary>
        /// Read only at the end of CheckFiles; when ticked, one file under MOHAAPath is deleted and
        /// replaced with a copy from the application folder.
        /// </summary>
        private CheckBox cbSetusCoreDDS;
        private GroupBox groupBox1;
        private GroupBox groupBox3;
        /// <summary>
        /// Mirrors SafeFiles: openButton_Click adds each name to both, and the context menu handler
        /// removes the selected name from both.
        /// </summary>
        private ListBox listBox1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem removeFileToolStripMenuItem;
        public int indexOfSearchText;
        public int start;

		/// <summary>
		/// The path is later joined to other pieces with plain string concatenation rather than
		/// Path.Combine, so whether the joined paths carry a separator depends on how the value
		/// passed in ends and on the decoded pieces.
		/// </summary>
		public InfractionFixer(string MOHAAPATH)
		{
            // Field initializers run before the constructor body, so the string.Empty default on
            // MOHAAPath is always replaced here, before InitializeComponent runs.
            MOHAAPath = MOHAAPATH;
			InitializeComponent();   
		}
        /// <summary>
        /// Base folder for every scan, download target and file copy in this form.
        /// </summary>
        public string MOHAAPath = string.Empty;
        /// <summary>
        /// Bare file names with no directory, taken from the open dialog's SafeFileNames; both
        /// scans test them with List.Contains against FileInfo.Name, which is an exact,
        /// case-sensitive match. Duplicates are not filtered out.
        /// </summary>
        public List<string> SafeFiles = new List<string>();

        /// <summary>
        /// Releases the component container only on an explicit dispose (disposing is true), not
        /// when called from a finalizer, then lets the base Form release the window and its
        /// controls.
        /// </summary>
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

        /// <summary>
        /// Builds the layout and wires events: openButton.Click adds names to SafeFiles,
        /// bt_Close.Click runs the scans, the context menu item removes a safe name, and Load seeds
        /// the log text. Multiselect on openFileDialog1 is what lets openButton_Click take several
        /// names from one dialog. Control names and captions come from
        /// ResourceStrings.DecodeString, so the visible text is not written out here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfractionFixer));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rtb_main = new System.Windows.Forms.RichTextBox();
            this.cbSetusCoreDDS = new System.Windows.Forms.CheckBox();
            this.openButton = new System.Windows.Forms.Button();
            this.bt_Close = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.removeFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rtb_main);
            this.groupBox2.Location = new System.Drawing.Point(14, 12);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.groupBox2.Name = ResourceStrings.DecodeString(885);
            this.groupBox2.Padding = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.groupBox2.Size = new System.Drawing.Size(373, 289);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = ResourceStrings.DecodeString(12413);
            this.groupBox2.Enter += new System.EventHandler(this.groupBox2_Enter);
            // 
            // rtb_main
            // 
            this.rtb_main.BackColor = System.Drawing.Color.LightSteelBlue;
            this.rtb_main.Location = new System.Drawing.Point(7, 30);
            this.rtb_main.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rtb_main.Name = ResourceStrings.DecodeString(2340);
            this.rtb_main.Size = new System.Drawing.Size(357, 245);
            this.rtb_main.TabIndex = 4;
            this.rtb_main.Text = "";
            // 
            // cbSetusCoreDDS
            // 
            this.cbSetusCoreDDS.AutoSize = true;
            this.cbSetusCoreDDS.Location = new System.Drawing.Point(42, 30);
            this.cbSetusCoreDDS.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbSetusCoreDDS.Name = ResourceStrings.DecodeString(12446);
            this.cbSetusCoreDDS.Size = new System.Drawing.Size(192, 21);
            this.cbSetusCoreDDS.TabIndex = 6;
            this.cbSetusCoreDDS.Text = ResourceStrings.DecodeString(12479);
            this.cbSetusCoreDDS.UseVisualStyleBackColor = true;
            // 
            // openButton
            // 
            this.openButton.Font = new System.Drawing.Font(ResourceStrings.DecodeString(213), 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.openButton.Location = new System.Drawing.Point(42, 57);
            this.openButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.openButton.Name = ResourceStrings.DecodeString(75);
            this.openButton.Size = new System.Drawing.Size(195, 53);
            this.openButton.TabIndex = 5;
            this.openButton.Text = ResourceStrings.DecodeString(12528);
            this.openButton.UseVisualStyleBackColor = true;
            this.openButton.Click += new System.EventHandler(this.openButton_Click);
            // 
            // bt_Close
            // 
            this.bt_Close.Location = new System.Drawing.Point(295, 306);
            this.bt_Close.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.bt_Close.Name = ResourceStrings.DecodeString(1);
            this.bt_Close.Size = new System.Drawing.Size(129, 41);
            this.bt_Close.TabIndex = 3;
            this.bt_Close.Text = ResourceStrings.DecodeString(12581);
            this.bt_Close.UseVisualStyleBackColor = true;
            this.bt_Close.Click += new System.EventHandler(this.bt_Close_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Multiselect = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.openButton);
            this.groupBox1.Controls.Add(this.cbSetusCoreDDS);
            this.groupBox1.Location = new System.Drawing.Point(393, 12);
            this.groupBox1.Name = ResourceStrings.DecodeString(961);
            this.groupBox1.Size = new System.Drawing.Size(293, 131);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = ResourceStrings.DecodeString(2325);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.listBox1);
            this.groupBox3.Location = new System.Drawing.Point(394, 149);
            this.groupBox3.Name = ResourceStrings.DecodeString(12592);
            this.groupBox3.Size = new System.Drawing.Size(293, 151);
            this.groupBox3.TabIndex = 9;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = ResourceStrings.DecodeString(12611);
            // 
            // listBox1
            // 
            this.listBox1.ContextMenuStrip = this.contextMenuStrip1;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 16;
            this.listBox1.Location = new System.Drawing.Point(39, 21);
            this.listBox1.Name = ResourceStrings.DecodeString(1900);
            this.listBox1.Size = new System.Drawing.Size(217, 116);
            this.listBox1.TabIndex = 0;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.removeFileToolStripMenuItem});
            this.contextMenuStrip1.Name = ResourceStrings.DecodeString(2511);
            this.contextMenuStrip1.Size = new System.Drawing.Size(160, 50);
            // 
            // removeFileToolStripMenuItem
            // 
            this.removeFileToolStripMenuItem.Name = ResourceStrings.DecodeString(12638);
            this.removeFileToolStripMenuItem.Size = new System.Drawing.Size(159, 24);
            this.removeFileToolStripMenuItem.Text = ResourceStrings.DecodeString(12667);
            this.removeFileToolStripMenuItem.Click += new System.EventHandler(this.removeFileToolStripMenuItem_Click);
            // 
            // InfractionFixer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(717, 358);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.bt_Close);
            this.Controls.Add(this.groupBox2);
            this.Font = new System.Drawing.Font(ResourceStrings.DecodeString(213), 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(ResourceStrings.DecodeString(1027))));
            this.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.MaximizeBox = false;
            this.Name = ResourceStrings.DecodeString(12690);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = ResourceStrings.DecodeString(12413);
            this.Load += new System.EventHandler(this.FixInfractionsLoad);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Scans only the top level of MOHAAPath, since GetFiles is not recursive, and handles each
        /// file by the first branch whose name matches. Every named branch prints a start line,
        /// hashes the file and either prints a pass line or prints a failure line and runs a
        /// Downloader. Names outside the list, the five skipped names and SafeFiles are reported as
        /// unknown.
        /// </summary>
        private void FixFiles()
        {
            // The branches below pick entries by position, so the order of this fourteen-entry
            // list ties each name to its set of accepted hashes; inserting or reordering an entry
            // moves a name onto another branch's hashes.
            string[] CheckFileList  = {
                ResourceStrings.DecodeString(3918),
                ResourceStrings.DecodeString(12721),
                ResourceStrings.DecodeString(4062),
                ResourceStrings.DecodeString(12748),
                ResourceStrings.DecodeString(4102),
                ResourceStrings.DecodeString(12767),
                ResourceStrings.DecodeString(4249),
                ResourceStrings.DecodeString(4303),
                ResourceStrings.DecodeString(12800),
                ResourceStrings.DecodeString(3966),
                ResourceStrings.DecodeString(12819),
                ResourceStrings.DecodeString(4121),
                ResourceStrings.DecodeString(4274),
                ResourceStrings.DecodeString(4013)
            };

            // If this folder does not exist, GetFiles throws; nothing here catches it, so the
            // exception leaves FixFiles and bt_Close_Click never reaches CheckFiles or
            // MakeMeStockF.
            string patch = MOHAAPath;
            DirectoryInfo info = new DirectoryInfo(patch);
            // Files are handled one at a time, and a download for one file finishes before the
            // next file's name is even compared.
            foreach (FileInfo file in info.GetFiles())
            {
                // Both sides are lowercased with the current culture, so the on-disk name matches
                // the list entry whatever its case; the else-if chain means the first matching
                // index wins.
                if (file.Name.ToLower() == CheckFileList[0].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(12844));
                    // The hash string is uppercased before comparison, and each accepted value is
                    // compared with != as it stands, so an accepted value only matches if it is
                    // stored in uppercase.
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // This name has a single accepted hash; any other value, including an empty
                    // one, counts as a mismatch.
                    if (md5 != ResourceStrings.DecodeString(12891))
                    {
                        PrintInfraction(ResourceStrings.DecodeString(12956));
                        // This branch builds its own source string and target path and does not
                        // use the shared DecodeString(13547) plus name pattern of the later
                        // branches. The form is disposed right after ShowDialog returns, because a
                        // form shown modally is not disposed when it closes.
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13001), MOHAAPath + ResourceStrings.DecodeString(13086), false);
                        DialogResult r = frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        // Pass path: only a message is printed and the file on disk is left
                        // untouched.
                        PrintInfraction(ResourceStrings.DecodeString(13109));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[1].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(13144));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Five accepted hashes: the chained != tests joined by && are true only when
                    // the hash equals none of them. For example, if the hash equals the third
                    // value, that test is false, the whole condition is false and the else branch
                    // prints the pass message.
                    if (md5 != ResourceStrings.DecodeString(13197) && md5 != ResourceStrings.DecodeString(13262) && md5 != ResourceStrings.DecodeString(13327) && md5 != ResourceStrings.DecodeString(13392) && md5 != ResourceStrings.DecodeString(13457))
                    {
                        // From here on, a failure message is the file name followed by a decoded
                        // suffix; this branch and the next use DecodeString(13522), the later ones
                        // DecodeString(14040).
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(13522));
                        // Shared download pattern: the source is DecodeString(13547) plus the
                        // lowercased name, while the target is MOHAAPath plus DecodeString(4328)
                        // plus the name in its on-disk case, so the replacement lands over the
                        // same file.
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(4328) + file.Name, false);
                        DialogResult r = frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(ResourceStrings.DecodeString(13612));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[2].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(13653));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Three accepted hashes; a download is started only when the hash equals none
                    // of the three.
                    if (md5 != ResourceStrings.DecodeString(13700) && md5 != ResourceStrings.DecodeString(13765) && md5 != ResourceStrings.DecodeString(13830))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(13522));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(4328) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(ResourceStrings.DecodeString(13895));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[3].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(13930));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // One accepted hash for this name.
                    if (md5 != ResourceStrings.DecodeString(13975))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14040));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(4328) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        // Pass message built from the file name and DecodeString(14061); the same
                        // suffix is reused for pass lines in the later branches of both scans.
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[4].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14076));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // One accepted hash; a mismatch prints the shared failure suffix and downloads
                    // over the file in place.
                    if (md5 != ResourceStrings.DecodeString(14121))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14040));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(4328) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(ResourceStrings.DecodeString(14186));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[5].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14219));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Two accepted hashes; either one lets the file pass.
                    if ((md5 != ResourceStrings.DecodeString(14278)) && (md5 != ResourceStrings.DecodeString(14343)))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14040));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(4328) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(ResourceStrings.DecodeString(14408));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[6].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14455));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Three accepted hashes; the extra parentheses do not change the logic of the
                    // chained && tests.
                    if ((md5 != ResourceStrings.DecodeString(14506)) && (md5 != ResourceStrings.DecodeString(14571)) && (md5 != ResourceStrings.DecodeString(14636)))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14040));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(4328) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(ResourceStrings.DecodeString(14701));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[7].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14740));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // One accepted hash for this entry.
                    if (md5 != ResourceStrings.DecodeString(14791))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14040));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(4328) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(ResourceStrings.DecodeString(14856));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[8].ToLower())
                {
                    // Entries 8 to 13 print a generic start line built around the file name
                    // instead of a fixed message per file.
                    PrintInfraction(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Unlike every other entry, the accepted hash here comes from
                    // Form1.GetExpectedMd5 at run time, uppercased so both sides of the comparison
                    // use the same case.
                    if (md5 != Form1.GetExpectedMd5().ToUpper())
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14040));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(4328) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[9].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // One accepted hash, compared the same way as the fixed entries above.
                    if (md5 != ResourceStrings.DecodeString(14923))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14040));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(4328) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[10].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // One accepted hash for entry 10.
                    if (md5 != ResourceStrings.DecodeString(14988))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14040));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(4328) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[11].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Two accepted hashes for entry 11; matching either one counts as a pass.
                    if ((md5 != ResourceStrings.DecodeString(15053)) && (md5 != ResourceStrings.DecodeString(15118)))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14040));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(4328) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[12].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Two accepted hashes for entry 12.
                    if ((md5 != ResourceStrings.DecodeString(15183)) && (md5 != ResourceStrings.DecodeString(15248)))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14040));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(4328) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[13].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Last named entry, with one accepted hash; names that miss all fourteen
                    // entries fall through to the silent skips and then to the unknown-file
                    // report.
                    if (md5 != ResourceStrings.DecodeString(15313))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14040));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(4328) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower().Equals(ResourceStrings.DecodeString(4189))) { }
                else if (file.Name.ToLower().Equals(ResourceStrings.DecodeString(3899))) { }
                else if (file.Name.ToLower().Equals(ResourceStrings.DecodeString(4121))) { }
                else if (file.Name.ToLower().Equals(ResourceStrings.DecodeString(3966))) { }
                else if (file.Name.ToLower().Equals(ResourceStrings.DecodeString(15378))) { }
                else
                {
                    // Reached only for names matching none of the entries and none of the silent
                    // skips. Because Contains is case-sensitive on file.Name, a safe entry
                    // "Notes.txt" does not cover a file on disk named "notes.txt", which would
                    // still be reported.
                    if (!SafeFiles.Contains(file.Name))
                    {
                        // Unknown files are only reported; nothing is deleted or downloaded for
                        // them.
                        PrintInfraction(ResourceStrings.DecodeString(15407) + file.Name + ResourceStrings.DecodeString(15440));
                    }
                }

            }

        }
        
        /// <summary>
        /// Appends text exactly as given, with no line break added, so any separation between lines
        /// has to come from the strings the callers pass in. Called off the UI thread, it re-enters
        /// itself on the UI thread through Invoke; on the UI thread it updates the box directly.
        /// Any exception is shown in an error message box and not rethrown, so a failed log line
        /// never stops a scan.
        /// </summary>
        private void PrintInfraction(string text)
        {
            try
            {
                // InvokeRequired is true when the caller's thread did not create the control;
                // Invoke then blocks until the UI thread has run the delegate with the same text.
                if (this.rtb_main.InvokeRequired)
                {
                    UpdateTextHandler d = new UpdateTextHandler(PrintInfraction);
                    this.rtb_main.Invoke(d, new object[] { text });
                }
                else
                {
                    // Assigning Text replaces the whole contents with the old text plus the new
                    // piece, which also resets the selection, hence the two steps below.
                    rtb_main.Text += text;
                    // Putting the caret at the end and then scrolling to it keeps the newest line
                    // visible after each append.
                    rtb_main.SelectionStart = rtb_main.TextLength;
                    rtb_main.ScrollToCaret();
                }
            }
            catch (Exception xc)
            {
                // The message joins the exception message, the inner exception message (an empty
                // string when there is none) and the exception source, with decoded separators
                // between them.
                MessageBox.Show(ResourceStrings.DecodeString(3156) + xc.Message + ResourceStrings.DecodeString(3203) + (xc.InnerException != null ? xc.InnerException.Message : string.Empty) + ResourceStrings.DecodeString(3238) + xc.Source, ResourceStrings.DecodeString(3257), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Matches PrintInfraction's signature so the method can be wrapped and passed to
        /// Control.Invoke.
        /// </summary>
        private delegate void UpdateTextHandler(string newText);
        /// <summary>
        /// Runs the same name-match, hash and download pattern as FixFiles over a subfolder of
        /// MOHAAPath with twenty-one entries, where one entry is tested by content instead of hash.
        /// It then reports subfolders whose names are not on an eight-name list, and finally, if
        /// the checkbox is ticked, replaces one file with a copy from the application folder.
        /// </summary>
        private void CheckFiles()
        {
            // As in FixFiles, each branch below picks its entry by index, so the order here
            // decides which accepted hashes belong to which name.
            string[] CheckFileList  = {
                ResourceStrings.DecodeString(15537),
                ResourceStrings.DecodeString(15554),
                ResourceStrings.DecodeString(15571),
                ResourceStrings.DecodeString(15588),
                ResourceStrings.DecodeString(15605),
                ResourceStrings.DecodeString(15622),
                ResourceStrings.DecodeString(15639),
                ResourceStrings.DecodeString(4557),
                ResourceStrings.DecodeString(4597),
                ResourceStrings.DecodeString(4532),
                ResourceStrings.DecodeString(4576),
                ResourceStrings.DecodeString(4620),
                ResourceStrings.DecodeString(15656),
                ResourceStrings.DecodeString(15677),
                ResourceStrings.DecodeString(15698),
                ResourceStrings.DecodeString(4766),
                ResourceStrings.DecodeString(15723),
                ResourceStrings.DecodeString(15744),
                ResourceStrings.DecodeString(15765),
                ResourceStrings.DecodeString(15786),
                ResourceStrings.DecodeString(15807)
            };

            // The subfolder path is MOHAAPath with a decoded suffix appended directly; GetFiles
            // and GetDirectories below both use this DirectoryInfo.
            string patch = MOHAAPath + ResourceStrings.DecodeString(3572);
            DirectoryInfo info = new DirectoryInfo(patch);
            // Non-recursive: only files directly in the subfolder are checked here; nested folders
            // are handled only by the name check after this loop.
            foreach (FileInfo file in info.GetFiles())
            {
                // Case-insensitive on both sides, as in FixFiles; the first matching index wins.
                if (file.Name.ToLower() == CheckFileList[0].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(15828));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Three accepted hashes; a download happens only when the hash equals none of
                    // them.
                    if ((md5 != ResourceStrings.DecodeString(15871)) && (md5 != ResourceStrings.DecodeString(15936)) && (md5 != ResourceStrings.DecodeString(16001)))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        // Downloads in this method target MOHAAPath plus DecodeString(16252) plus
                        // the file name, a different middle piece from the DecodeString(4328) used
                        // in FixFiles, while the source pattern is the same.
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        // This entry reports a pass with the shared name-plus-suffix form; entries
                        // 1 to 10 use their own fixed messages instead.
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[1].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(16265));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Two accepted hashes for entry 1.
                    if ((md5 != ResourceStrings.DecodeString(16308)) && (md5 != ResourceStrings.DecodeString(16373)))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        // Fixed pass message for entry 1; the file is left as is.
                        PrintInfraction(ResourceStrings.DecodeString(16438));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[2].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(16469));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Three accepted hashes for entry 2.
                    if ((md5 != ResourceStrings.DecodeString(16512)) && (md5 != ResourceStrings.DecodeString(16577)) && (md5 != ResourceStrings.DecodeString(16642)))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(ResourceStrings.DecodeString(16707));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[3].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(16738));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // One accepted hash for entry 3.
                    if (md5 != ResourceStrings.DecodeString(16781))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(ResourceStrings.DecodeString(16846));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[4].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(16877));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // One accepted hash for entry 4.
                    if (md5 != ResourceStrings.DecodeString(16920))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(ResourceStrings.DecodeString(16985));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[5].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(17016));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Three accepted hashes for entry 5.
                    if ((md5 != ResourceStrings.DecodeString(17059)) && (md5 != ResourceStrings.DecodeString(17124)) && (md5 != ResourceStrings.DecodeString(17189)))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(ResourceStrings.DecodeString(17254));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[6].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(17285));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // One accepted hash for entry 6.
                    if (md5 != ResourceStrings.DecodeString(17328))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(ResourceStrings.DecodeString(17393));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[7].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(17424));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Two accepted hashes for entry 7.
                    if ((md5 != ResourceStrings.DecodeString(17469)) && (md5 != ResourceStrings.DecodeString(17534)))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(ResourceStrings.DecodeString(17599));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[8].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(17632));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Two accepted hashes for entry 8, written without the extra parentheses; the
                    // logic is the same.
                    if (md5 != ResourceStrings.DecodeString(17681) && md5 != ResourceStrings.DecodeString(17746))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(ResourceStrings.DecodeString(17811));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[9].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(17848));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Two accepted hashes for entry 9.
                    if ((md5 != ResourceStrings.DecodeString(17899)) && (md5 != ResourceStrings.DecodeString(17964)))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(ResourceStrings.DecodeString(18029));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[10].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(18068));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // One accepted hash for entry 10, the last entry with its own fixed pass
                    // message.
                    if (md5 != ResourceStrings.DecodeString(18115))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(ResourceStrings.DecodeString(18180));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[11].ToLower())
                {
                    // Entry 11 is the only one checked by content rather than by hash.
                    PrintInfraction(ResourceStrings.DecodeString(18215));
                    // File.ReadAllText loads the whole file as text, and the branch downloads a
                    // replacement when the text contains the decoded substring anywhere; a file
                    // without it passes. No failure message is printed before this download,
                    // unlike the hash branches.
                    if (File.ReadAllText(file.FullName).Contains(ResourceStrings.DecodeString(18268)))
                    {
                        // Uses the same source and target pattern as the hash branches in this
                        // method, so the replacement overwrites the file that contained the
                        // substring.
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        // Pass path for the content check: only a message is printed.
                        PrintInfraction(ResourceStrings.DecodeString(18295));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[12].ToLower())
                {
                    // Entries 12 to 20 use the generic start line built around the file name and
                    // the shared pass suffix.
                    PrintInfraction(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // One accepted hash for entry 12.
                    if (md5 != ResourceStrings.DecodeString(18392))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[13].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    if (md5 != ResourceStrings.DecodeString(18457))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[14].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    if (md5 != ResourceStrings.DecodeString(18522))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[15].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    if (md5 != ResourceStrings.DecodeString(18587))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[16].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    if (md5 != ResourceStrings.DecodeString(18652))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[17].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // Entry 17 is the only one in the 12 to 20 range with two accepted hashes.
                    if ((md5 != ResourceStrings.DecodeString(18717)) && (md5 != ResourceStrings.DecodeString(18782)))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[18].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    if (md5 != ResourceStrings.DecodeString(18847))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[19].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    if (md5 != ResourceStrings.DecodeString(18912))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else if (file.Name.ToLower() == CheckFileList[20].ToLower())
                {
                    PrintInfraction(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                    string md5 = MOHAACFunctions.GetMD5HashFromFile(file.FullName).ToUpper();
                    // One accepted hash for the final entry, 20; anything unmatched falls through
                    // to the unknown-file report.
                    if (md5 != ResourceStrings.DecodeString(18977))
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(16066));
                        Downloader frmDownload = new Downloader(ResourceStrings.DecodeString(13547) + file.Name.ToLower(), MOHAAPath + ResourceStrings.DecodeString(16252) + file.Name, false);
                        frmDownload.ShowDialog();
                        frmDownload.Dispose();
                    }
                    else
                    {
                        PrintInfraction(file.Name + ResourceStrings.DecodeString(14061));
                    }
                }
                else
                {
                    // Same rule as in FixFiles: only a name matching none of the entries and not
                    // in SafeFiles, compared case-sensitively, is reported.
                    if (!SafeFiles.Contains(file.Name))
                    {
                        PrintInfraction(ResourceStrings.DecodeString(19042) + file.Name + ResourceStrings.DecodeString(19087));
                    }
                }

            }

            // Subfolder names that are allowed without a report. Subfolder names are lowercased
            // before the comparison but these values are compared as decoded, so an entry only
            // matches if it is stored in lowercase.
            string[] directories = {
                ResourceStrings.DecodeString(5123),
                ResourceStrings.DecodeString(5138),
                ResourceStrings.DecodeString(5149),
                ResourceStrings.DecodeString(5172),
                ResourceStrings.DecodeString(5183),
                ResourceStrings.DecodeString(5194),
                ResourceStrings.DecodeString(5207),
                ResourceStrings.DecodeString(5216)
            };

            // Only the direct subfolders are looked at, by name alone; their contents are not
            // scanned.
            foreach (DirectoryInfo subdir in info.GetDirectories())
            {
                // The eight nested ifs amount to reporting a folder only when its lowercased name
                // equals none of the eight entries. For example, a folder whose lowercased name
                // equals directories[3] fails the fourth test and nothing is printed for it.
                if (subdir.Name.ToLower() != directories[0])
                    if (subdir.Name.ToLower() != directories[1])
                        if (subdir.Name.ToLower() != directories[2])
                            if (subdir.Name.ToLower() != directories[3])
                                if (subdir.Name.ToLower() != directories[4])
                                    if (subdir.Name.ToLower() != directories[5])
                                        if (subdir.Name.ToLower() != directories[6])
                                            if (subdir.Name.ToLower() != directories[7])
                                                PrintInfraction(ResourceStrings.DecodeString(19180) + subdir.Name + ResourceStrings.DecodeString(19229));
            }
            // Runs after both scans and any downloads, and only when the checkbox is ticked.
            if (cbSetusCoreDDS.Checked)
            {
                // File.Delete does not throw when the file is already missing, so this works
                // whether or not the file exists beforehand.
                File.Delete(MOHAAPath + ResourceStrings.DecodeString(3583));
                // File.Copy without overwrite throws if the target exists, so the copy runs only
                // when the delete above left no file; the source comes from the folder the
                // application started from.
                if (!File.Exists(MOHAAPath + ResourceStrings.DecodeString(3583)))
                    File.Copy(Application.StartupPath + ResourceStrings.DecodeString(19336), MOHAAPath + ResourceStrings.DecodeString(3583));
            }
        }
        /// <summary>
        /// Order matters: the top-level fix runs first, then the subfolder check, then
        /// MakeMeStockF, and each step waits for any download dialogs in the one before. All three
        /// run on the UI thread, so PrintInfraction writes directly to the box.
        /// </summary>
        private void bt_Close_Click(object sender, EventArgs e)
        {
            FixFiles();
            CheckFiles();
            // MakeMeStockF gets the same base path with a second argument of true.
            MakeMeStock stock = new MakeMeStock();
            stock.MakeMeStockF(MOHAAPath, true);
        }
        /// <summary>
        /// Replaces whatever the box holds with the decoded opening text when the form loads,
        /// before any scan output is appended.
        /// </summary>
        private void FixInfractionsLoad(object sender, EventArgs e)
        {
            rtb_main.Text = ResourceStrings.DecodeString(19385);
        }
        /// <summary>
        /// The dialog's return value is not checked; the empty-name test below is what decides
        /// whether anything was picked.
        /// </summary>
        private void openButton_Click(object sender, EventArgs e)
        {
            openFileDialog1.ShowDialog();
            // SafeFileName is the first selected name without its directory, and it is empty when
            // the user cancels, so a cancel adds nothing.
            if (!string.IsNullOrEmpty(openFileDialog1.SafeFileName))
            {
                // With Multiselect on, every chosen name is added to SafeFiles and listBox1 in the
                // same order; picking the same name twice adds it twice to each.
                foreach (string SafeFile in openFileDialog1.SafeFileNames)
                {
                    SafeFiles.Add(SafeFile);
                    listBox1.Items.Add(SafeFile);
                }
            }
        }

        private void groupBox2_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Removes the selected name from SafeFiles, where List.Remove takes out the first equal
        /// entry, and then from the list box. With nothing selected, SelectedItem is null, ToString
        /// throws, the empty catch swallows it and neither list changes.
        /// </summary>
        private void removeFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SafeFiles.Remove(listBox1.SelectedItem.ToString());
                listBox1.Items.Remove(listBox1.SelectedItem);
            }
            catch { }
        }
    }
}
