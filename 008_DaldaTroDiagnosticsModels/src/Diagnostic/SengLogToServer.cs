/*
 * Uploads a diagnostic zip as JSON. The whole file is read into memory and split into 7 MB chunks,
 * and each chunk is posted in its own request with the shared report entry and one base64
 * attachment entry. Device and OS details are gathered once through GetUserInfo and reused for
 * every chunk. The upload stops with false at the first non-success response or exception; true
 * means no request failed.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace DaldaTro.Diagnostics.Models.Diagnostic
{
    public class SengLogToServer
    {
        /// <summary>
        /// Reorders the arguments for SendLogs, which takes the message before the ID;
        /// CollectAndSendLog passes its device hash as strUID.
        /// </summary>
        public static bool SendData(string strPath, string strUID, string strMessage)
        {
            return SendLogs(strPath, strMessage, strUID);
        }

        // Method to send logs to App Center API 
        public static bool SendLogs(string attachmentFilePath, string strMessage, string strUID)
        {
            try
            {
                // 7,340,032 bytes per chunk. A 15,728,640-byte zip gives 3 chunks of 7,340,032,
                // 7,340,032 and 1,048,576 bytes; an empty file gives 0 chunks, so nothing is
                // posted and the method returns true.
                const int chunkSize = 7 * 1024 * 1024;  // 7MB chunk size

                // Read the file to send for API input
                byte[] attachmentFileData = System.IO.File.ReadAllBytes(attachmentFilePath);

                // Calculate the number of chunks
                int attachmentNumChunks = (int)Math.Ceiling((double)attachmentFileData.Length / chunkSize);

                // One client serves all chunks, so the two headers set below go on every request;
                // the client is disposed after the last one.
                using (var httpClient = new HttpClient())
                {
                    // Build the HTTP headers
                    httpClient.DefaultRequestHeaders.Add(DiagnosticsConstants.AppSecretString, DiagnosticsConstants.AppSGUID.ToString());
                    httpClient.DefaultRequestHeaders.Add(DiagnosticsConstants.InstallIDString, DiagnosticsConstants.InstallId);

                    // Create common data
                    var now = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
                    // Gathered once, so every chunk carries the same timestamp and device details.
                    string osVersion = Environment.OSVersion.VersionString;
                    string osName = GetUserInfo.GetOsName();
                    string systemModel = GetUserInfo.GetSystemModelName();
                    string productVersion = GetUserInfo.GetProductVersion();

                    // Build the crash log entry
                    var crashLog = new AppCenterJSON.LogEntry
                    {
                        Type = DiagnosticsConstants.EventType,
                        Timestamp = now,
                        AppLaunchTimestamp = now,
                        Id = Guid.NewGuid().ToString(),       // Use a new GUID
                        Fatal = true,
                        ProcessName = DiagnosticsConstants.ProcessName,
                        Device = new AppCenterJSON.DeviceInfo
                        {
                            AppVersion = productVersion,
                            AppBuild = DiagnosticsConstants.AppBuild,
                            SdkName = DiagnosticsConstants.SdkName,
                            SdkVersion = DiagnosticsConstants.SdkVersion,
                            OsName = osName,
                            OsVersion = osVersion,
                            Model = systemModel,
                            Locale = DiagnosticsConstants.Locale,
                        },
                        UserId = strUID,
                        Exception = new AppCenterJSON.ExceptionInfo
                        {
                            Type = DiagnosticsConstants.ExceptionType,
                            Message = strMessage,
                            Frames = new object[] { }
                        }
                    };

                    // Process each attachment chunk (if any)
                    for (int i = 0; i < attachmentNumChunks; i++)
                    {
                        // Slice the attachment data
                        int offset = i * chunkSize;
                        // Every chunk is full except the last; with the 15,728,640-byte file,
                        // chunk 3 starts at 14,680,064 and takes 1,048,576 bytes.
                        int currentChunkSize = Math.Min(offset + chunkSize, attachmentFileData.Length) - offset;
                        byte[] chunkData = new byte[currentChunkSize];
                        Array.Copy(attachmentFileData, offset, chunkData, 0, currentChunkSize);
                        // Base64 turns a full chunk into 9,786,712 characters. Each attachment's
                        // name is the zip's base name plus a three-digit index, such as
                        // DaldaTro-Report.001, and the same report entry is resent with every
                        // chunk.
                        string attachmentDataBase64 = Convert.ToBase64String(chunkData);

                        // Build the attachment entry
                        var attachment = new AppCenterJSON.ErrorAttachment
                        {
                            Type = DiagnosticsConstants.AttachmentType,
                            Timestamp = now,
                            ContentType = DiagnosticsConstants.ContentTypeZIP,
                            Data = attachmentDataBase64,
                            ErrorId = crashLog.Id,    // Same GUID as in crash log
                            Id = Guid.NewGuid().ToString(),
                            FileName = Path.GetFileNameWithoutExtension(attachmentFilePath) + "." + (i + 1).ToString("D3"),
                            Device = crashLog.Device, // Same device info
                        };

                        // Build the payload log list of entries
                        var logEntries = new List<AppCenterJSON.LogEntry>
                        {
                            crashLog,
                            attachment
                        };

                        // Wrap the log entries in a container
                        var payload = new AppCenterJSON.LogsPayload
                        {
                            Logs = logEntries
                        };

                        // Serialize the payload to JSON (camelCase property names)
                        string jsonPayload = JsonConvert.SerializeObject(payload, new JsonSerializerSettings
                        {
                            ContractResolver = new CamelCasePropertyNamesContractResolver(),
                            NullValueHandling = NullValueHandling.Ignore
                        });

                        // Prepare the HTTP content
                        var content = new StringContent(jsonPayload, Encoding.UTF8, DiagnosticsConstants.ContentTypeJSON);

                        // Send the HTTP request
                        var response = httpClient.PostAsync(DiagnosticsConstants.ApiUrl, content).Result;

                        // Null fields are omitted, so attachment entries carry no fatal, exception
                        // or userId keys. .Result blocks until each post finishes, and the first
                        // non-success status returns false after the earlier chunks have already
                        // been sent.
                        if (!response.IsSuccessStatusCode)
                        {
                            return false;
                        }
                    }

                    // Return true if all chunks are sent successfully
                    return true;
                }
            }
            catch (Exception)
            {
                // A missing or unreadable file, a network failure or a serialization error all end
                // here as false.
                return false;
            }
        }
    }
}
