/*
 * Thirteen flags, one per optional setting or tool; each is a plain auto-property that never calls
 * SetProperty, so assigning one raises no PropertyChanged despite the BaseEntity base.
 */
namespace DaldaTro.Models.AVModels
{
    /// <summary>
    /// Which optional settings and tools the UI shows, as read from DaldaTro.ini; false hides the
    /// control.
    /// </summary>
    public class ControlVisibilityEntity : BaseEntity
    {
        /// <summary>
        /// Set every flag before a view binds to this entity, since bindings will not notice later
        /// assignments.
        /// </summary>
        public bool IsScanByNameSettingVisible { get; set; }
        public bool IsCustomScanSettingVisible { get; set; }
        public bool IsSkipCompressedVisible { get; set; }
        public bool IsEnableOnCopyVisible { get; set; }
        public bool IsBlockReplicationPatternVisible { get; set; }
        public bool IsEnableAutoCleanVisible { get; set; }
        public bool IsHeuristicScanVisible { get; set; }
        public bool IsScanCookiesVisible { get; set; }
        public bool IsActiveMonitorVisible { get; set; }
        public bool IsProxySettingVisible { get; set; }
        public bool IsDonotTakeQuarantineVisible { get; set; }
        public bool IsToolsCrypmonitorVisible { get; set; }
        public bool IsSchedulerOnDetectionVisible { get; set; }
    }
}
