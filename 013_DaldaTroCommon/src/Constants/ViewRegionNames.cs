/*
 * Holds three classes of string constants: a single region name, identifiers named for boolean
 * events, and names for user controls.
 */
namespace DaldaTro.Common.Constants
{
    public class ViewRegionNames
    {
        public const string MainContentRegion = "MainContentRegion";
    }

    public class BoolEventConstants
    {
        public const string ScanningOnStatusUpdate = "ScanningOnStatusUpdate";
        /// <summary>
        /// The value capitalises Update while the constant name does not, so comparisons must use
        /// the constant.
        /// </summary>
        public const string LiveupdateOnStatusUpdate = "LiveUpdateOnStatusUpdate";
        public const string LoginStatusUpdate = "LoginStatusUpdate";
        public const string ModalOpenClose = "ModalOpenClose";
        public const string USBAddWhitelistUpdate = "USBAddWhitelistUpdate";
        /// <summary>
        /// The value DataLoaderISOn differs from the constant name, so text built from the name
        /// would not match.
        /// </summary>
        public const string DataprocessLoader = "DataLoaderISOn";
        public const string IsBackButtonVisible = "IsBackButtonVisible";

    }

    //To Ensure that we only use the user control which is declared as constant to avoid issue with spelling 
    public class ViewRegionUserControlNames
    {
        public const string BlankView = "BlankView";
        public const string ScanningView = "ScanningView";
        /// <summary>
        /// Several values drop the View suffix or add a UC prefix, so a value cannot be derived
        /// from its constant name.
        /// </summary>
        public const string ExtensionView = "Extension";
        public const string UCScanReportView = "UCScanReport";
        public const string UCQuickScanView = "UCQuickScan";
        public const string ScanHistoryView = "ScanHistory";
        public const string UCLiveUpdateView = "UCLiveUpdate";
        public const string LoginView = "Login";
        public const string USBManagerToolsView = "USBManagerTools";
        public const string PerformanceView = "UCPerformance";
        public const string IdentityActivationView = "UCIdentityActivate";
        public const string IdentityView = "UCIdentity";
    }
}
