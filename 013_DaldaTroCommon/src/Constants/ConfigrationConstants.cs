/*
 * Groups string constants whose values mostly carry a screen prefix such as UCSettings_ or
 * UCTools_, plus one unprefixed maxLimitForQuarantineData value.
 */
namespace DaldaTro.Common.Constants
{
    public class ConfigrationConstants
    {
        /// <summary>
        /// Being const, each value is copied into calling assemblies when they compile, so changing
        /// a value needs those callers rebuilt.
        /// </summary>
        public const string MaxLimitForQuarantineData = "maxLimitForQuarantineData";

        public const string IniFile_UCQuickScan_CustomScan = "UCQuickScan_CustomScan";

        public const string IniFile_UCSettings_ProxySetting = "UCSettings_ProxySetting";
        public const string IniFile_UCSettings_SkipCompressed = "UCSettings_SkipCompressed";
        public const string IniFile_UCSettings_EnableOnCopy = "UCSettings_EnableOnCopy";
        public const string IniFile_UCSettings_BlockReplicationPattern = "UCSettings_BlockReplicationPattern";
        public const string IniFile_UCSettings_EnableAutoClean = "UCSettings_EnableAutoClean";
        public const string IniFile_UCSettings_HeuristicScan = "UCSettings_HeuristicScan";
        public const string IniFile_UCSettings_ScanCookies = "UCSettings_ScanCookies";
        public const string IniFile_UCSettings_ActiveMonitor = "UCSettings_ActiveMonitor";
        public const string IniFile_UCSettings_DoNoTakeQuarantineBackup = "UCSettings_DoNoTakeQuarantineBackup";
        /// <summary>
        /// The value has an underscore before Name that the constant name lacks, so callers must
        /// use the constant rather than rebuild the text from its name.
        /// </summary>
        public const string IniFile_UCSettings_ScanByName = "UCSettings_ScanBy_Name";


        public const string IniFile_UCTools_Crypmonitor = "UCTools_Crypmonitor";

        public const string IniFile_Schedular_Ondetecttion = "Schedular_Ondetecttion";
    }
}
