using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace MOHAAC.Tests
{
    /// <summary>
    /// Starts the web service stand-in, points the program at it, and drives forms as a user would.
    /// </summary>
    public static class Fixture
    {
        public static readonly string Top = Path.GetFullPath(Path.Combine(Application.StartupPath, "../../../.."));
        private static Process webService;
        public const int WebPort = 18080;

        public static void StartWebService()
        {
            if (webService != null)
            {
                return;
            }
            webService = Process.Start(new ProcessStartInfo("python3", Top + "/stubs/webservice.py --port " + WebPort + " --account alice:secret") { UseShellExecute = false });
            AppDomain.CurrentDomain.ProcessExit += (s, e) => webService.Kill();
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", WebPort);
            for (int i = 0; i < 50; i++)
            {
                try
                {
                    State();
                    return;
                }
                catch (WebException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public static string State()
        {
            using (WebClient client = new WebClient())
            {
                return client.DownloadString("http://match.example/state");
            }
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static void Call(object owner, string name, params object[] args)
        {
            owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }

        /// <summary>
        /// Runs action while every message box that opens is answered with answer; returns their texts.
        /// </summary>
        public static string AnswerDialogs(DialogResult answer, Action action)
        {
            string texts = string.Empty;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Modal && form.GetType().Name == "MessageBoxForm")
                    {
                        foreach (Control control in form.Controls)
                        {
                            texts += control.Text + "\n";
                        }
                        texts += Field<string>(form, "msgbox_text") + "\n";
                        form.DialogResult = answer;
                        break;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
            }
            return texts;
        }

        public static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }
}
