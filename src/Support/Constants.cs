namespace Support
{
    /// <summary>
    /// Addresses of the match service and the texts and keys that SetupMatch uses.
    /// </summary>
    public static class Constants
    {
        // Match service: each address takes its values through string.Format.
        public const string MOHAACMasterServerReportServerCheckID = "http://match.example/checkid.php?id={0}";
        public const string MOHAACMasterServerRetrieveInfoViaCDNMD5 = "http://match.example/fileinfo.php?md5={0}";
        public const string SubmitNewSafeFileFromLocalServerURL = "http://match.example/upload.php?file={0}&md5={1}";
        public const string BroadcastSafeFiles = "http://match.example/setfiles.php?files={0}&id={1}";
        public const string MOHAACMasterServerCheckSafeFilesForID = "http://match.example/getfiles.php?id={0}";
        public const string MatchDetailsURL = "http://match.example/viewmatch.php?id={0}";
        public const string ChangePasswordURL = "http://account.example/changepassword.php?username={0}&old={1}&new={2}";

        // Replies of the match service.
        public const string OperationInvalidServerID = "INVALID_ID";
        public const string FileNotOnOurServersIdentifier = "file not found";
        public const string OperationFailureTryAgain = "FAILURE";
        public const string OperationSuccess = "SUCCESS";

        // Settings.
        public const string ConfigName_mpf = "matchsetup.cfg";
        public const string ScriptSafeFileLastSelectedKey = "LastSafeFileList";
        public const string ScriptBroadcastRCONMatch = "BroadcastRCON";
        public const string EmptyStringForConfigValue = "false";
        public const string True = "true";
        public const string False = "false";

        // Paths and file names.
        public const string PathForExtraFiles = "/SafeFiles";
        public const string EnvironmentWinDir = "windir";
        public const string ExplorerExe = "/explorer.exe";
        public const string EscapedBackSlash = "\\";
        public const string ForwardSlash = "/";
        public const string EmptyString = "";
        public const string NewLine = "\n";
        public const string pk3 = ".pk3";
        public const string PK3 = ".PK3";
        public const string Pk3Uppercase = "PK3";
        public const string txt = ".txt";

        // Texts shown to the user.
        public const string ArrowForListOfPK3sAndMD5sListing = " -> ";
        public const string UploadingPrefix = "Uploading ";
        public const string UploadingSuffix = "...\n";
        public const string PlacingPrefix = "Placing ";
        public const string PlacingSuffix = " (already on the match service)\n";
        public const string PleaseRemoveSafeFile = "Please remove the safe file ";
        public const string BecauseItIsOverSizeLimit = " because it is over the 60 MB size limit.";
        public const string BecauseItContainsPk3InFileName = " because it contains PK3 in its file name.";
        public const string BecauseItCouldNotBeFoundAnymore = " because it could not be found anymore.";
        public const string SafeFileChecksumChangedPrefix = "The safe file ";
        public const string BecauseItHasChangedChecksums = " has changed since it was listed. Please select it again.";
        public const string UploadError = "Upload error";
        public const string SafeFileMissingTitle = "Safe file missing";
        public const string ActivationCodeCopiedBefore = "The match ID ";
        public const string ActivationCodeCopiedAfter = " is set up and copied to the clipboard.";
        public const string ActivationCodeCopiedTitle = "Match set up";
        public const string ActivationCodeCopiedErrorTitle = "Match not set up";
        public const string PleaseTryAgain = " could not be set up. Please try again.";
        public const string OperationUnknownAlert = "The match service gave an unknown answer. Please try again.";
        public const string CouldYouReWriteEnabledPk3FilesIfYouGetTimeInTheFuture = "Files were added to the list. Do you want to save the new list?";
        public const string WriteEnablePK3Files = "Save the list of allowed files";
        public const string InvalidEnabledPk3File = "The selected list is not a valid list of pk3 files.";
        public const string GenericError = "Error";
        public const string PleaseSelectFilesContainOldACFiles = "Make a list of allowed files";
        public const string PleaseSelectFilesContainOldACFiles_2 = "Select the pk3 files that the match allows and save them as a list.";
        public const string WhatCreateMatchDoes = "Create match";
        public const string BroadCasts = "Publishes the match and its allowed files; with the box checked, the RCon broadcast panel opens.";
    }
}
