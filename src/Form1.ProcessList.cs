/*
 * Builds text snapshots for the form: one line per running process, and a list of one folder's
 * file names. Each process line holds the process name and window title, plus a file hash when a
 * path is found from its main window handle. The joined text is stored in the shared state. A
 * helper converts milliseconds to seconds.
 */
using Support;
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Timers;
using System.Management;
using System.Net.Sockets;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Speech.Synthesis;
using System.Speech;
using System.Speech.Recognition;

namespace MOHAAC
{
    public sealed partial class Form1 : Form
    {
        public void GetRunningProcesses(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();

            ProcessPathResolver win = new ProcessPathResolver();

            try
            {
                foreach (var process in Process.GetProcesses())
                {
                    // When this lookup gives null or empty, the process line is written without a
                    // hash.
                    string filename = win.GetProcessPath(process.MainWindowHandle);

                    if (!string.IsNullOrEmpty(filename))
                    {
                        sb.Append(process.ProcessName + " | " + process.MainWindowTitle + " | " + GetMD5HashFromFile(filename) + "\r\n");
                    }
                    else
                    {
                        sb.Append(process.ProcessName + " | " + process.MainWindowTitle + "\r\n");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.AddLine("GetRunningProcesses() Exception: " + ex.Message + " Trace: " + ex.StackTrace + " InnerException: " + (ex.InnerException != null ? ex.InnerException.Message : "") + " Source: " + ex.Source);
            }

            // Sits after the catch, so an exception mid-loop still stores the lines gathered so
            // far, or an empty string if it fails on the first process.
            state.ProcessRecords = sb.ToString();
        }

        public static double ConvertMillisecondsToSeconds(double milliseconds)
        {
            TimeSpan time = TimeSpan.FromMilliseconds(milliseconds);
            // For example, 1500 gives 1.5.
            return time.TotalSeconds;
        }

        public string GetDirectoryFiles(string path)
        {
            // Process the list of files found in the directory.
            DirectoryInfo Folder = new DirectoryInfo(path);
            StringBuilder sb = new StringBuilder();
            try
            {
                // Lists only files directly in the folder, not subfolders.
                foreach (FileInfo f in Folder.GetFiles())
                {
                    sb.Append(f.Name + " \r\n");
                }
            }
            catch (Exception ex)
            {
                Log.AddLine("GetDirectoryFiles() Exception: " + ex.Message + " Trace: " + ex.StackTrace + " InnerException: " + (ex.InnerException != null ? ex.InnerException.Message : "") + " Source: " + ex.Source);
            }
            // An empty folder, or an exception before the first file, returns an empty string.
            return sb.ToString();
        }
    }
}
