namespace DaldaTro.Models.AVModels
{
    /// <summary>
    /// A file extension watched by the crypt monitor, with a selection flag.
    /// </summary>
    public class CrptExtListEntity : BaseEntity
    {
        #region Fields

        private string _cryptMonExtension;
        private bool _isSelected;

        #endregion Fields

        public string CryptMonExtension
        {
            get { return _cryptMonExtension; }
            set { SetProperty(ref _cryptMonExtension, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
