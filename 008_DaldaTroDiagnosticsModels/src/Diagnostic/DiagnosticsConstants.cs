/*
 * Holds the literal values the diagnostics code shares: upload request headers, field values for
 * the JSON report, WMI queries and property names, the product's registry location, token claim
 * names, OS labels and save-dialog text. The class is internal, so only this assembly can read
 * these values.
 */
using System;

namespace DaldaTro.Diagnostics.Models.Diagnostic
{
    class DiagnosticsConstants
    {
        /// <summary>
        /// Endpoint for the India region by default; other regions use a different host. It is the
        /// DiagnosticsApiUrl setting of the program's configuration file.
        /// </summary>
        public static string ApiUrl => Properties.Settings.Default.DiagnosticsApiUrl;

        /// <summary>
        /// SendLogs sends this, in its Guid.ToString form, as the value of the app-secret header.
        /// </summary>
        public static Guid AppSGUID { get; } = new Guid("00000000-0000-0000-0000-000000000000");

        /// <summary>
        /// Value of the install-id header on every upload request.
        /// </summary>
        public const string InstallId = "00000000-0000-0000-0000-000000000001";
        public const string AppSecretString = "app-secret";
        public const string InstallIDString = "install-id";

        /// <summary>
        /// Type of the report entry; chunk entries use AttachmentType instead.
        /// </summary>
        public const string EventType = "handledError";
        public const string ProcessName = "DaldaTro.exe";
        public const string AppBuild = "0";
        public const string SdkName = "appcenter.windows";
        public const string SdkVersion = "1.0.0";
        public const string Locale = "en-US";
        /// <summary>
        /// Exception type on the report; the user's message is carried in that exception's message
        /// field.
        /// </summary>
        public const string ExceptionType = "System.Diagnostic.Report";

        public const string AttachmentType = "errorAttachment";
        public const string ContentTypeZIP = "application/zip";
        public const string ContentTypeJSON = "application/json";

        public const string CPUIdQuery = "select ProcessorId from Win32_Processor";
        /// <summary>
        /// GetCpuId reads this property from a Win32_Processor result; SerialNumberString plays the
        /// same part for Win32_BIOS.
        /// </summary>
        public const string ProcessorIdString = "ProcessorId";
        public const string BiosSerialNumberQuery = "select SerialNumber from Win32_BIOS";
        public const string SerialNumberString = "SerialNumber";

        /// <summary>
        /// Key under HKEY_LOCAL_MACHINE that holds the token, install folder and version values
        /// GetUserInfo reads.
        /// </summary>
        public const string RegPath = @"SOFTWARE\DaldaTro";
        public const string TokenKeyName = "Access_Token";
        public const string AppKeyName = "AppFolder";
        public const string VersionKeyName = "ProductVersionNo";

        // these keys for the JWT access token TokenKeyName
        public const string JWTKeyAlias = "alias";
        /// <summary>
        /// GetUserID returns the sub claim as the user ID and the alias claim as the email.
        /// </summary>
        public const string JWTKeySub = "sub";

        // this is for getting OS info
        public const string OSWindows = "Windows";
        public const string OSLinux = "Linux";
        public const string OSmacOS = "macOS";
        public const string OSUnknownOS = "Unknown OS";

        public const string SystemModelNameQuery = "SELECT * FROM Win32_ComputerSystem";
        public const string SecurityCenterPath = "root\\SecurityCenter2";
        public const string AVListQuery = "SELECT * FROM AntiVirusProduct";
        public const string CmdExe = "cmd.exe";
        public const string SysInfoCommand = "/c systeminfo";
        public const string SysInfoOutString = "Command 'systeminfo' output:\n\n";

        public const string SaveDlgTitle = "DaldaTro.Diagnostics";
        /// <summary>
        /// Pairs of description|pattern, giving two filter entries; the dialog starts on the first.
        /// </summary>
        public const string SaveDlgFilter = "ZIP files (.zip)|*.zip|All files (*.*)|*.*";
    }
}
