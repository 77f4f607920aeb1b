/*
 * Bindable holder for a single scan state value, shared with views through the base class's
 * SetProperty.
 */
namespace DaldaTro.Models.AVModels
{
    #region Namespaces

    using Prism.Mvvm;

    #endregion Namespaces

    public class ScanStatusUIEntity : BaseEntity
    {
        #region Fields

        private ScanStatus _status;

        #endregion Fields

        public ScanStatus Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }
    }

    /// <summary>
    /// None is 0, so a new ScanStatusUIEntity starts as None until Status is set.
    /// </summary>
    public enum ScanStatus
    {
        None,
        Running,
        Paused,
        Stopped
    }
}
