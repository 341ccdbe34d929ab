/*
 * Builds a text list of running processes, pairing each with a WMI record by process id and adding
 * its window title and an MD5 hash of its executable file. After one complete pass the text is
 * cached, and later calls return it without querying again.
 */
namespace MOHAAC {
    using Support;
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Management;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;
    using ICSharpCode.SharpZipLib.Core;
    using ICSharpCode.SharpZipLib.Zip;
    using System.IO;

    public static class MOHAACProcessHandling {
        /// <summary>
        /// Milliseconds since system start, captured when the class is first initialized.
        /// </summary>
        public static int TickCountAtStartM = Environment.TickCount;

        public static bool HasRequestedProcesses = false;

        public static string OriginalProcesses = String.Empty;
        public static string GetRunningProcesses() {
            StringBuilder runningProcesses = new StringBuilder();
            try {
                if (HasRequestedProcesses) {
                    return OriginalProcesses;
                }
                // The query text, property keys and separators all come from ResourceStrings by
                // number.
                using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(ResourceStrings.DecodeString(34097))) {
                    using (ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get()) {
                        // Join keeps only processes whose Id equals a WMI object's id property,
                        // read as an unsigned value and cast to int. A process with no match is
                        // dropped.
                        foreach (var process in Process.GetProcesses().Join(managementObjectCollection.Cast<ManagementObject>(), c => c.Id, c => (int)(UInt32)c[ResourceStrings.DecodeString(34264)], (process, managementObject) => new {
                            Process = process,
                            Name = (string)managementObject[ResourceStrings.DecodeString(34283)],
                            Path = (string)managementObject[ResourceStrings.DecodeString(34312)]
                        })) {
                            // A process that exits or cannot be read meanwhile is left out, and
                            // the rest of the list is still gathered.
                            try {
                                runningProcesses.Append(process.Process.ProcessName + ResourceStrings.DecodeString(34227) + process.Process.MainWindowTitle + ResourceStrings.DecodeString(34244) + MOHAACFunctions.GetMD5HashFromFile(process.Path) + ResourceStrings.DecodeString(34259));
                            } catch (InvalidOperationException) {
                            }
                        }
                    }
                }
                // If any step above throws, the catch skips this, so no cache is kept and the next
                // call queries again.
                HasRequestedProcesses = true;
                OriginalProcesses = runningProcesses.ToString();


            }
            catch {
            }
            // After a failure this holds the entries appended before the exception.
            return runningProcesses.ToString();
        }
    }
}
