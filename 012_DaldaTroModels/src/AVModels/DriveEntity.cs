/*
 * Holds one drive's name and whether it is selected, with both values assigned through SetProperty
 * from the BaseEntity base class.
 */
using DaldaTro.Models.AVModels;

namespace DaldaTro.Models.AVModels
{
    public class DriveEntity : BaseEntity
    {
        private string _driveName;
        public string DriveName
        {
            get { return _driveName; }
            set { SetProperty(ref _driveName, value); }
        }

        
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
