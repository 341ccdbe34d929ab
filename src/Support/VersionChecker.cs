namespace Support
{
    using System;
    using System.Net;
    using System.Windows.Forms;
    using MOHAAC;

    /// <summary>
    /// Asks the update service which version is the latest for a user.
    /// </summary>
    public static class VersionChecker
    {
        public const string LatestVersionURL = "http://update.example/version.php?username={0}";

        /// <summary>
        /// True when the service names this build's version; false when it names another or cannot be reached.
        /// </summary>
        public static bool IsLatestVersion(string username)
        {
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    string latest = webClient.DownloadString(string.Format(LatestVersionURL, Uri.EscapeDataString(username)));
                    return latest.Trim() == Application.ProductVersion;
                }
            }
            catch (Exception ex)
            {
                Log.AddLine("IsLatestVersion: " + ex.Message);
                return false;
            }
        }
    }
}
