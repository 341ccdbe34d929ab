/*
 * Decides whether the main form may close and does the shutdown work when it can. If the game
 * client's window exists, the user is asked to confirm, and answering No cancels the close. On
 * Yes, the handler notifies the game window and sends event and session reports. When BusyCount is
 * positive it runs demo uploads and then screenshot uploads on background workers, one after the
 * other, and then resets the stored uploaded-demo count. After that, the close is cancelled while
 * either upload flag is set. Otherwise a closing event report is sent if a player name is known.
 * Exceptions are logged rather than rethrown.
 */
using System;
using System.ComponentModel;
using System.Management;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Support;

namespace MOHAAC
{
    public sealed partial class Form1 : Form
    {
        private void HandleFormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // In this handler the config object is used only to reset the uploaded demo count
                // after the uploads finish.
                Config config = new Config {
                    cfgFile = "mohaac.cfg"
                };
                // A null title makes FindWindow match on the window class alone. A zero handle
                // means no game window exists, so the confirmation prompt and shutdown uploads are
                // skipped.
                IntPtr hWnd = FindWindow(GameWindowClass, null);
                if (hWnd != IntPtr.Zero)
                {
                    DialogResult result = MessageBox.Show("Mohaa client is running.  Closing the Auto Recorder and Uploader will stop demo recordings.\n\nContinue with shutdown?", "Mohaa is Running", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    if (result == DialogResult.Yes)
                    {
                        this.state.IsGameRunning = false;
                        MessageSender messageSender = new MessageSender();
                        messageSender.Send("Automatic Client Upload Shutdown : Closing...", string.Empty, this.state.GameWindow);
                        this.SendEventReport(this.MOHAAPlayerName, "Automatic Client Upload Shutdown : Stopping Mohaa client...", this.state.Category, 0);
                        // The session report needs both a player name and a locale. If either is
                        // missing, only the event report above is sent.
                        if (!string.IsNullOrEmpty(this.MOHAAPlayerName) && !string.IsNullOrEmpty(this.state.Locale))
                        {
                            this.state.IsGameRunning = false;
                            this.SendSessionReport(this.MOHAAPlayerName, this.state.LaunchCount, this.state.Locale, this.state.FailureCount);
                        }
                        // A positive BusyCount is what triggers the shutdown uploads. If it is
                        // zero, nothing is uploaded and the stored count is left unchanged.
                        if (this.state.BusyCount > 0)
                        {
                            UploadStatus status = new UploadStatus();
                            status.Show();
                            this.AppendOutput("Uploading demos...");
                            BackgroundWorker worker = new BackgroundWorker();
                            worker.DoWork += new DoWorkEventHandler(this.UploadDemoHistory);
                            worker.RunWorkerAsync();
                            // Pumping messages with DoEvents keeps the form and status window
                            // responsive while the worker runs. Waiting here also makes sure demo
                            // uploads finish before screenshot uploads begin.
                            while (worker.IsBusy)
                            {
                                Application.DoEvents();
                                // 500 ms between polls of IsBusy.
                                Thread.Sleep(500);
                            }
                            this.AppendOutput("\tFinished uploads.");
                            this.AppendOutput(" ");
                            BackgroundWorker worker2 = new BackgroundWorker();
                            worker2.DoWork += new DoWorkEventHandler(this.OnUploadScreenshots);
                            worker2.RunWorkerAsync();
                            while (worker2.IsBusy)
                            {
                                Application.DoEvents();
                                Thread.Sleep(500);
                            }
                            this.AppendOutput("Complete...");
                            status.Close();
                            // The count is reset only after both workers have finished.
                            config.SetValue("uploadedDemoFilesCount", "0");
                        }
                        messageSender = new MessageSender();
                        messageSender.Send("Automatic Client Upload Shutdown : Closing...", string.Empty, this.state.GameWindow);
                    }
                    else
                    {
                        // Setting Cancel keeps the form open. The return skips the upload-flag
                        // checks and the closing report.
                        e.Cancel = true;
                        return;
                    }
                }
                // These checks run whether or not the game window was found. The demo flag is
                // tested first, so at most one message is shown.
                if (this.DEMO_UPLOAD_IN_PROGRESS)
                {
                    MessageBox.Show("Unable to close application while demo uploads are in progress.  You can check the logs to monitor upload status for each demo.", "Uploads in progress...", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    e.Cancel = true;
                }
                else if (this.UPLOAD_IN_PROGRESS)
                {
                    MessageBox.Show("Unable to close application while uploads are in progress.  You can check the logs to monitor upload status for each demo.", "Uploads in progress...", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    e.Cancel = true;
                }
                else if (!string.IsNullOrEmpty(this.MOHAAPlayerName))
                {
                    this.SendEventReport(this.MOHAAPlayerName, this.MOHAAPlayerName + " application closing...", this.state.Category, 1);
                }
            }
            catch (System.Exception exception)
            {
                // The exception message, stack trace, inner message and source are all written to
                // a single log line.
                Log.AddLine("Form1.Form1_FormClosing->" + exception.Message + "(" + exception.StackTrace + ") " + ((exception.InnerException != null) ? exception.InnerException.Message : string.Empty) + " " + exception.Source);
            }
        }
    }
}
