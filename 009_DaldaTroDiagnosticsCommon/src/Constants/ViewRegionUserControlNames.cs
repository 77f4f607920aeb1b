/*
 * Names the user controls for sending and downloading reports, for message boxes, and for their
 * success, error and loading states.
 */
namespace DaldaTro.Diagnostics.Common.Constants
{
    /// <summary>
    /// shows user controls instantly under a region
    /// </summary>
    public class ViewRegionUserControlNames
    {
        /// <summary>
        /// Several values, including this one, differ from the constant name, so code that compares
        /// names sees only the string value.
        /// </summary>
        public const string UCScanReportView = "UCSendReport";
        public const string UCMessagebox = "Messagebox";
        public const string UCReportProblem = "UCReportProblem";
        public const string UCReportSendSuccess = "UCSendSuccess";
        public const string UCReportSendError = "UCSendError";
        public const string UCDownloadReport = "UCDownloadReport";
        public const string UCDownloadReportSuccess = "UCDownloadSuccess";
        public const string UCDownloadError = "UCDownloadError";
        public const string UCDownloadLoader = "UCDownloadingLoader";
    }
}
