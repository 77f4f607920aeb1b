/*
 * Describes one threat file for display: its index, threat name and id, file and backup paths, its
 * time as text and as a DateTime, two integer codes and a selection flag. The fields line up with
 * the QuarantainData struct in ComModels, with the fixed native buffers held here as ordinary
 * strings. Every setter goes through SetProperty from BaseEntity.
 */
using System;

namespace DaldaTro.Models.AVModels
{
    public class ThreatFileEntity:BaseEntity
    {
        
        private int _index;
        public int Index
        {
            get { return _index; }
            set { SetProperty(ref _index, value); }
        }


        private string _spyName;
        public string SpyName
        {
            get { return _spyName; }
            set { SetProperty(ref _spyName, value); }
        }


        private uint _spyID;
        public uint SpyID
        {
            get { return _spyID; }
            set { SetProperty(ref _spyID, value); }
        }

        /// <summary>
        /// Defaults to "File" for any entry whose type is never assigned.
        /// </summary>
        private string _threatFileType = "File";
        public string ThreatFileType
        {
            get { return _threatFileType; }
            set { SetProperty(ref _threatFileType, value); }
        }

        private string _threatFilePath;
        public string ThreatFilePath
        {
            get { return _threatFilePath; }
            set { SetProperty(ref _threatFilePath, value); }
        }

        private string _backupFilePath;
        public string BackupFilePath
        {
            get { return _backupFilePath; }
            set { SetProperty(ref _backupFilePath, value); }
        }


        /// <summary>
        /// ThreatDateTimeString and ThreatDateTime are set separately, and neither setter updates
        /// the other, so each holds only what was last assigned to it.
        /// </summary>
        private string _threatDateTimeString;
        public string ThreatDateTimeString
        {
            get { return _threatDateTimeString; }
            set { SetProperty(ref _threatDateTimeString, value); }
        }

        private DateTime _threatDateTime;
        public DateTime ThreatDateTime
        {
            get { return _threatDateTime; }
            set { SetProperty(ref _threatDateTime, value); }
        }



        /// <summary>
        /// UseSpyID and SpyNameParent are plain ints here, matching iUseSpyID and iSpyNameParent in
        /// QuarantainData.
        /// </summary>
        private int _useSpyID;
        public int UseSpyID
        {
            get { return _useSpyID; }
            set { SetProperty(ref _useSpyID, value); }
        }


        private int _spyNameParent;
        public int SpyNameParent
        {
            get { return _spyNameParent; }
            set { SetProperty(ref _spyNameParent, value); }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }


    }
}
