/*
 * Bindable entry for one whitelisted application path with a selection flag, both stored through
 * the base class's SetProperty; the path is kept exactly as given.
 */
namespace DaldaTro.Models.AVModels
{
    #region Namespaces

    using Prism.Mvvm;

    #endregion Namespaces

    public class WhiteListedAppsEntity : BaseEntity
    {
        #region Fields

        private string _whiteApplicationPath;
        private bool _isSelected;

        #endregion Fields


        public string WhiteApplicationPath
        {
            get { return _whiteApplicationPath; }
            set { SetProperty(ref _whiteApplicationPath, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
