/*
 * Bindable row for one USB device: drive name, serial, device name and a selection flag, each
 * stored through the base class's SetProperty.
 */
namespace DaldaTro.Models.AVModels
{
    #region Namespaces

    using Prism.Mvvm;

    #endregion Namespaces

    public class USBManagerEntity : BaseEntity
    {
        #region Fields

        private string _driveName;
        /// <summary>
        /// The three strings are independent; setting one changes none of the others.
        /// </summary>
        private string _usbSerial;
        private string _usbName;
        private bool _isSelected;

        #endregion Fields

        public string DriveName
        {
            get { return _driveName; }
            set { SetProperty(ref _driveName, value); }
        }

        public string USBSerial
        {
            get { return _usbSerial; }
            set { SetProperty(ref _usbSerial, value); }
        }

        public string USBName
        {
            get { return _usbName; }
            set { SetProperty(ref _usbName, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
