/*
 * Bindable record of one threat file: index, threat name and ids, type, original and backup paths,
 * detection time as text and as a DateTime, a parent value and a selection flag. Every property is
 * stored through the base class's SetProperty, and none is derived from another, so callers must
 * set related values together.
 */
namespace DaldaTro.Models.AVModels
{
    #region Namespaces

    using Prism.Mvvm;
    using System;

    #endregion Namespaces

    public class ThreatFileEntity : BaseEntity
    {
        #region Fields

        private int _index;
        private string _spyName;
        /// <summary>
        /// Unsigned, like dwSpyID in FullScanReport.
        /// </summary>
        private uint _spyID;
        /// <summary>
        /// New instances report "File" until a caller sets another type.
        /// </summary>
        private string _threatFileType = "File";
        private string _threatFilePath;
        private string _backupFilePath;
        /// <summary>
        /// The text and DateTime forms of the threat time are stored separately; setting one does
        /// not update the other.
        /// </summary>
        private string _threatDateTimeString;
        private DateTime _threatDateTime;
        private int _useSpyID;
        private int _spyNameParent;
        private bool _isSelected;

        #endregion Fields

        /// <summary>
        /// A signed int here, while ScanUIReport uses an unsigned dwIndex.
        /// </summary>
        public int Index
        {
            get { return _index; }
            set { SetProperty(ref _index, value); }
        }

        public string SpyName
        {
            get { return _spyName; }
            set { SetProperty(ref _spyName, value); }
        }

        public uint SpyID
        {
            get { return _spyID; }
            set { SetProperty(ref _spyID, value); }
        }

        public string ThreatFileType
        {
            get { return _threatFileType; }
            set { SetProperty(ref _threatFileType, value); }
        }

        public string ThreatFilePath
        {
            get { return _threatFilePath; }
            set { SetProperty(ref _threatFilePath, value); }
        }

        public string BackupFilePath
        {
            get { return _backupFilePath; }
            set { SetProperty(ref _backupFilePath, value); }
        }

        public string ThreatDateTimeString
        {
            get { return _threatDateTimeString; }
            set { SetProperty(ref _threatDateTimeString, value); }
        }

        public DateTime ThreatDateTime
        {
            get { return _threatDateTime; }
            set { SetProperty(ref _threatDateTime, value); }
        }

        public int UseSpyID
        {
            get { return _useSpyID; }
            set { SetProperty(ref _useSpyID, value); }
        }

        public int SpyNameParent
        {
            get { return _spyNameParent; }
            set { SetProperty(ref _spyNameParent, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
