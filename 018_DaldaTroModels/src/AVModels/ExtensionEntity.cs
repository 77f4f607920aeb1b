namespace DaldaTro.Models.AVModels
{
    /// <summary>
    /// A file extension excluded from scanning, with a selection flag.
    /// </summary>
    public class ExtensionEntity : BaseEntity
    {
        #region Fields

        private string _extension;
        private bool _isSelected;

        #endregion Fields

        public string Extension
        {
            get { return _extension; }
            set { SetProperty(ref _extension, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
