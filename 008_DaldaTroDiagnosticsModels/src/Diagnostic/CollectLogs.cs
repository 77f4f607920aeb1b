/*
 * Gathers diagnostic material on disk and packages it. A temporary folder gets Logs and Zip
 * subfolders; user info, the installed antivirus list, systeminfo output and the product's log
 * tree are written into Logs, and Logs is compressed into a zip under Zip. GenrateAndSendLog and
 * GenrateAndSaveLog call these in that order, and the save path first asks for a destination
 * through the dialog and later copies the zip there. WriteUserInfoToFile and ListAV swallow their
 * exceptions, so a failure there leaves a missing or partial file instead of stopping the run.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Management;
using System.Threading;

namespace DaldaTro.Diagnostics.Models.Diagnostic
{
    public class CollectLogs
    {
        // Write the User Info into a File
        public static void WriteUserInfoToFile(string filePath, string deviceHash, string userId, string userEmail)
        {
            // Any failure, such as a missing Logs folder, is swallowed and no file is written.
            try
            {
                // Three lines joined with \n: Device hash, User ID and User Email. A null argument
                // appears as empty text in the interpolation.
                string userInfo = $"Device hash: {deviceHash}\nUser ID: {userId}\nUser Email: {userEmail}";
                File.WriteAllText(filePath, userInfo);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true once both subfolders exist. An existing folder is wiped first, which also
        /// removes an earlier report zip; ZipFile.CreateFromDirectory will not overwrite an
        /// existing archive.
        /// </summary>
        public static bool CreateTempLogFolder(string directoryPath)
        {
            bool bStatus = false;

            try
            {
                // check if the directory already present
                if (Directory.Exists(directoryPath))
                {
                    // delete the folder if already present
                    Directory.Delete(directoryPath, true);
                    Thread.Sleep(1000);

                    // create the temp directory once again
                    Directory.CreateDirectory(Path.Combine(directoryPath, "Logs"));
                    Directory.CreateDirectory(Path.Combine(directoryPath, "Zip"));
                }
                else
                {
                    // CreateDirectory builds any missing parents, so the Logs call also creates
                    // directoryPath itself.
                    Directory.CreateDirectory(Path.Combine(directoryPath, "Logs"));
                    Directory.CreateDirectory(Path.Combine(directoryPath, "Zip"));
                }
                bStatus = true;
            }
            catch (Exception)
            {
                // Any IO or permission error, including one from the delete, gives false, and the
                // callers then skip collection.
                bStatus = false;
            }

            return bStatus;
        }

        // store the installed Antivirus Product List in the specified output file
        // this goes to logs/antivirusproduct.lst
        public static void ListAV(string avLogFile)
        {
            try
            {
                // The writer creates or truncates the file before the query runs, so a failing
                // query leaves an empty or partial list.
                using (StreamWriter outputFile = new StreamWriter(avLogFile))
                {
                    // Queries the Windows Security Center WMI namespace; each registered antivirus
                    // product produces one line.
                    ManagementObjectSearcher avSearcher = new ManagementObjectSearcher("root\\SecurityCenter2", "SELECT * FROM AntiVirusProduct");
                    foreach (ManagementObject virus in avSearcher.Get())
                    {
                        // A product without a displayName is written as Unknown.
                        string productName = virus["displayName"]?.ToString() ?? "Unknown";
                        outputFile.WriteLine(productName);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        // executes systeminfo and store the output at the specified file location.
        // this goes to logs/systeminfo.txt
        public static void SystemInfo(string sysinfoLogFile)
        {
            // Exceptions from starting cmd.exe or writing the file are not caught here and reach
            // the caller.
            ProcessStartInfo processInfo;
            Process process;

            processInfo = new ProcessStartInfo();
            processInfo.FileName = "cmd.exe";
            processInfo.Arguments = $"/c systeminfo";
            // Redirecting output requires UseShellExecute to be false; CreateNoWindow keeps a
            // console window from appearing.
            processInfo.RedirectStandardOutput = true;
            processInfo.UseShellExecute = false;
            processInfo.CreateNoWindow = true;

            using (process = Process.Start(processInfo))
            {
                // Reading all output before WaitForExit avoids a hang when the child fills the
                // redirected pipe buffer.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Prefixes a header line and a blank line, and overwrites any existing file.
                File.WriteAllText(sysinfoLogFile, "Command 'systeminfo' output:\n\n" + output);
            }
        }

        // copy the log files from the given source directory to our destination directory
        public static void CopyDirectory(string sourceDir, string destDir)
        {
            // Created up front, so an av folder exists even when there are no logs to copy.
            if (!Directory.Exists(destDir))
            {
                Directory.CreateDirectory(destDir);
            }

            // A missing source copies nothing and raises no error; failures during the copy itself
            // throw to the caller.
            if (Directory.Exists(sourceDir))
            {
                var files = Directory.GetFiles(sourceDir);
                foreach (var file in files)
                {
                    string fileName = Path.GetFileName(file);
                    string destFile = Path.Combine(destDir, fileName);
                    // Files that already exist at the destination are overwritten.
                    File.Copy(file, destFile, true);
                }

                var directories = Directory.GetDirectories(sourceDir);
                foreach (var directory in directories)
                {
                    string dirName = Path.GetFileName(directory);
                    string destSubDir = Path.Combine(destDir, dirName);
                    // Recurses per subfolder; for example, Log\Scan\a.txt lands at
                    // Logs\av\Scan\a.txt.
                    CopyDirectory(directory, destSubDir);
                }
            }
        }

        // zipping the tempfolder/Logs and storing the DaldaTro-Report.zip at the tempfolder/zip
        public static bool ZipTheFiles(string sourceDir, string destDir)
        {
            // destDir names the zip file to create, not a directory, and the folder that holds it
            // must already exist.
            bool bStatus = false;

            try
            {
                // A missing source folder or an empty path gives false; a null path throws inside
                // the try and also gives false.
                if (Directory.Exists(sourceDir) && destDir.Length > 0 && sourceDir.Length > 0)
                {
                    // The entries are the contents of Logs with no top-level Logs folder; an
                    // existing archive at destDir makes this throw, and the method then returns
                    // false.
                    ZipFile.CreateFromDirectory(sourceDir, destDir);
                    bStatus = true;
                }
            }
            catch (Exception)
            {
                bStatus = false;
            }

            return bStatus;
        }

        /// <summary>
        /// Copies the finished zip to the chosen path, overwriting it, and returns that path. A
        /// missing source zip, an empty path or a failed copy returns an empty string.
        /// </summary>
        public static string SaveToDisk(string existingFilePath, string selectedFilePath)
        {
            string SaveStatus = "";

            if (!File.Exists(existingFilePath))
            {
                return SaveStatus;
            }

            if (existingFilePath.Length <= 0 || selectedFilePath.Length <= 0)
            {
                return SaveStatus;
            }

            try
            {
                File.Copy(existingFilePath, selectedFilePath, true);
                SaveStatus = selectedFilePath;
            }
            catch (Exception)
            {
                SaveStatus = "";
            }

            return SaveStatus;
        }

        /// <summary>
        /// Shows a modal save dialog prefilled from existingFilePath and returns the chosen full
        /// path, or an empty string on cancel or empty input.
        /// </summary>
        public static string GetSaveDialogStatus(string existingFilePath)
        {
            string SaveFileName = "";

            if (existingFilePath.Length <= 0)
            {
                return SaveFileName;
            }

            // For example, with ...\Zip\DaldaTro-Report.zip the dialog suggests
            // DaldaTro-Report.zip with default extension .zip and starts on the ZIP filter.
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Title = DiagnosticsConstants.SaveDlgTitle,
                FileName = Path.GetFileName(existingFilePath),
                DefaultExt = Path.GetExtension(existingFilePath),
                Filter = DiagnosticsConstants.SaveDlgFilter
            };

            bool? result = saveFileDialog.ShowDialog();

            // Only true counts as acceptance; false or null leave the result empty.
            if (result == true)
            {
                // Return full path including file name
                SaveFileName = saveFileDialog.FileName; // Includes directory and file name
            }

            return SaveFileName;
        }
    }
}
