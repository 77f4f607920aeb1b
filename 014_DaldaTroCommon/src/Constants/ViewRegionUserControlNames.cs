/*
 * Names four user-control views; ExtensionView maps to "Extension" and UCScanReportView to
 * "UCScanReport", not their constant names.
 */
namespace DaldaTro.Common.Constants
{
    public class ViewRegionUserControlNames
    {
        public const string BlankView = "BlankView";
        public const string ScanningView = "ScanningView";
        public const string ExtensionView = "Extension";
        public const string UCScanReportView = "UCScanReport";
    }
}
