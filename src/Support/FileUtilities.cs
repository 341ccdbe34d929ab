namespace Support
{
    using MOHAAC;

    /// <summary>
    /// Checksums of the files a match allows.
    /// </summary>
    public sealed class FileUtilities
    {
        public string ComputeMd5Hash(string fileName)
        {
            return MOHAACFunctions.GetMD5HashFromFile(fileName);
        }
    }
}
