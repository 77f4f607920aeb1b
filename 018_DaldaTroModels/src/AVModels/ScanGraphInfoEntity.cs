namespace DaldaTro.Models.AVModels
{
    #region Namespaces

    using System;

    #endregion Namespaces

    /// <summary>
    /// Threat count of one scan day for the scan graph; Index is null until a date repeats.
    /// </summary>
    public class ScanGraphInfoEntity : BaseEntity
    {
        #region Fields

        private DateTime _scanDate;
        private uint _threatCount;
        private uint? _index;

        #endregion Fields

        public DateTime ScanDate
        {
            get { return _scanDate; }
            set { SetProperty(ref _scanDate, value); }
        }

        public uint ThreatCount
        {
            get { return _threatCount; }
            set { SetProperty(ref _threatCount, value); }
        }

        public uint? Index
        {
            get { return _index; }
            set { SetProperty(ref _index, value); }
        }
    }
}
