namespace Support
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// The script commands a match bans, one a line in bannedcommands.txt beside the program.
    /// </summary>
    public static class ScriptCommands
    {
        public static List<string> GetBanList()
        {
            string file = Path.Combine(Application.StartupPath, "bannedcommands.txt");
            if (!File.Exists(file))
            {
                return new List<string>();
            }
            return File.ReadAllLines(file).Select(line => line.Trim()).Where(line => line.Length > 0).ToList();
        }
    }
}
