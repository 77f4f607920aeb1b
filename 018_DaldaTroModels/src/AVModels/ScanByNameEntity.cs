namespace DaldaTro.Models.AVModels
{
    /// <summary>
    /// A file or folder path scanned by name, with a selection flag.
    /// </summary>
    public class ScanByNameEntity : BaseEntity
    {
        #region Fields

        private string _filePath;
        private bool _isSelected;

        #endregion Fields

        public string FilePath
        {
            get { return _filePath; }
            set { SetProperty(ref _filePath, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
