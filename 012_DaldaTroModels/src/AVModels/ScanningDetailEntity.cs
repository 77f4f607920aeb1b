/*
 * FilePath reads and writes the static _csFilePath, so every instance shares one path, while the
 * m_cs properties are per instance and separate from the static fields with similar names.
 */
namespace DaldaTro.Models.AVModels
{
    public class ScanningDetailEntity : BaseEntity
    {
        public static string _csFilePath = "";
        public static string _csPercentage = "0";
        public static string _csFilesCount = "0";
        public static string _csThreatCount = "0";

        public string FilePath
        {
            get { return _csFilePath; }
            set { SetProperty(ref _csFilePath, value); }
        }

        public string m_csPercentage { get; set; }
        public string m_csFilesCount { get; set; }
        public string m_csThreatCount { get; set; }

    }
}
