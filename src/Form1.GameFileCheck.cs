/*
 * Checks a game installation in three stages. First, if the foreground window has a fixed title,
 * it resolves that window's executable path and compares it with MOHAABinPath. Next, it tests
 * particular files under MOHAAPath for presence, absence and one MD5 value. Last, it walks the
 * top-level files of MOHAAPath, matching names against a fixed list of fourteen and comparing each
 * match's MD5 with its accepted values. Findings go to SendEventReport with state.Category and to
 * AppendOutput; some also raise state.FailureCount and show a warning box, and one mismatch can
 * lead to a download followed by ExitProcess.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Support;

namespace MOHAAC
{
    public sealed partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// The event-handler parameters sender and e are never read. The whole check runs
        /// synchronously inside one try block, and every MessageBox and the Downloader dialog block
        /// it. An exception anywhere, such as a missing directory or an unreadable file, ends the
        /// check, and any files not yet reached go unchecked.
        /// </summary>
        private void VerifyGameFiles(object sender, EventArgs e)
        {
            try
            {
                // A zero handle, which can occur when no window has focus, skips the whole
                // executable-path check below.
                IntPtr windowHandle = GetForegroundWindow();
                // GetWindowText copies at most Capacity characters including the terminating null.
                // A title of 255 characters or more is therefore cut to 254 and cannot equal the
                // expected text.
                StringBuilder h = new StringBuilder(255);
                if (windowHandle != IntPtr.Zero)
                {
                    GetWindowText(windowHandle, h, h.Capacity);
                    // The title comparison is exact and case-sensitive.
                    if (h.ToString().Equals(ResourceStrings.DecodeString(57313)))
                    {
                        ProcessPathResolver d = new ProcessPathResolver();
                        // A null or empty path from the resolver skips the comparison silently, so
                        // an unresolvable process raises no warning.
                        string binpath = d.GetProcessPath(windowHandle);
                        if (!string.IsNullOrEmpty(binpath))
                        {
                            // Both sides are lower-cased, so only letter case is ignored. Two
                            // different spellings of the same location, such as a short name or a
                            // relative form, still count as a mismatch.
                            if (binpath.ToLower() != MOHAABinPath.ToLower())
                            {
                                // Every problem that shows a warning box also raises
                                // state.FailureCount by one; the download branch further down lowers
                                // it again.
                                Interlocked.Increment(ref state.FailureCount);
                                // Only this check tints the output area; no other failure in this
                                // method changes its colour.
                                SetOutputBackColor(Color.LightSalmon);
                                // Reports passing 0 in this method mostly come with a FailureCount
                                // increment, while the per-file hash mismatches in the loop below
                                // pass 1 and never touch the counter.
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(70527), state.Category, 0);
                                MessageBox.Show(ResourceStrings.DecodeString(70715), ResourceStrings.DecodeString(70991), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        }
                    }
                }
                // Here the file's presence is the problem. The path is built by plain
                // concatenation, so the separator has to come from MOHAAPath or from the decoded
                // name.
                if (File.Exists(MOHAAPath + ResourceStrings.DecodeString(71040)))
                {
                    SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(71067), state.Category, 0);
                    Interlocked.Increment(ref state.FailureCount);
                    MessageBox.Show(ResourceStrings.DecodeString(71158), ResourceStrings.DecodeString(71265), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    AppendOutput(ResourceStrings.DecodeString(71324));
                }
                // This check has the opposite sense: the file is required, so its absence is
                // reported and counted.
                if (!File.Exists(MOHAAPath + ResourceStrings.DecodeString(56544)))
                {
                    SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(71387), state.Category, 0);
                    Interlocked.Increment(ref state.FailureCount);
                    MessageBox.Show(ResourceStrings.DecodeString(71494), ResourceStrings.DecodeString(71613), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    AppendOutput(ResourceStrings.DecodeString(71646));
                }
                // The file's existence is tested again rather than reusing the result above. A
                // missing file was already counted there, so it gets no second increment here.
                if (File.Exists(MOHAAPath + ResourceStrings.DecodeString(56544)))
                {
                    // The computed hash is upper-cased but the stored value is used as it stands,
                    // so that value must be upper case for a good file to pass.
                    if (GetMD5HashFromFile(MOHAAPath + ResourceStrings.DecodeString(56544)).ToUpper() != ResourceStrings.DecodeString(56587))
                    {
                        SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(71695), state.Category, 0);
                        Interlocked.Increment(ref state.FailureCount);
                        MessageBox.Show(ResourceStrings.DecodeString(71843), ResourceStrings.DecodeString(71265), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        AppendOutput(ResourceStrings.DecodeString(72189));
                    }
                }
                else
                {
                    // The missing-file case prints the same line as a matching hash.
                    AppendOutput(ResourceStrings.DecodeString(72189));
                }
                // The branches below pick their file by index, 0 to 13, so reordering this array
                // would pair names with the wrong accepted hashes. The branches test indices 0 to
                // 7, then 9, then 8, then 10 to 13.
                string[] files = { 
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
                string dir = MOHAAPath;
                // GetFiles lists only the top directory, not subfolders. It throws if MOHAAPath
                // does not exist, and the catch below then ends the check.
                DirectoryInfo directory = new DirectoryInfo(dir);
                var entries = directory.GetFiles();
                for (var index = 0; index < entries.Length; index++)
                {
                    FileInfo file = entries[index];
                    // Both sides are lower-cased, so name matching ignores case. If two list
                    // entries were equal ignoring case, only the earlier branch would ever run for
                    // them.
                    if (file.Name.ToLower() == files[0].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(12844));
                        if (GetMD5HashFromFile(file.FullName).ToUpper() != ResourceStrings.DecodeString(12891))
                        {
                            // A mismatch in the per-file loop is reported and printed but shows no
                            // box and leaves FailureCount alone. The loop then moves on.
                            SendEventReport(MOHAAPlayerName, file.Name + ResourceStrings.DecodeString(72228), state.Category, 1);
                            AppendOutput(file.Name + ResourceStrings.DecodeString(72456));
                        }
                        else
                        {
                            AppendOutput(ResourceStrings.DecodeString(13109));
                        }
                    }
                    else if (file.Name.ToLower() == files[1].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(13144));
                        // The hash is computed once and tested against five accepted values. The
                        // nested ifs mean "none of these", so a mismatch reaches the innermost
                        // block. For example, a hash equal to the third value makes the test on
                        // 13327 false, so control drops to the success line.
                        string md5 = GetMD5HashFromFile(file.FullName).ToUpper();
                        if (md5 != ResourceStrings.DecodeString(13197))
                        {
                            if (md5 != ResourceStrings.DecodeString(13262))
                            {
                                if (md5 != ResourceStrings.DecodeString(13327))
                                {
                                    if (md5 != ResourceStrings.DecodeString(13392))
                                    {
                                        if (md5 != ResourceStrings.DecodeString(13457))
                                        {
                                            SendEventReport(MOHAAPlayerName, file.Name + ResourceStrings.DecodeString(72228), state.Category, 1);
                                            AppendOutput(file.Name + ResourceStrings.DecodeString(72456));
                                            // The continue skips the success line that follows the
                                            // whole chain.
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                        AppendOutput(ResourceStrings.DecodeString(13612));
                    }
                    else if (file.Name.ToLower() == files[2].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(13653));
                        // This follows the same pattern as above with three accepted values.
                        string md5 = GetMD5HashFromFile(file.FullName).ToUpper();
                        if (md5 != ResourceStrings.DecodeString(13700))
                        {
                            if (md5 != ResourceStrings.DecodeString(13765))
                            {
                                if (md5 != ResourceStrings.DecodeString(13830))
                                {
                                    SendEventReport(MOHAAPlayerName, file.Name + ResourceStrings.DecodeString(72228), state.Category, 1);
                                    AppendOutput(file.Name + ResourceStrings.DecodeString(72456));
                                    continue;
                                }
                            }
                        }
                        AppendOutput(ResourceStrings.DecodeString(13895));
                    }
                    else if (file.Name.ToLower() == files[3].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(13930));
                        // On a match this branch prints two lines, the file name with a suffix and
                        // a further fixed line.
                        if (GetMD5HashFromFile(file.FullName).ToUpper() != ResourceStrings.DecodeString(13975))
                        {
                            SendEventReport(MOHAAPlayerName, file.Name + ResourceStrings.DecodeString(72228), state.Category, 1);
                            AppendOutput(file.Name + ResourceStrings.DecodeString(72456));
                        }
                        else
                        {
                            AppendOutput(file.Name + ResourceStrings.DecodeString(14061));
                            AppendOutput(ResourceStrings.DecodeString(72686));
                        }
                    }
                    else if (file.Name.ToLower() == files[4].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14076));
                        if (GetMD5HashFromFile(file.FullName).ToUpper() != ResourceStrings.DecodeString(14121))
                        {
                            SendEventReport(MOHAAPlayerName, file.Name + ResourceStrings.DecodeString(72228), state.Category, 1);
                            AppendOutput(file.Name + ResourceStrings.DecodeString(72456));
                        }
                        else
                        {
                            AppendOutput(ResourceStrings.DecodeString(14186));
                        }
                    }
                    else if (file.Name.ToLower() == files[5].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14219));
                        // Each test calls GetMD5HashFromFile again, so the file is read twice
                        // before a mismatch is reported. Either of two values is accepted.
                        if (GetMD5HashFromFile(file.FullName).ToUpper() != ResourceStrings.DecodeString(14278))
                        {
                            if (GetMD5HashFromFile(file.FullName).ToUpper() != ResourceStrings.DecodeString(14343))
                            {
                                SendEventReport(MOHAAPlayerName, file.Name + ResourceStrings.DecodeString(72228), state.Category, 1);
                                AppendOutput(file.Name + ResourceStrings.DecodeString(72456));
                                continue;
                            }
                        }
                        AppendOutput(ResourceStrings.DecodeString(14408));
                    }
                    else if (file.Name.ToLower() == files[6].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14455));
                        // Three accepted values, in the same nested pattern as above.
                        string md5 = GetMD5HashFromFile(file.FullName).ToUpper();
                        if (md5 != ResourceStrings.DecodeString(14506))
                        {
                            if (md5 != ResourceStrings.DecodeString(14571))
                            {
                                if (md5 != ResourceStrings.DecodeString(14636))
                                {
                                    SendEventReport(MOHAAPlayerName, file.Name + ResourceStrings.DecodeString(72228), state.Category, 1);
                                    AppendOutput(file.Name + ResourceStrings.DecodeString(72456));
                                    continue;
                                }
                            }
                        }
                        AppendOutput(ResourceStrings.DecodeString(14701));
                    }
                    else if (file.Name.ToLower() == files[7].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14740));
                        if (GetMD5HashFromFile(file.FullName).ToUpper() != ResourceStrings.DecodeString(14791))
                        {
                            SendEventReport(MOHAAPlayerName, file.Name + ResourceStrings.DecodeString(72228), state.Category, 1);
                            AppendOutput(file.Name + ResourceStrings.DecodeString(72456));
                        }
                        else
                        {
                            AppendOutput(ResourceStrings.DecodeString(14856));
                        }
                    }
                    else if (file.Name.ToLower() == files[9].ToLower())
                    {
                        // Files 9 to 13 all print their progress line as a prefix, then the file
                        // name, then a suffix.
                        AppendOutput(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                        string md5 = GetMD5HashFromFile(file.FullName).ToUpper();
                        // Both tests compare with the same stored value, 14923, so exactly one
                        // hash is accepted here.
                        if (md5 != ResourceStrings.DecodeString(14923))
                        {
                            if (md5 != ResourceStrings.DecodeString(14923))
                            {
                                SendEventReport(MOHAAPlayerName, file.Name + ResourceStrings.DecodeString(72228), state.Category, 1);
                                AppendOutput(file.Name + ResourceStrings.DecodeString(72456));
                                continue;
                            }
                        }
                        AppendOutput(file.Name + ResourceStrings.DecodeString(14061));
                    }
                    else if (file.Name.ToLower() == files[8].ToLower())
                    {
                        // Unlike the other branches, the expected hash comes from
                        // GetExpectedMd5(). It is upper-cased along with the computed one, so
                        // letter case cannot cause a mismatch.
                        AppendOutput(ResourceStrings.DecodeString(54857));
                        string md5 = GetMD5HashFromFile(file.FullName).ToUpper();
                        if (md5 != GetExpectedMd5().ToUpper())
                        {
                            // Only this entry in the loop raises FailureCount on a mismatch and
                            // offers the user a choice.
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(72719), state.Category, 0);
                            Interlocked.Increment(ref state.FailureCount);
                            AppendOutput(ResourceStrings.DecodeString(54902));
                            DialogResult force_download = MessageBox.Show(ResourceStrings.DecodeString(55032), ResourceStrings.DecodeString(55284), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                            // The Yes/No answer decides between downloading a replacement and only
                            // reporting the refusal.
                            if (force_download == DialogResult.Yes)
                            {
                                MessageBox.Show(ResourceStrings.DecodeString(55319), ResourceStrings.DecodeString(55877), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                // The loop re-shows the same notice for as long as
                                // state.IsGameRunning stays true, so the download below cannot
                                // start until that flag is cleared elsewhere; each OK press only
                                // re-checks the flag.
                                while (state.IsGameRunning)
                                {
                                    MessageBox.Show(ResourceStrings.DecodeString(55896), ResourceStrings.DecodeString(56082), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                                // ShowDialog blocks until the download window closes. Nothing here
                                // inspects how the download ended before the report below is sent.
                                Downloader downloader = new Downloader(MohaaExeDownloadPath, MOHAABinPath, false);
                                downloader.ShowDialog();
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(72846), state.Category, 1);
                                // The download undoes the FailureCount increment made when the hash
                                // mismatch was found, leaving the counter as it was before this
                                // file was checked.
                                Interlocked.Decrement(ref state.FailureCount);
                                // The answer to this Yes/No box is ignored and ExitProcess(0)
                                // follows either way, so the loop never resumes after a download.
                                MessageBox.Show(ResourceStrings.DecodeString(72931), ResourceStrings.DecodeString(72988), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                                ExitProcess(0);
                            }
                            else
                            {
                                // Refusing the download leaves FailureCount raised, unlike accepting
                                // it.
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(73017), state.Category, 0);
                            }
                        }
                        else
                        {
                            // A matching hash only prints a line and raises no report.
                            AppendOutput(ResourceStrings.DecodeString(73116));
                        }
                    }
                    else if (file.Name.ToLower() == files[10].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                        if (GetMD5HashFromFile(file.FullName).ToUpper() != ResourceStrings.DecodeString(14988))
                        {
                            SendEventReport(MOHAAPlayerName, file.Name + ResourceStrings.DecodeString(72228), state.Category, 1);
                            AppendOutput(file.Name + ResourceStrings.DecodeString(72456));
                        }
                        else
                        {
                            AppendOutput(file.Name + ResourceStrings.DecodeString(14061));
                        }
                    }
                    else if (file.Name.ToLower() == files[11].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                        string md5 = GetMD5HashFromFile(file.FullName).ToUpper();
                        if (md5 != ResourceStrings.DecodeString(15053))
                        {
                            if (md5 != ResourceStrings.DecodeString(15118))
                            {
                                SendEventReport(MOHAAPlayerName, file.Name + ResourceStrings.DecodeString(72228), state.Category, 1);
                                AppendOutput(file.Name + ResourceStrings.DecodeString(72456));
                                continue;
                            }
                        }
                        AppendOutput(file.Name + ResourceStrings.DecodeString(14061));
                    }
                    else if (file.Name.ToLower() == files[12].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                        string md5 = GetMD5HashFromFile(file.FullName).ToUpper();
                        if (md5 != ResourceStrings.DecodeString(15183))
                        {
                            if (md5 != ResourceStrings.DecodeString(15248))
                            {
                                SendEventReport(MOHAAPlayerName, file.Name + ResourceStrings.DecodeString(72228), state.Category, 1);
                                AppendOutput(file.Name + ResourceStrings.DecodeString(72456));
                                continue;
                            }
                        }
                        AppendOutput(file.Name + ResourceStrings.DecodeString(14061));
                    }
                    else if (file.Name.ToLower() == files[13].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14895) + file.Name + ResourceStrings.DecodeString(14914));
                        string md5 = GetMD5HashFromFile(file.FullName).ToUpper();
                        if (md5 != ResourceStrings.DecodeString(15313))
                        {
                            SendEventReport(MOHAAPlayerName, file.Name + ResourceStrings.DecodeString(72228), state.Category, 1);
                            AppendOutput(file.Name + ResourceStrings.DecodeString(72456));
                        }
                        else
                        {
                            AppendOutput(file.Name + ResourceStrings.DecodeString(14061));
                        }
                    }
                    else
                    {
                        // Files not on the list are checked against eight extensions. A match
                        // falls out of its empty branch into the hashing below, and any other
                        // extension skips the file. FileInfo.Extension includes the leading dot,
                        // and == is case-sensitive, unlike the name matching above.
                        if (file.Extension == ResourceStrings.DecodeString(73149))
                        {
                        }
                        else if (file.Extension == ResourceStrings.DecodeString(73158))
                        {
                        }
                        else if (file.Extension == ResourceStrings.DecodeString(73167))
                        {
                        }
                        else if (file.Extension == ResourceStrings.DecodeString(73176))
                        {
                        }
                        else if (file.Extension == ResourceStrings.DecodeString(73185))
                        {
                        }
                        else if (file.Extension == ResourceStrings.DecodeString(73194))
                        {
                        }
                        else if (file.Extension == ResourceStrings.DecodeString(73203))
                        {
                        }
                        else if (file.Extension == ResourceStrings.DecodeString(73212))
                        {
                        }
                        else
                        {
                            continue;
                        }
                        // A listed-extension file is always hashed and reported with its name and
                        // hash, whatever its content. The same text goes to both the report and
                        // the output, and FailureCount is not changed.
                        string md5 = GetMD5HashFromFile(file.FullName).ToUpper();
                        SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(73221) + file.Name + ResourceStrings.DecodeString(51302) + md5 + ResourceStrings.DecodeString(73304), state.Category, 0);
                        AppendOutput(ResourceStrings.DecodeString(73221) + file.Name + ResourceStrings.DecodeString(51302) + md5 + ResourceStrings.DecodeString(73304));
                    }
                }
            }
            catch (Exception exp)
            {
                // The exception is only written to Log, as one line with its message, stack trace,
                // inner message and Source. The inner message is empty when there is no inner
                // exception. No box is shown, no report is sent, and FailureCount is not changed.
                Log.AddLine(ResourceStrings.DecodeString(3156) + exp.Message + ResourceStrings.DecodeString(7400) + exp.StackTrace + ResourceStrings.DecodeString(3203) + (exp.InnerException != null ? exp.InnerException.Message : string.Empty) + ResourceStrings.DecodeString(73411) + exp.Source);
            }
        }
    }
}
