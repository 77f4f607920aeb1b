/*
 * Bindable form of one ExcludeData record: SpyId, SpyName and Value match that struct's fields,
 * and each setter stores through SetProperty so only real changes notify.
 */
namespace DaldaTro.Models.AVModels
{
    /// <summary>
    /// An excluded entry (Value holds the path) as read from the engine's exclusion list.
    /// </summary>
    public class ExcludeDataEntity : BaseEntity
    {
        #region Fields

        /// <summary>
        /// Unsigned, like SpyID in the struct.
        /// </summary>
        private uint _spyId;
        private string _spyName;
        private string _value;
        private bool _isSelected;

        #endregion Fields

        public uint SpyId
        {
            get { return _spyId; }
            set { SetProperty(ref _spyId, value); }
        }

        public string SpyName
        {
            get { return _spyName; }
            set { SetProperty(ref _spyName, value); }
        }

        public string Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }

        /// <summary>
        /// IsSelected has no counterpart in ExcludeData; it holds only the row's checked state.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
