namespace DaldaTro.Models.AVModels
{
    /// <summary>
    /// An application path on the black list, with a selection flag.
    /// </summary>
    public class BlackListedAppsEntity : BaseEntity
    {
        #region Fields

        private string _blackApplicationPath;
        private bool _isSelected;

        #endregion Fields

        public string BlackApplicationPath
        {
            get { return _blackApplicationPath; }
            set { SetProperty(ref _blackApplicationPath, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
