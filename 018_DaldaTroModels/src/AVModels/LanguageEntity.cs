namespace DaldaTro.Models.AVModels
{
    /// <summary>
    /// A UI language: Code is the culture name, IndexCode the number the engine knows it by.
    /// </summary>
    public class LanguageEntity : BaseEntity
    {
        #region Fields

        private string _name;
        private string _code;
        private int _indexCode;

        #endregion Fields

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public string Code
        {
            get { return _code; }
            set { SetProperty(ref _code, value); }
        }

        public int IndexCode
        {
            get { return _indexCode; }
            set { SetProperty(ref _indexCode, value); }
        }
    }
}
