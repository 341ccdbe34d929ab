/*
 * Appends one text line to log.txt in the application folder. The file is opened and closed on
 * every call, so nothing holds it open between writes.
 */
namespace MOHAAC {
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Log class used to create a log.txt for errors that occur during runtime.
    ///
    /// This makes it easier to debug problems.
    /// </summary>
    public sealed class Log {
        /// <summary>
        /// Initializes a new instance of the Log class.
        /// </summary>
        public Log() {
        }

        /// <summary>
        /// Writes a message to the log.txt file in the application folder.
        /// </summary>
        /// <param name="line">Message for debugging.</param>
        public static void AddLine(string line) {
            // Any failure to open or write the file is swallowed, so logging never throws into the
            // caller.
            try {
                using (FileStream fs = new FileStream(Application.StartupPath + "/log.txt", FileMode.Append, FileAccess.Write)) {
                    // The system's default code page encodes the line, and CRLF ends it, so each
                    // call adds exactly one line.
                    byte[] info = System.Text.Encoding.Default.GetBytes(line + "\r\n");
                    fs.Write(info, 0, info.Length);
                }
            } catch {
            }
        }
    }
}
