/*
 * Bindable row for one threat found by a scan. It carries the same index, message id, action
 * status, name and path as the ScanUIReport struct, plus a selection flag for the view.
 */
namespace DaldaTro.Models.AVModels
{
    #region Namespaces

    using Prism.Mvvm;

    #endregion Namespaces

    public class ScanThreatReportEntity : BaseEntity
    {
        #region Fields

        private int _messageId;
        private uint _index;
        /// <summary>
        /// Action code as in ScanUIReport.iActionStatus, whose comment lists 0, 1 and 2.
        /// </summary>
        private int _actionStatus;
        private string _spyName;
        private string _scanPath;
        private bool _isSelected;

        #endregion Fields

        public int MessageId
        {
            get { return _messageId; }
            set { SetProperty(ref _messageId, value); }
        }

        public uint Index
        {
            get { return _index; }
            set { SetProperty(ref _index, value); }
        }

        public int ActionStatus
        {
            get { return _actionStatus; }
            set
            {
                SetProperty(ref _actionStatus, value);
                // ActionStatusDisplay has no field of its own, so this notification is what
                // updates its bound text.
                RaisePropertyChanged(nameof(ActionStatusDisplay));
            }
        }

        public string ActionStatusDisplay
        {
            get
            {
                // Codes 1 and 2 both read as Quarantine; 0 and any other value read as Detected.
                if (ActionStatus == 1)
                    return "Quarantine";
                if (ActionStatus == 2)
                    return "Quarantine";
                return "Detected";
            }
        }

        public string SpyName
        {
            get { return _spyName; }
            set { SetProperty(ref _spyName, value); }
        }

        public string ScanPath
        {
            get { return _scanPath; }
            set { SetProperty(ref _scanPath, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
