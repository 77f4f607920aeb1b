using System.IO;
using System.Threading;

namespace DaldaTro.Diagnostics.Models.Diagnostic
{
    /// <summary>
    /// Static state shared by both the send flow and the save flow; GetRequiredPath must run first
    /// to fill it.
    /// </summary>
    public class CollectAndSendLog
    {
        public static string UserMail;
        public static string UserID;
        public static string UserEmail;
        public static string DeviceHash;
        public static string AVLogSrcPath;
        public static string TempLogFolderPath;
        public static string ZipFileToUpload;

        /// <summary>
        /// Resolves the product's log folder by trying the registry, then Program Files, then this
        /// executable's folder. Returns false only when all three give an empty path.
        /// </summary>
        public static bool SetLogPath()
        {
            bool bStatus = false;

            string strLogPath3 = GetUserInfo.GetProductPathFromRegistry();
            if (strLogPath3.Length == 0)
            {
                // The Program Files fallback is not checked for existence, so a missing folder
                // still counts as found here.
                strLogPath3 = GetUserInfo.GetProductPathFromProgramFiles();
                if (strLogPath3.Length == 0)
                {
                    // specially added for the scenario if product path is not there in the registry and program files also.
                    // this will happend in case of the OEM product signed with the digital certificate chained under different scenario.
                    strLogPath3 = GetUserInfo.GetProductPathFromExecutable();
                }
            }

            AVLogSrcPath = strLogPath3;

            if (AVLogSrcPath.Length > 0)
            {
                // Example: "C:\Program Files\DaldaTro" becomes "C:\Program Files\DaldaTro\Log".
                AVLogSrcPath = AVLogSrcPath + "\\Log";
                bStatus = true;
            }
            else
            {
                bStatus = false;
            }

            return bStatus;
        }

        /// <summary>
        /// Fills the user, device and path fields. It fails when no product path is found or the
        /// temp path is empty.
        /// </summary>
        public static bool GetRequiredPath()
        {
            bool bStatus = false;

            (UserID, UserEmail) = GetUserInfo.GetUserID();

            DeviceHash = GetUserInfo.GetDeviceHash();

            // The user ID is appended even when only the email is present, which can leave a
            // trailing "|".
            if (UserID.Length > 0 || UserEmail.Length > 0)
            {
                DeviceHash = DeviceHash + "|" + UserID;
            }

            if (!SetLogPath())  // Retrieving the correct Log Source U3AV Setup exe file Path
            {
                return bStatus;
            }

            TempLogFolderPath = Path.GetTempPath();
            if (TempLogFolderPath.Length > 0)
            {
                // GetTempPath ends with a separator, so plain concatenation gives
                // "...\Temp\TempDiagnostic".
                TempLogFolderPath = TempLogFolderPath + "TempDiagnostic";
                // The zip step below writes to this same path through Path.Combine, so both
                // strings must stay in step.
                ZipFileToUpload = TempLogFolderPath + "\\Zip\\DaldaTro-Report.zip";
                bStatus = true;
            }

            return bStatus;
        }

        /// <summary>
        /// Collects, zips and uploads the report, and returns a status text for the UI. It returns
        /// "" when the temp folder cannot be created or zipping fails.
        /// </summary>
        public static string GenrateAndSendLog(string strmsg)
        {
            string strSendToServerMsg = strmsg;

            if (!GetRequiredPath())
            {
                return "Log and Product Path Not Found !!!";
            }

            // Recreating the folder wipes any earlier report, so ZipFile.CreateFromDirectory never
            // meets an existing archive.
            if (CollectLogs.CreateTempLogFolder(TempLogFolderPath))
            {
                // write the user info into file        
                CollectLogs.WriteUserInfoToFile(Path.Combine(TempLogFolderPath, "Logs\\UserInfo.txt"), DeviceHash, UserID, UserEmail);
                CollectLogs.ListAV(Path.Combine(TempLogFolderPath, "Logs\\AntivirusProduct.lst"));
                CollectLogs.SystemInfo(Path.Combine(TempLogFolderPath, "Logs\\SystemInfo.txt"));

                // copy the log sources from the path where u3av executable exist to temp directory
                CollectLogs.CopyDirectory(AVLogSrcPath, Path.Combine(TempLogFolderPath, "Logs\\av"));

                // compress the temp folder and create a zip 
                if (CollectLogs.ZipTheFiles(Path.Combine(TempLogFolderPath, "Logs"), Path.Combine(TempLogFolderPath, "Zip\\DaldaTro-Report.zip")))
                {
                    // send the log to the server
                    if (SengLogToServer.SendData(ZipFileToUpload, DeviceHash, strSendToServerMsg))
                    {
                        return "Report Sent Successfully !!!";
                    }
                    else
                    {
                        return "Report not sent [Error Occured] !!!";
                    }
                }
            }

            return "";
        }

        public static string GenrateAndSaveLog()
        {
            if (!GetRequiredPath())
            {
                return "Log and Product Path Not Found !!!";
            }

            // The dialog is shown before any collecting, so cancelling skips the slow WMI and
            // systeminfo work.
            if (CollectLogs.CreateTempLogFolder(TempLogFolderPath))
            {
                // open save dialog and wait for filename
                string filePath = CollectLogs.GetSaveDialogStatus(ZipFileToUpload);

                // if empty return no change made by the user
                if (filePath.Length <= 0)
                {
                    return "";
                }

                // write the user info into file        
                CollectLogs.WriteUserInfoToFile(Path.Combine(TempLogFolderPath, "Logs\\UserInfo.txt"), DeviceHash, UserID, UserEmail);
                CollectLogs.ListAV(Path.Combine(TempLogFolderPath, "Logs\\AntivirusProduct.lst"));
                CollectLogs.SystemInfo(Path.Combine(TempLogFolderPath, "Logs\\SystemInfo.txt"));

                // copy the log sources from the path where u3av executable exist to temp directory
                CollectLogs.CopyDirectory(AVLogSrcPath, Path.Combine(TempLogFolderPath, "Logs\\av"));

                // compress the temp folder and create a zip 
                if (CollectLogs.ZipTheFiles(Path.Combine(TempLogFolderPath, "Logs"), Path.Combine(TempLogFolderPath, "Zip\\DaldaTro-Report.zip")))
                {
                    // copy the zip file to the file name selected in save dialog
                    CollectLogs.SaveToDisk(ZipFileToUpload, filePath);

                    // Add small delay to ensure file release
                    System.Threading.Thread.Sleep(1000);

                    // delete the temp directory
                    Directory.Delete(TempLogFolderPath, true);

                    // return the filename selected in the save dialog
                    return filePath;
                }
            }

            return "";
        }

        // for debugging purpose
        public static void Open_file(string path)
        {
            CollectLogs.GetSaveDialogStatus(path);
        }
    }
}
