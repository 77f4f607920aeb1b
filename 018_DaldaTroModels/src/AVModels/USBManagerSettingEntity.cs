/*
 * Bindable set of twelve integer USB settings, one field per option, each stored through the base
 * class's SetProperty with no range checks or derived values.
 */
namespace DaldaTro.Models.AVModels
{
    #region Namespaces

    using Prism.Mvvm;

    #endregion Namespaces

    public class USBManagerSettingEntity : BaseEntity
    {
        #region Fields

        /// <summary>
        /// All options are ints rather than bools, as in the USBManagerSetting struct; this code
        /// gives no meaning to particular values.
        /// </summary>
        private int _scanRemovable;
        private int _manualScan;
        private int _autoScan;
        private int _totalBlock;
        private int _autoRunINFBlock;
        private int _readBlock;
        private int _writeBlock;
        private int _executeBlock;
        private int _activityLog;
        private int _blockPhoneDevices;
        private int _usbWhiteList;
        private int _dontAskPassword;

        #endregion Fields

        public int ScanRemovable
        {
            get { return _scanRemovable; }
            set { SetProperty(ref _scanRemovable, value); }
        }

        /// <summary>
        /// ManualScan and AutoScan are two separate values here, while the USBManagerSetting struct
        /// has a single AutoManualScan field, so converting between them means combining or
        /// splitting these two.
        /// </summary>
        public int ManualScan
        {
            get { return _manualScan; }
            set { SetProperty(ref _manualScan, value); }
        }

        public int AutoScan
        {
            get { return _autoScan; }
            set { SetProperty(ref _autoScan, value); }
        }

        /// <summary>
        /// The block options are separate values; nothing here makes TotalBlock override ReadBlock,
        /// WriteBlock or ExecuteBlock.
        /// </summary>
        public int TotalBlock
        {
            get { return _totalBlock; }
            set { SetProperty(ref _totalBlock, value); }
        }

        public int AutoRunINFBlock
        {
            get { return _autoRunINFBlock; }
            set { SetProperty(ref _autoRunINFBlock, value); }
        }

        public int ReadBlock
        {
            get { return _readBlock; }
            set { SetProperty(ref _readBlock, value); }
        }

        public int WriteBlock
        {
            get { return _writeBlock; }
            set { SetProperty(ref _writeBlock, value); }
        }

        public int ExecuteBlock
        {
            get { return _executeBlock; }
            set { SetProperty(ref _executeBlock, value); }
        }

        public int ActivityLog
        {
            get { return _activityLog; }
            set { SetProperty(ref _activityLog, value); }
        }

        public int BlockPhoneDevices
        {
            get { return _blockPhoneDevices; }
            set { SetProperty(ref _blockPhoneDevices, value); }
        }

        public int USBWhiteList
        {
            get { return _usbWhiteList; }
            set { SetProperty(ref _usbWhiteList, value); }
        }

        /// <summary>
        /// The struct also ends with AskPhoneRestart, which has no counterpart in this entity.
        /// </summary>
        public int DontAskPassword
        {
            get { return _dontAskPassword; }
            set { SetProperty(ref _dontAskPassword, value); }
        }
    }
}
