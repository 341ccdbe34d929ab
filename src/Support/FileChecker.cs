/*
 * Keeps a game folder in step with server-supplied lists of hash:name pairs, and moves out files
 * whose hashes are not recognised. Both public methods first call GetSpecialPaths, which fetches a
 * list through ReturnSpecialURL and appends it to one of two instance lists: _getSpecialCases for
 * SyncFolder, or _cleanhashes for ScanForUnknownFiles. These lists are only ever added to, so a
 * second call on the same instance adds the same entries again. SyncFolder downloads each listed
 * file whose hash is absent from the folder. ScanForUnknownFiles moves unrecognised files into
 * Library\Quarantine and opens a Report that lists them.
 */
namespace Support {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    using MOHAAC;

    using ICSharpCode.SharpZipLib.Zip;

    /// <summary>
    /// Keeps a game folder in line with the server's file list and reports unknown files.
    /// </summary>
    internal sealed class FileChecker
    {
        /// <summary>
        /// All the clean hashes.
        /// </summary>
        private readonly List<string> _cleanhashes = new List<string>();

        /// <summary>
        /// Files listed by the server that the folder must contain.
        /// </summary>
        private readonly List<RemoteFileEntry> _getSpecialCases = new List<RemoteFileEntry>();

        /// <summary>
        /// Downloads every file listed by the server that is missing from the folder.
        /// </summary>
        /// <param name="path">Folder to sync.</param>
        /// <param name="clean">Key of the server's file list.</param>
        public void SyncFolder(string path, string clean)
        {
            try
            {
                // Fills _getSpecialCases; if the list cannot be fetched, no new entries are added
                // and nothing new is downloaded.
                this.GetSpecialPaths(clean, false);

                if (Directory.Exists(path))
                {
                    DirectoryInfo dir = new DirectoryInfo(path);

                    // Present files' hashes are joined into one colon-terminated string, for
                    // example "aaa:bbb:", and each listed hash is then looked for inside it.
                    StringBuilder cheatHashes = new StringBuilder();
                    // 62914560 bytes is 60 MiB; every file smaller than that is hashed.
                    foreach (FileInfo f in dir.GetFiles())
                    {
                        // A large file is hashed only when the server lists it by name, so a listed
                        // file that is already present is not downloaded again.
                        if (MOHAACFunctions.GetFileSize(f.FullName) < 62914560 || this._getSpecialCases.Any(c => string.Equals(Path.GetFileName(c.localName.Replace('\\', '/')), f.Name, StringComparison.OrdinalIgnoreCase)))
                        {
                            // Lowercased to match the lowercased hashes that GetSpecialPaths
                            // stores.
                            string hash = MOHAACFunctions.GetMD5HashFromFile(f.FullName).ToLower();
                            cheatHashes.Append(hash + ":");
                        }
                    }

                    this._getSpecialCases.ForEach(paths =>
                    {
                        // This is a substring test: with "aaa:bbb:" present, a listed hash ccc is
                        // not found, so its file is fetched.
                        if (!cheatHashes.ToString().Contains(paths.hash))
                        {
                            // Only the file name of the server's entry is used, so the file stays in
                            // the folder; a failed file is logged and the next one is still fetched.
                            string target = path + "/" + Path.GetFileName(paths.localName.Replace('\\', '/'));
                            try
                            {
                                // The Downloader is shown with ShowDialog, so the loop waits for
                                // each file and downloads happen one at a time.
                                using (Downloader update = new Downloader(
                                    "http://update.example/specialpaths/" + paths.hash.ToLower(),
                                    target, false))
                                {
                                    update.ShowDialog();
                                }

                                // The server names the file by its hash: a download that does not
                                // match it is not kept.
                                if (File.Exists(target) && MOHAACFunctions.GetMD5HashFromFile(target).ToLower() != paths.hash)
                                {
                                    File.Delete(target);
                                    Log.AddLine("SyncFolder: " + target + " does not match its hash and was removed.");
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.AddLine("SyncFolder: " + target + ": " + ex.Message);
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // An error outside the per-file handler, such as a folder that cannot be listed,
                // ends the whole sync and is logged instead of raised.
                Log.AddLine("SyncFolder: " + ex.Message);
            }
        }

        /// <summary>
        /// Quarantines the files of a folder that are not known as clean and reports them.
        /// </summary>
        /// <param name="path">Path Scan.</param>
        /// <param name="clean">Clean hash.</param>
        public void ScanForUnknownFiles(string path, string clean)
        {
            // Any failure outside the per-file move, such as a hashing error, silently ends the
            // scan with no log entry and no report, even for files already moved.
            try
            {
                // Fills _cleanhashes with the lowercased hashes from the list named by clean.
                this.GetSpecialPaths(clean, true);

                // With no clean hashes, for example when the list could not be downloaded, no file
                // is examined or moved.
                if (this._cleanhashes.Count > 0)
                {
                    if (Directory.Exists(path))
                    {
                        // If we found the hashes on the website let's check against the bad files :-]
                        DirectoryInfo directoryInformation = new DirectoryInfo(path);

                        // The builder starts with a fixed header, and the comparison below shows
                        // the report only if text was appended after it.
                        StringBuilder cheatHashes = new StringBuilder(ResourceStrings.DecodeString(82825));

                        // Files whose lowercased name starts with a fixed prefix are left out of
                        // the scan entirely.
                        IEnumerable<FileInfo> filteredfiles = directoryInformation.GetFiles().Where(findMe =>
                            {
                                return !findMe.Name.ToLower().StartsWith(ResourceStrings.DecodeString(83135));
                            });

                        foreach (FileInfo f in filteredfiles)
                        {
                            // Checked again because a listed file may be gone by the time it is
                            // reached.
                            if (File.Exists(f.FullName))
                            {
                                string tempfilehash = MOHAACFunctions.GetMD5HashFromFile(f.FullName);

                                // A file is moved only if its hash is in neither the clean list
                                // (compared lowercase) nor MOHAACFunctions.MainHashes (compared
                                // uppercase), and its name is not the single excluded name below.
                                if (!this._cleanhashes.Contains(tempfilehash.ToLower()))
                                {
                                    if (!MOHAACFunctions.MainHashes.Contains(tempfilehash.ToUpper()))
                                    {
                                        if (!f.Name.ToLower().Equals(ResourceStrings.DecodeString(4620)))
                                        {
                                            // Moves found files to quarantine on MOHAAC; a file that
                                            // cannot be moved is logged and the scan goes on.
                                            try
                                            {
                                                cheatHashes.Append(this._moveFileToQuarantine(f) + "\n");
                                            }
                                            catch (Exception ex)
                                            {
                                                Log.AddLine("ScanForUnknownFiles: " + f.FullName + ": " + ex.Message);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The text differs from the header only after at least one move returned,
                        // and only then is a Report opened, one moved path per line.
                        if (!cheatHashes.ToString().Equals(ResourceStrings.DecodeString(82825)))
                        {
                            Report report = new Report(cheatHashes.ToString());

                            report.Show();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sent FileInfo from ScanForUnknownFiles and moves the file to Quarantine location.
        /// </summary>
        /// <param name="file">Sent file to quarantine.</param>
        /// <returns>Full path of where the file was quarantined to.</returns>
        private string _moveFileToQuarantine(FileInfo file)
        {
            // Quarantined files go to Library\Quarantine under the application folder; both folder
            // levels are created when missing.
            string directoryPath = Application.StartupPath + "\\Library\\";
            string quarantineDirectory = directoryPath + "Quarantine";

            // A file that no longer exists returns an empty string, which the caller still appends
            // as a blank line, so the report opens.
            if (file.Exists)
            {
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                if (!Directory.Exists(quarantineDirectory))
                {
                    // Create Temp directory
                    Directory.CreateDirectory(quarantineDirectory);
                }

                // A file of the same name from an earlier quarantine is deleted first, because
                // MoveTo does not overwrite; the loop checks every 100 ms until it is gone.
                while (File.Exists(quarantineDirectory + "\\" + file.Name))
                {
                    File.Delete(quarantineDirectory + "\\" + file.Name);
                    Thread.Sleep(100);
                }

                file.MoveTo(quarantineDirectory + "\\" + file.Name);

                return quarantineDirectory + "\\" + file.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets special paths to scan as Clean.
        /// </summary>
        /// <param name="url">Get special paths URL.</param>
        /// <param name="clean">Specific type if True - Clean; False - Dangerous.</param>
        private void GetSpecialPaths(string url, bool clean)
        {
            // Any network or parsing failure is swallowed, which keeps whatever entries were
            // already added.
            try
            {
                string found = ReturnSpecialURL(url);

                if (!string.IsNullOrEmpty(found))
                {
                    // A response with no colon at all, such as an error page, adds nothing.
                    if (found.Contains(":"))
                    {
                        // The entries are split on '|' and each one on ':'; for example
                        // "ab12:x.pk3|cd34:y.pk3|" gives two entries plus an empty piece, which is
                        // skipped below. In a piece with more than one colon, the text after the
                        // second colon is dropped.
                        foreach (string temphashes in found.Split('|'))
                        {
                            string[] location = temphashes.Split(':');

                            // An entry without a colon, such as the empty one after a trailing
                            // separator, is skipped so the entries after it are still read.
                            if (location.Length < 2)
                            {
                                continue;
                            }

                            // The flag picks the destination: false keeps hash and name for
                            // SyncFolder, and true keeps only the hash for ScanForUnknownFiles.
                            // Both lowercase the hash.
                            if (!clean)
                            {
                                RemoteFileEntry paths = new RemoteFileEntry
                                    {
                                        hash = location[0].ToLower(),
                                        localName = location[1]
                                    };

                                this._getSpecialCases.Add(paths);
                            }
                            else
                            {
                                this._cleanhashes.Add(location[0].ToLower());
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
        /// Gets the special URL.
        /// </summary>
        /// <param name="url">URL to use.</param>
        /// <returns>All hashes from product's website.</returns>
        private static string ReturnSpecialURL(string url)
        {
            string requestedHtml = string.Empty;

            try
            {
                using (WebClient client = new WebClient())
                {
                    // Uri.EscapeDataString keeps characters such as & or spaces in the key from
                    // breaking up the query string.
                    requestedHtml =
                        client.DownloadString(
                            "http://update.example/specialpaths/retrieve.php?url=" + Uri.EscapeDataString(url));
                }

                return requestedHtml;
            }
            catch (WebException ex)
            {
                // Only a WebException is logged here; any other exception reaches GetSpecialPaths,
                // whose catch swallows it silently.
                Log.AddLine("- Error Message: " + ex.Message + "\r\n- WebException Stack Trace: " + ex.StackTrace + "\r\n- Inner Exception Message: " + (ex.InnerException != null ? ex.InnerException.Message : string.Empty) + "\r\n- Source: " + ex.Source);
            }

            // Reached only after a logged WebException, so the result is the initial empty string,
            // which GetSpecialPaths ignores.
            return requestedHtml;
        }

        /// <summary>
        /// A file listed by the server.
        /// </summary>
        private struct RemoteFileEntry
        {
            /// <summary>
            /// The name as the server gives it, possibly with backslash-separated folders;
            /// SyncFolder uses only its last segment.
            /// </summary>
            public string localName;

            /// <summary>
            /// Lowercased by GetSpecialPaths; SyncFolder uses it both as the last part of the
            /// download URL and as the MD5 the fetched file must match.
            /// </summary>
            public string hash;
        }
    }
}
