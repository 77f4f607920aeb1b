/*
 * Data shapes that Newtonsoft.Json serializes into the payload SendLogs posts. A LogsPayload wraps
 * a list of LogEntry items, and each request holds one report entry plus one ErrorAttachment
 * carrying a chunk of the zip. Every JSON key is fixed by a JsonProperty attribute, and the keys
 * are already camelCase.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DaldaTro.Diagnostics.Models.Diagnostic
{
    /// <summary>
    /// Only a container for the nested types; it has no members of its own.
    /// </summary>
    public class AppCenterJSON
    {
        public class LogsPayload
        {
            [JsonProperty("logs")]
            public List<LogEntry> Logs { get; set; }
        }

        // Inheritance for Log Entries
        public class LogEntry
        {
            /// <summary>
            /// SendLogs sets handledError here on the report entry and errorAttachment on each
            /// chunk entry.
            /// </summary>
            [JsonProperty("type")] public string Type { get; set; }
            [JsonProperty("timestamp")] public string Timestamp { get; set; }
            [JsonProperty("appLaunchTimestamp")] public string AppLaunchTimestamp { get; set; }
            [JsonProperty("id")] public string Id { get; set; }
            /// <summary>
            /// Nullable so that it is left out when nulls are ignored, as they are for attachment
            /// entries.
            /// </summary>
            [JsonProperty("fatal")] public bool? Fatal { get; set; }
            [JsonProperty("processName")] public string ProcessName { get; set; }
            [JsonProperty("device")] public DeviceInfo Device { get; set; }
            [JsonProperty("userId")] public string UserId { get; set; }
            [JsonProperty("exception")] public ExceptionInfo Exception { get; set; }
        }

        // Error Attachment Class
        public class ErrorAttachment : LogEntry
        {
            /// <summary>
            /// Deriving from LogEntry lets an attachment share the logs list; the serializer writes
            /// the runtime type, so these fields appear alongside the inherited ones.
            /// </summary>
            [JsonProperty("contentType")] public string ContentType { get; set; }
            [JsonProperty("data")] public string Data { get; set; }
            /// <summary>
            /// Holds the Id of the report entry this chunk belongs to.
            /// </summary>
            [JsonProperty("errorId")] public string ErrorId { get; set; }
            [JsonProperty("fileName")] public string FileName { get; set; }
        }

        public class DeviceInfo
        {
            [JsonProperty("appVersion")] public string AppVersion { get; set; }
            [JsonProperty("appBuild")] public string AppBuild { get; set; }
            [JsonProperty("sdkName")] public string SdkName { get; set; }
            [JsonProperty("sdkVersion")] public string SdkVersion { get; set; }
            [JsonProperty("osName")] public string OsName { get; set; }
            [JsonProperty("osVersion")] public string OsVersion { get; set; }
            [JsonProperty("model")] public string Model { get; set; }
            [JsonProperty("locale")] public string Locale { get; set; }
        }

        public class ExceptionInfo
        {
            [JsonProperty("type")] public string Type { get; set; }
            [JsonProperty("message")] public string Message { get; set; }
            /// <summary>
            /// SendLogs sets an empty array, which is written as [].
            /// </summary>
            [JsonProperty("frames")] public object[] Frames { get; set; }
        }
    }
}
