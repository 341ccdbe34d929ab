/*
 * Checks the files and subfolders directly under a data folder, whose path is MOHAAPath plus a
 * fixed suffix, against a built-in list of expected names and MD5 reference values. Each file name
 * is matched case-insensitively to one of 21 expected names. Twenty of those are hashed and
 * compared to one to three reference hashes, with IsMD5AllowedInMatch as a second allowlist, and
 * one is searched for a text marker instead. Results go to the output area through AppendOutput
 * and to SendEventReport with a level of 1 or 0, and each counted failure increments the shared
 * state.FailureCount and sets the output colour. After the files, subfolders are checked against
 * eight allowed names, up to three optional files go to ScanLogFile, and a folder scan runs when
 * state.LaunchCount is zero.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography;
using System.Threading;
using System.Speech.Recognition;
using System.Speech.Synthesis;
using System.Windows.Forms;
using Support;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;

namespace MOHAAC
{
    public sealed partial class Form1 : Form
    {
		/// <summary>
		/// Checks each file directly in the game's data folder against the known-good list. It
		/// reports changed or unknown files and unexpected subfolders, then scans three optional
		/// files. If state.LaunchCount is zero it also runs a folder scan. Any failure counted here
		/// increments state.FailureCount and turns the output area red.
		/// </summary>
		private void CheckDataFolderFiles(object sender, EventArgs e)
        {
            // The 21 expected file names, read by index in the else-if chain below, so entry n is
            // handled by the nth branch. Both sides are lowered at comparison time, so the case of
            // these names does not matter. Because the chain stops at the first match, a name
            // listed twice would only ever reach the earlier branch. A name added here with no
            // branch of its own is never referenced by index, so that file would be handled as an
            // unknown file.
            string[] knownFiles = new string[21]
            {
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
            // Any exception from here to the end abandons the rest of the scan. That includes a
            // missing data folder, which makes GetFiles throw, and an unreadable file. The error
            // is written to the log and counted as a failure, with no event report sent.
            try
            {
                // The path is built by plain string concatenation rather than Path.Combine, so the
                // directory separator has to come from MOHAAPath or from the decoded suffix. The
                // same dataFolder string is reused for the folder scan at the end of the method.
                string dataFolder = MOHAAPath + ResourceStrings.DecodeString(3572);
                DirectoryInfo directoryInfo = new DirectoryInfo(dataFolder);
                // GetFiles with no search pattern returns only the files directly in this folder,
                // not those in subfolders. Subfolders are checked separately after this loop. The
                // order of the returned array is not guaranteed, so the order of the output lines
                // and reports can differ between runs.
                FileInfo[] files = directoryInfo.GetFiles();
                // Each file falls into exactly one branch: the first knownFiles entry whose
                // lowered name equals the lowered file name, or the final else. Nothing follows
                // the chain inside the loop body, so every continue below only ends work on the
                // current file early. It has the same effect as falling out of the branch.
                foreach (FileInfo fileInfo in files)
                {
                    // Every hashed branch follows the same two-stage rule. A hash matching one of
                    // the branch's reference values passes quietly. Any other hash is first
                    // reported with level 1 and then checked against the second allowlist in
                    // IsMD5AllowedInMatch. Only a hash absent from both is reported with level
                    // 0 and counted in state.FailureCount.
                    if (fileInfo.Name.ToLower() == knownFiles[0].ToLower())
                    {
                        // A status line is written before hashing. If GetMD5HashFromFile throws,
                        // this line is the last output before the exception message from the catch
                        // block.
                        AppendOutput(ResourceStrings.DecodeString(15828));
                        // The hash is upper-cased because the comparisons below use string !=,
                        // which is ordinal and case-sensitive. The reference values are therefore
                        // compared against uppercase text.
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        // The hash must differ from all three reference values to take the
                        // suspicious path. For example, a hash equal to the second value makes the
                        // middle test false, so the whole && chain is false and control goes to
                        // the else branch that prints the pass line. A hash equal to none of the
                        // three makes every test true and starts the two-stage check.
                        if (hash != ResourceStrings.DecodeString(15871) && hash != ResourceStrings.DecodeString(15936) && hash != ResourceStrings.DecodeString(16001))
                        {
                            // This level-1 report is sent before the allowlist is consulted. So a
                            // file later accepted by IsMD5AllowedInMatch still produces two
                            // level-1 reports: this one and the one after the accept message.
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(73454), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            // GetMD5HashFromFile is called a second time here instead of reusing
                            // hash, so the file is read from disk again. The result is upper-cased
                            // the same way before it is passed to the allowlist.
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                // The failure report puts the file name between two fixed strings.
                                // Every hashed branch uses the same pair, so these reports differ
                                // only by file name. Level 0 here always comes together with the
                                // counted failure.
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                // state.FailureCount is the failure tally for the run. The output
                                // colour is changed only together with this increment, so red
                                // always means at least one failure.
                                Interlocked.Increment(ref state.FailureCount);
                                // The colour is set on every failure, not only the first. Repeated
                                // calls set the same colour again.
                                SetOutputBackColor(Color.LightSalmon);
                                // Skips the accept lines below. Without it, a rejected file would
                                // also be printed and reported as accepted.
                                continue;
                            }
                            // Reached only when the hash missed all the branch's reference values
                            // but IsMD5AllowedInMatch returned true. In this branch the output
                            // suffix is the same one the pass path prints. The output area alone
                            // therefore does not tell a reference match from an allowlist match;
                            // only the level-1 report that follows does.
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            // On the pass path no event report is sent, only this output line.
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[1].ToLower())
                    {
                        // Same two-stage shape as the first branch, but with two reference hashes
                        // instead of three.
                        AppendOutput(ResourceStrings.DecodeString(16265));
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        // For example, a hash equal to the first reference makes the first test
                        // false, so the condition is false and the else branch runs. No event
                        // report is sent in that case.
                        if (hash != ResourceStrings.DecodeString(16308) && hash != ResourceStrings.DecodeString(16373))
                        {
                            // The branches before the generic ones each have their own fixed text
                            // for this first level-1 report. The failure and accept reports use
                            // text shared by all branches.
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74200), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                continue;
                            }
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            // Unlike the first branch, the pass line here is a fixed string with
                            // no file name appended.
                            AppendOutput(ResourceStrings.DecodeString(16438));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[2].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(16469));
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        // Three reference hashes again. Because of the && chain, equality with any
                        // single one of them passes the file.
                        if (hash != ResourceStrings.DecodeString(16512) && hash != ResourceStrings.DecodeString(16577) && hash != ResourceStrings.DecodeString(16642))
                        {
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74398), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                continue;
                            }
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            AppendOutput(ResourceStrings.DecodeString(16707));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[3].ToLower())
                    {
                        // This branch has a single reference hash and is laid out the other way
                        // round. A match prints a pass line and continues at once, and everything
                        // after the if is the suspicious path. The outcome for each case is the
                        // same as in the branches written with !=.
                        AppendOutput(ResourceStrings.DecodeString(16738));
                        if (GetMD5HashFromFile(fileInfo.FullName).ToUpper() == ResourceStrings.DecodeString(16781))
                        {
                            AppendOutput(ResourceStrings.DecodeString(16846));
                            continue;
                        }
                        // Reached only on a mismatch. As in the other branches, the level-1 report
                        // is sent before the allowlist decision.
                        SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74596), state.Category, 1);
                        AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                        // Here the allowlist result is tested the other way round. True prints the
                        // accept line, sends its report and continues; false falls through to the
                        // failure lines below.
                        if (IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                        {
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                            continue;
                        }
                        AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                        SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                        Interlocked.Increment(ref state.FailureCount);
                        // This is the last statement in the branch, so no continue is needed. The
                        // loop moves to the next file after it.
                        SetOutputBackColor(Color.LightSalmon);
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[4].ToLower())
                    {
                        // Same single-reference, early-continue layout as the branch above, with
                        // its own reference hash and messages.
                        AppendOutput(ResourceStrings.DecodeString(16877));
                        if (GetMD5HashFromFile(fileInfo.FullName).ToUpper() == ResourceStrings.DecodeString(16920))
                        {
                            AppendOutput(ResourceStrings.DecodeString(16985));
                            continue;
                        }
                        SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74794), state.Category, 1);
                        AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                        if (IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                        {
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                            continue;
                        }
                        AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                        SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                        Interlocked.Increment(ref state.FailureCount);
                        SetOutputBackColor(Color.LightSalmon);
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[5].ToLower())
                    {
                        // Back to the three-reference layout written with !=. Each outcome behaves
                        // as in the first branch, except that the pass line is a fixed string.
                        AppendOutput(ResourceStrings.DecodeString(17016));
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        if (hash != ResourceStrings.DecodeString(17059) && hash != ResourceStrings.DecodeString(17124) && hash != ResourceStrings.DecodeString(17189))
                        {
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74992), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                continue;
                            }
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            AppendOutput(ResourceStrings.DecodeString(17254));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[6].ToLower())
                    {
                        // Single reference hash with early continue, the same layout as the two
                        // branches before the previous one.
                        AppendOutput(ResourceStrings.DecodeString(17285));
                        if (GetMD5HashFromFile(fileInfo.FullName).ToUpper() == ResourceStrings.DecodeString(17328))
                        {
                            AppendOutput(ResourceStrings.DecodeString(17393));
                            continue;
                        }
                        SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(75190), state.Category, 1);
                        AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                        if (IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                        {
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                            continue;
                        }
                        AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                        SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                        Interlocked.Increment(ref state.FailureCount);
                        SetOutputBackColor(Color.LightSalmon);
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[7].ToLower())
                    {
                        // Two reference hashes. A hash equal to either one passes; any other value
                        // goes through the level-1 report and the allowlist.
                        AppendOutput(ResourceStrings.DecodeString(17424));
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        if (hash != ResourceStrings.DecodeString(17469) && hash != ResourceStrings.DecodeString(17534))
                        {
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(75388), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                continue;
                            }
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            AppendOutput(ResourceStrings.DecodeString(17599));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[8].ToLower())
                    {
                        // Same two-reference layout, with its own pair of hashes and its own pass
                        // text.
                        AppendOutput(ResourceStrings.DecodeString(17632));
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        if (hash != ResourceStrings.DecodeString(17681) && hash != ResourceStrings.DecodeString(17746))
                        {
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(75588), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                continue;
                            }
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            AppendOutput(ResourceStrings.DecodeString(17811));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[9].ToLower())
                    {
                        // Same two-reference layout again; only the reference values and the
                        // messages differ.
                        AppendOutput(ResourceStrings.DecodeString(17848));
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        if (hash != ResourceStrings.DecodeString(17899) && hash != ResourceStrings.DecodeString(17964))
                        {
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(75792), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                continue;
                            }
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            AppendOutput(ResourceStrings.DecodeString(18029));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[10].ToLower())
                    {
                        // Last of the single-reference, early-continue branches. Its steps run in
                        // the same order as in the others of that shape.
                        AppendOutput(ResourceStrings.DecodeString(18068));
                        if (GetMD5HashFromFile(fileInfo.FullName).ToUpper() == ResourceStrings.DecodeString(18115))
                        {
                            AppendOutput(ResourceStrings.DecodeString(18180));
                            continue;
                        }
                        SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(75998), state.Category, 1);
                        AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                        if (IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                        {
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                            continue;
                        }
                        AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                        SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                        Interlocked.Increment(ref state.FailureCount);
                        SetOutputBackColor(Color.LightSalmon);
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[11].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(18215));
                        // This file is not hashed; its text is searched for a marker instead. A
                        // hit is reported with level 0 but is not counted in state.FailureCount and
                        // does not change the colour. So it never by itself turns the output red.
                        // File.ReadAllText loads the whole file into memory.
                        if (File.ReadAllText(fileInfo.FullName).Contains(ResourceStrings.DecodeString(18268)))
                        {
                            // A hit sends only this event report and appends nothing after the
                            // status line. In that case the output area shows no result for this
                            // file; only the no-hit path writes one.
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(76200), state.Category, 0);
                        }
                        else
                        {
                            AppendOutput(ResourceStrings.DecodeString(18295));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[12].ToLower())
                    {
                        // From here on each branch writes a status line built from two shared
                        // strings around the file name, instead of a text specific to the file.
                        // These branches differ only in their reference hashes.
                        AppendOutput(ResourceStrings.DecodeString(14895) + fileInfo.Name + ResourceStrings.DecodeString(14914));
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        if (hash != ResourceStrings.DecodeString(18392))
                        {
                            // The first level-1 report is generic here as well: the file name
                            // followed by one shared suffix. The earlier branches use a fixed text
                            // per file.
                            SendEventReport(MOHAAPlayerName, fileInfo.Name + ResourceStrings.DecodeString(76362), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            // The allowlist step and its two outcomes are unchanged from the
                            // earlier branches. Only the status line and the first report differ.
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                continue;
                            }
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            // In these generic branches the pass line is the file name plus the
                            // same suffix the allowlist accept path uses, as in the first branch.
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[13].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14895) + fileInfo.Name + ResourceStrings.DecodeString(14914));
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        if (hash != ResourceStrings.DecodeString(18457))
                        {
                            SendEventReport(MOHAAPlayerName, fileInfo.Name + ResourceStrings.DecodeString(76362), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                continue;
                            }
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[14].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14895) + fileInfo.Name + ResourceStrings.DecodeString(14914));
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        if (hash != ResourceStrings.DecodeString(18522))
                        {
                            SendEventReport(MOHAAPlayerName, fileInfo.Name + ResourceStrings.DecodeString(76362), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                continue;
                            }
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[15].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14895) + fileInfo.Name + ResourceStrings.DecodeString(14914));
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        if (hash != ResourceStrings.DecodeString(18587))
                        {
                            SendEventReport(MOHAAPlayerName, fileInfo.Name + ResourceStrings.DecodeString(76362), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                continue;
                            }
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[16].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14895) + fileInfo.Name + ResourceStrings.DecodeString(14914));
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        if (hash != ResourceStrings.DecodeString(18652))
                        {
                            SendEventReport(MOHAAPlayerName, fileInfo.Name + ResourceStrings.DecodeString(76362), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                continue;
                            }
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[17].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14895) + fileInfo.Name + ResourceStrings.DecodeString(14914));
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        // The only generic branch with two reference hashes; a hash equal to
                        // either one passes the file.
                        if (hash != ResourceStrings.DecodeString(18717) && hash != ResourceStrings.DecodeString(18782))
                        {
                            SendEventReport(MOHAAPlayerName, fileInfo.Name + ResourceStrings.DecodeString(76362), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                continue;
                            }
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[18].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14895) + fileInfo.Name + ResourceStrings.DecodeString(14914));
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        if (hash != ResourceStrings.DecodeString(18847))
                        {
                            SendEventReport(MOHAAPlayerName, fileInfo.Name + ResourceStrings.DecodeString(76362), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                continue;
                            }
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[19].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14895) + fileInfo.Name + ResourceStrings.DecodeString(14914));
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        if (hash != ResourceStrings.DecodeString(18912))
                        {
                            SendEventReport(MOHAAPlayerName, fileInfo.Name + ResourceStrings.DecodeString(76362), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                continue;
                            }
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                        }
                    }
                    else if (fileInfo.Name.ToLower() == knownFiles[20].ToLower())
                    {
                        AppendOutput(ResourceStrings.DecodeString(14895) + fileInfo.Name + ResourceStrings.DecodeString(14914));
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        if (hash != ResourceStrings.DecodeString(18977))
                        {
                            SendEventReport(MOHAAPlayerName, fileInfo.Name + ResourceStrings.DecodeString(76362), state.Category, 1);
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(16066));
                            if (!IsMD5AllowedInMatch(GetMD5HashFromFile(fileInfo.FullName).ToUpper()))
                            {
                                AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                                SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(19042) + fileInfo.Name + ResourceStrings.DecodeString(73926), state.Category, 0);
                                Interlocked.Increment(ref state.FailureCount);
                                SetOutputBackColor(Color.LightSalmon);
                                continue;
                            }
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(74109), state.Category, 1);
                        }
                        else
                        {
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                        }
                    }
                    else
                    {
                        // Any file not named in knownFiles lands here. It has no reference hash of
                        // its own, so only the allowlist can accept it. It is always reported with
                        // level 1 first, whatever the result.
                        string hash = GetMD5HashFromFile(fileInfo.FullName).ToUpper();
                        // This report is sent before the allowlist is consulted, so every unlisted
                        // file produces a level-1 report naming it, whether it is accepted or not.
                        // The hash computed above is reused for the allowlist and in the reports,
                        // so this path reads the file only once.
                        SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(76544) + fileInfo.Name + ResourceStrings.DecodeString(76595), state.Category, 1);
                        // For an unknown file IsMD5AllowedInMatch is the only way to be accepted.
                        // A false result fails the file, whatever its name.
                        if (!IsMD5AllowedInMatch(hash))
                        {
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(73652));
                            // The output is scrolled to the end before the message box opens, so
                            // the failure line is visible while the modal dialog is shown.
                            ScrollOutputToEnd();
                            // Unlike the failure reports for listed files, this one includes the
                            // computed hash between the file name and a closing string. The report
                            // therefore carries the exact hash that was rejected.
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(15407) + fileInfo.Name + ResourceStrings.DecodeString(76708) + hash + ResourceStrings.DecodeString(9530), state.Category, 0);
                            Interlocked.Increment(ref state.FailureCount);
                            SetOutputBackColor(Color.LightSalmon);
                            // MessageBox.Show is modal and blocks this method until the user
                            // closes it. With several failing unknown files, the scan pauses once
                            // for each. Only this unknown-file failure shows a dialog; failed
                            // listed files do not.
                            MessageBox.Show(fileInfo.Name + ResourceStrings.DecodeString(76860), ResourceStrings.DecodeString(77234), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        else
                        {
                            AppendOutput(fileInfo.Name + ResourceStrings.DecodeString(14061));
                            ScrollOutputToEnd();
                            // An accepted unknown file is still reported at level 1, this time
                            // with its hash. Such a file therefore gets two level-1 reports: the
                            // unknown-file notice above and this accept notice.
                            SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(74080) + fileInfo.Name + ResourceStrings.DecodeString(77281) + hash + ResourceStrings.DecodeString(9530), state.Category, 1);
                        }
                    }
                }
                // Only immediate subfolders are listed. Their contents are not examined by this
                // loop.
                DirectoryInfo[] directories = directoryInfo.GetDirectories();
                foreach (DirectoryInfo folder in directories)
                {
                    // The lowered folder name must differ from all eight allowed names for the
                    // folder to count. For example, a folder equal to the third allowed name makes
                    // the third test false, so the whole condition is false and the folder is
                    // skipped with no output. A folder that matches none of them fails.
                    if (folder.Name.ToLower() != ResourceStrings.DecodeString(5123) && folder.Name.ToLower() != ResourceStrings.DecodeString(5138) && folder.Name.ToLower() != ResourceStrings.DecodeString(5149) && folder.Name.ToLower() != ResourceStrings.DecodeString(5172) && folder.Name.ToLower() != ResourceStrings.DecodeString(5183) && folder.Name.ToLower() != ResourceStrings.DecodeString(5194) && folder.Name.ToLower() != ResourceStrings.DecodeString(5207) && folder.Name.ToLower() != ResourceStrings.DecodeString(5216))
                    {
                        AppendOutput(folder.Name + ResourceStrings.DecodeString(77390));
                        // Each unexpected folder is counted on its own, so two such folders add
                        // two to state.FailureCount.
                        SendEventReport(MOHAAPlayerName, ResourceStrings.DecodeString(77483) + folder.Name, state.Category, 0);
                        Interlocked.Increment(ref state.FailureCount);
                        SetOutputBackColor(Color.LightSalmon);
                        // One modal dialog per unexpected folder, blocking the loop until it is
                        // dismissed, as with unknown files.
                        MessageBox.Show(ResourceStrings.DecodeString(77568) + folder.Name + ResourceStrings.DecodeString(77591), ResourceStrings.DecodeString(77779), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                // Each optional file is checked with File.Exists first, so a missing one is
                // skipped instead of throwing into the catch block and ending the scan. The three
                // files go to ScanLogFile in this order, and only after the file and folder checks
                // have finished.
                if (File.Exists(MOHAAPath + ResourceStrings.DecodeString(3583)))
                {
                    ScanLogFile(MOHAAPath + ResourceStrings.DecodeString(3583));
                }
                if (File.Exists(MOHAAPath + ResourceStrings.DecodeString(44118)))
                {
                    ScanLogFile(MOHAAPath + ResourceStrings.DecodeString(44118));
                }
                if (File.Exists(MOHAAPath + ResourceStrings.DecodeString(43791)))
                {
                    ScanLogFile(MOHAAPath + ResourceStrings.DecodeString(43791));
                }
                // The folder scan runs only when state.LaunchCount is zero. For any other value
                // the method ends after the optional files.
                if (state.LaunchCount == 0)
                {
                    AppendOutput(ResourceStrings.DecodeString(77830));
                    // GetFiles has already succeeded on this same path, so the folder existed when
                    // the scan began. This check still covers the case where the folder is gone by
                    // now.
                    if (Directory.Exists(dataFolder))
                    {
                        ScanFolderForFiles(dataFolder);
                    }
                }
            }
            catch (Exception ex)
            {
                // The log line joins the message, stack trace, inner exception message and source
                // with fixed separators. InnerException?.Message gives null when there is no inner
                // exception, and string concatenation treats null as empty, so the line is still
                // built in that case.
                Log.AddLine(ResourceStrings.DecodeString(3156) + ex.Message + ResourceStrings.DecodeString(7400) + ex.StackTrace + ResourceStrings.DecodeString(3203) + ex.InnerException?.Message + ResourceStrings.DecodeString(77905) + ex.Source);
                // Only the exception message, not the stack trace, is shown in the output area.
                AppendOutput(ex.Message);
                // One failure is counted for the exception, however many files were left
                // unchecked. Reports and counts already made for earlier files stay in place.
                Interlocked.Increment(ref state.FailureCount);
                SetOutputBackColor(Color.LightSalmon);
            }
        }
	}
}
