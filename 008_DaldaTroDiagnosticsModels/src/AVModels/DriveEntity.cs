/*
 * Bindable drive entry; its setters raise PropertyChanged through SetProperty only when the value
 * actually changes.
 */
namespace DaldaTro.Diagnostics.Models.AVModels
{
    public class DriveEntity : BaseEntity
    {
        private string _driveName;
        private bool _isSelected = default;

        public string DriveName { get { return _driveName; } set { SetProperty(ref _driveName, value); } }
        public bool IsSelected { get { return _isSelected; } set { SetProperty(ref _isSelected, value); } }
    }
}
