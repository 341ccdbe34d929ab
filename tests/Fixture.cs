using System;
using System.Collections.Generic;
using System.Linq;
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
            webService = Process.Start(new ProcessStartInfo("python3", Top + "/stubs/webservice.py --port " + WebPort + " --account alice:secret --latest-version " + Application.ProductVersion) { UseShellExecute = false });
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
            return (T)Member(owner.GetType(), t => t.GetField(name, Flags)).GetValue(owner);
        }

        public static void Call(object owner, string name, params object[] args)
        {
            Member(owner.GetType(), t => t.GetMethod(name, Flags)).Invoke(owner, args);
        }

        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;

        private static T Member<T>(Type type, Func<Type, T> find) where T : class
        {
            return find(type) ?? Member(type.BaseType, find);
        }

        /// <summary>
        /// Runs action while each window that opens is handed once to answer.
        /// </summary>
        public static void WhileShown(Action<Form> answer, Action action)
        {
            List<Form> seen = Application.OpenForms.Cast<Form>().ToList();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !seen.Contains(f)).ToList())
                {
                    seen.Add(form);
                    answer(form);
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
        }

        /// <summary>
        /// Runs action while every message box that opens is answered with answer; returns their texts.
        /// </summary>
        public static string AnswerDialogs(DialogResult answer, Action action)
        {
            string texts = string.Empty;
            WhileShown(form =>
            {
                if (form.GetType().Name == "MessageBoxForm")
                {
                    texts += form.Text + "\n" + Field<string>(form, "msgbox_text") + "\n";
                    form.DialogResult = answer;
                }
            }, action);
            return texts;
        }

        /// <summary>
        /// Runs action while every file dialog that opens is answered with file.
        /// </summary>
        public static void AnswerFileDialog(string file, Action action)
        {
            WhileShown(form =>
            {
                if (form.GetType().Name == "DialogForm")
                {
                    FileDialog dialog = Field<FileDialog>(form, "owner");
                    Field<ComboBox>(dialog, "fileNameComboBox").Text = file;
                    Call(dialog, "OnClickOpenSaveButton", dialog, EventArgs.Empty);
                }
            }, action);
        }

        public static T Opened<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().Last();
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
