/*
 * Bindable row of the scan history: every property keeps its own backing field and sets it through
 * SetProperty, so a bound grid refreshes a cell only when that value differs.
 */
namespace DaldaTro.Models.AVModels
{
    /// <summary>
    /// One row of the scan history; field meanings follow the FullScanReport struct.
    /// </summary>
    public class FullScanReportEntity : BaseEntity
    {
        #region Fields

        /// <summary>
        /// ScannerType, ActionStatus and TypeOfEntry hold raw numeric codes; no enum is applied to
        /// them here.
        /// </summary>
        private int _scannerType;
        private int _actionStatus;
        /// <summary>
        /// Unsigned, like SpyID in ExcludeData.
        /// </summary>
        private uint _spyId;
        private int _typeOfEntry;
        private string _spyName;
        /// <summary>
        /// The scan time is stored as already formatted text, so sorting on it orders by string,
        /// not by date.
        /// </summary>
        private string _scanDateTimeString;
        private string _path;
        /// <summary>
        /// Holds the row's checked state for selection in the list.
        /// </summary>
        private bool _isSelected;

        #endregion Fields

        public int ScannerType
        {
            get { return _scannerType; }
            set { SetProperty(ref _scannerType, value); }
        }

        public int ActionStatus
        {
            get { return _actionStatus; }
            set { SetProperty(ref _actionStatus, value); }
        }

        public uint SpyId
        {
            get { return _spyId; }
            set { SetProperty(ref _spyId, value); }
        }

        public int TypeOfEntry
        {
            get { return _typeOfEntry; }
            set { SetProperty(ref _typeOfEntry, value); }
        }

        public string SpyName
        {
            get { return _spyName; }
            set { SetProperty(ref _spyName, value); }
        }

        public string ScanDateTimeString
        {
            get { return _scanDateTimeString; }
            set { SetProperty(ref _scanDateTimeString, value); }
        }

        public string Path
        {
            get { return _path; }
            set { SetProperty(ref _path, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
