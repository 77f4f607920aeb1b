/*
 * Groups ThreatFileEntity rows under one threat name and date, with a selection flag for the group
 * as a whole.
 */
using System.Collections.ObjectModel;
using DaldaTro.Models.AVModels;

namespace DaldaTro.Models.AVModels
{
    public class ThreatFileGroupEntity : BaseEntity
    {
        private string _spyName;
        public string SpyName
        {
            get { return _spyName; }
            set { SetProperty(ref _spyName, value); }
        }

        private string _threatDate;
        public string ThreatDate
        {
            get { return _threatDate; }
            set { SetProperty(ref _threatDate, value); }
        }

        /// <summary>
        /// Null until assigned; the setter replaces the whole collection, while adding to an
        /// existing one changes it in place.
        /// </summary>
        private ObservableCollection<ThreatFileEntity> _threatList;
        public ObservableCollection<ThreatFileEntity> ThreatList
        {
            get { return _threatList; }
            set { SetProperty(ref _threatList, value); }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        public string DisplayName
        {
            // Built on each read: SpyName "A" with ThreatDate "B" gives "A, B", and a null part
            // becomes empty under string concatenation.
            get { return SpyName + ", " + ThreatDate;  }
        }
    }
}
