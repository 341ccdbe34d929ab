namespace MOHAAC
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// A key=value settings file under the application folder. A missing file or key reads as "false".
    /// </summary>
    public sealed class Config
    {
        public string cfgFile = string.Empty;

        private string FullPath
        {
            get { return Path.Combine(Application.StartupPath, cfgFile); }
        }

        public string GetValue(string key)
        {
            try
            {
                if (File.Exists(FullPath))
                {
                    foreach (string line in File.ReadAllLines(FullPath))
                    {
                        int index = line.IndexOf('=');
                        if (index > 0 && line.Substring(0, index) == key)
                        {
                            return line.Substring(index + 1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.AddLine("Config.GetValue: " + ex.Message);
            }
            return "false";
        }

        public bool SetValue(string key, string value)
        {
            try
            {
                string folder = Path.GetDirectoryName(FullPath);
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                string[] lines = File.Exists(FullPath) ? File.ReadAllLines(FullPath) : new string[0];
                using (StreamWriter writer = new StreamWriter(FullPath, false))
                {
                    foreach (string line in lines)
                    {
                        if (!line.StartsWith(key + "=", StringComparison.Ordinal))
                        {
                            writer.WriteLine(line);
                        }
                    }
                    writer.WriteLine(key + "=" + value);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.AddLine("Config.SetValue: " + ex.Message);
                return false;
            }
        }
    }
}
