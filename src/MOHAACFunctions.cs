/*
 * Static helpers that hash files, split paths, test file locks, check IPv4 text and edit
 * plain-text config files. The methods share no state beyond the read-only MainHashes list and can
 * be called in any order. Only GetMD5HashFromFile and IsFileLocked catch exceptions; the other
 * file methods let I/O errors reach the caller.
 */
namespace MOHAAC
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// File and text helpers shared by the forms.
    /// </summary>
    public static class MOHAACFunctions
    {
        /// <summary>
        /// The hashes that CheckDataFolderFiles accepts for the game's main files, upper-case.
        /// </summary>
        public static readonly List<string> MainHashes = new List<string>
        {
            ResourceStrings.DecodeString(15871), ResourceStrings.DecodeString(15936),
            ResourceStrings.DecodeString(16001), ResourceStrings.DecodeString(16308),
            ResourceStrings.DecodeString(16373), ResourceStrings.DecodeString(16512),
            ResourceStrings.DecodeString(16577), ResourceStrings.DecodeString(16642),
            ResourceStrings.DecodeString(16781), ResourceStrings.DecodeString(16920),
            ResourceStrings.DecodeString(17059), ResourceStrings.DecodeString(17124),
            ResourceStrings.DecodeString(17189), ResourceStrings.DecodeString(17328),
            ResourceStrings.DecodeString(17469), ResourceStrings.DecodeString(17534),
            ResourceStrings.DecodeString(17681), ResourceStrings.DecodeString(17746),
            ResourceStrings.DecodeString(17899), ResourceStrings.DecodeString(17964),
            ResourceStrings.DecodeString(18115), ResourceStrings.DecodeString(18392),
            ResourceStrings.DecodeString(18457), ResourceStrings.DecodeString(18522),
            ResourceStrings.DecodeString(18587), ResourceStrings.DecodeString(18652),
            ResourceStrings.DecodeString(18717), ResourceStrings.DecodeString(18782),
            ResourceStrings.DecodeString(18847), ResourceStrings.DecodeString(18912),
            ResourceStrings.DecodeString(18977)
        };

        /// <summary>
        /// The MD5 of a file as lower-case hex, or an empty string when it cannot be read.
        /// </summary>
        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                // Both the hasher and the stream are disposed when the block ends, even if hashing
                // throws.
                using (MD5 md5 = MD5.Create())
                using (FileStream stream = File.OpenRead(fileName))
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (byte b in md5.ComputeHash(stream))
                    {
                        // "x2" writes each byte as two lower-case hex digits, so the 16-byte MD5
                        // becomes 32 characters; byte 10 becomes "0a".
                        sb.Append(b.ToString("x2"));
                    }
                    return sb.ToString();
                }
            }
            catch
            {
                // Any failure, such as a missing or unreadable file, returns an empty string
                // instead of throwing.
                return string.Empty;
            }
        }

        public static string GetFileNameFromPath(string path)
        {
            // LastIndexOfAny returns -1 when there is no separator, so adding 1 takes the whole
            // string; "C:\a\b.txt" gives "b.txt" and "b.txt" stays "b.txt".
            return path.Substring(path.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        }

        /// <summary>
        /// The folder of a file, without a trailing separator.
        /// </summary>
        public static string GetPathFromFile(string path)
        {
            int index = path.LastIndexOfAny(new[] { '\\', '/' });
            // For "C:\a\b.txt" the last separator is at index 4, so the result is "C:\a".
            return index < 0 ? string.Empty : path.Substring(0, index);
        }

        public static long GetFileSize(string path)
        {
            // FileInfo.Length throws when the file does not exist.
            return new FileInfo(path).Length;
        }

        public static bool IsFileLocked(FileInfo file)
        {
            try
            {
                // FileShare.None fails whenever another handle is open on the file, and the handle
                // is closed at once.
                using (file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
                {
                }
                return false;
            }
            catch (IOException)
            {
                // A missing file also lands here, since FileNotFoundException is an IOException.
                return true;
            }
        }

        /// <summary>
        /// Drops every line of the file that holds entry.
        /// </summary>
        public static void RemoveFromConfig(string file, string entry)
        {
            // Splitting on '\n' alone leaves any '\r' on each line, and it is written back
            // unchanged.
            string[] lines = File.ReadAllText(file).Split('\n');
            // Matching is a case-sensitive substring test, so any line that merely contains entry
            // is removed too.
            File.WriteAllText(file, string.Join("\n", lines.Where(line => !line.Contains(entry))));
        }

        public static bool isValidIP(string text)
        {
            IPAddress address;
            // The dot count requires exactly four parts, because TryParse alone also accepts IPv6
            // such as "::1" and short forms such as "1.2".
            return !string.IsNullOrEmpty(text) && text.Split('.').Length == 4 && IPAddress.TryParse(text, out address);
        }

        public static void AddLineToFile(string path, string text)
        {
            // AppendAllText creates the file when it does not exist.
            File.AppendAllText(path, text + Environment.NewLine);
        }
    }
}
