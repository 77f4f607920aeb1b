/*
 * Bindable group of threat files under one threat name and date. The files are held in an
 * ObservableCollection so that additions and removals reach bound views.
 */
namespace DaldaTro.Models.AVModels
{
    #region Namespaces

    using Prism.Mvvm;
    using System.Collections.ObjectModel;

    #endregion Namespaces

    public class ThreatFileGroupEntity : BaseEntity
    {
        #region Fields

        private string _spyName;
        private string _threatDate;
        private ObservableCollection<ThreatFileEntity> _threatList;
        private bool _isSelected;

        #endregion Fields

        public string SpyName
        {
            get { return _spyName; }
            set { SetProperty(ref _spyName, value); }
        }

        public string ThreatDate
        {
            get { return _threatDate; }
            set { SetProperty(ref _threatDate, value); }
        }

        public ObservableCollection<ThreatFileEntity> ThreatList
        {
            get { return _threatList; }
            // Replacing the whole collection raises a change for ThreatList; changes inside it are
            // reported by the collection itself.
            set { SetProperty(ref _threatList, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        /// <summary>
        /// Built on each read and not re-raised when SpyName or ThreatDate change; a null part
        /// becomes empty text beside the comma.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return SpyName + ", " + ThreatDate;
            }
        }
    }
}
