/*
 * Bindable model of one drive, a name plus a selection flag, both stored through the base class's
 * SetProperty so a view bound to either can be told when it changes.
 */
namespace DaldaTro.Models.AVModels
{
    #region Namespaces

    using Prism.Mvvm;

    #endregion Namespaces

    public class DriveEntity : BaseEntity
    {
        #region Fields

        private string _driveName;
        private bool _isSelected;

        #endregion Fields


        public string DriveName
        {
            get { return _driveName; }
            set { SetProperty(ref _driveName, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
