/*
 * Bindable version texts: each of the six properties sets its field through SetProperty, so
 * assigning the same text again raises no PropertyChanged.
 */
namespace DaldaTro.Models.AVModels
{
    /// <summary>
    /// Version texts of the product parts, copied from the ProductInfo struct.
    /// </summary>
    public class ProductInfoEntity : BaseEntity
    {
        #region Fields

        private string _coreScanEngineVersion;
        private string _virusScanEngineVersion;
        /// <summary>
        /// The ProductInfo struct spells this field ThreatDefinationVer, so searching by the
        /// struct's name will not find this property.
        /// </summary>
        private string _threatDefinitionVersion;
        /// <summary>
        /// Corresponds to LastLiveUpdate in the struct, the one field there without a Ver suffix.
        /// </summary>
        private string _lastLiveUpdateVersion;
        private string _updateVersion;
        private string _firstPriorityVersion;

        #endregion Fields

        /// <summary>
        /// Each struct field holds at most 99 characters plus the terminator, so texts marshalled
        /// from it never exceed that length.
        /// </summary>
        public string CoreScanEngineVersion
        {
            get { return _coreScanEngineVersion; }
            set { SetProperty(ref _coreScanEngineVersion, value); }
        }

        public string VirusScanEngineVersion
        {
            get { return _virusScanEngineVersion; }
            set { SetProperty(ref _virusScanEngineVersion, value); }
        }

        public string ThreatDefinitionVersion
        {
            get { return _threatDefinitionVersion; }
            set { SetProperty(ref _threatDefinitionVersion, value); }
        }

        public string LastLiveUpdateVersion
        {
            get { return _lastLiveUpdateVersion; }
            set { SetProperty(ref _lastLiveUpdateVersion, value); }
        }

        public string UpdateVersion
        {
            get { return _updateVersion; }
            set { SetProperty(ref _updateVersion, value); }
        }

        public string FirstPriorityVersion
        {
            get { return _firstPriorityVersion; }
            set { SetProperty(ref _firstPriorityVersion, value); }
        }
    }
}
