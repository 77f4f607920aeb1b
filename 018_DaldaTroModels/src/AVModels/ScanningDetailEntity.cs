/*
 * Scan details whose FilePath reads and writes a static field, so all instances share one path.
 */
namespace DaldaTro.Models.AVModels
{
    #region Namespaces

    using Prism.Mvvm;

    #endregion Namespaces

    public class ScanningDetailEntity : BaseEntity
    {
        #region Fields

        public static string _csFilePath = "";
        public static string _csPercentage = "0";
        public static string _csFilesCount = "0";
        public static string _csThreatCount = "0";

        #endregion Fields

        public string FilePath
        {
            get { return _csFilePath; }
            set { SetProperty(ref _csFilePath, value); }
        }
        /// <summary>
        /// Per-instance values with no change notification, separate from the static fields of
        /// similar name.
        /// </summary>
        public string m_csPercentage { get; set; }

        public string m_csFilesCount { get; set; }

        public string m_csThreatCount { get; set; }
    }
}
