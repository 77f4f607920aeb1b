/*
 * Bindable snapshot of a scan in progress: message id, percentage, file and threat counts, status
 * text, current path, completion flag, start time and threat type. ScanDisplayStatus chooses
 * between the status text and a shortened form of the current path, and setting either ScanStatus
 * or ScanPath raises a change for it. A ScanPath change also refreshes ScanElapsedTime, so path
 * updates are what drive the elapsed-time display.
 */
namespace DaldaTro.Models.AVModels
{
    #region Namespaces

    using Prism.Mvvm;
    using System;
    using DaldaTro.Models.Common;

    #endregion Namespaces

    public class ScanStatusEntity : BaseEntity
    {
        #region Fields

        private int _messageId;
        private int _percentage;
        /// <summary>
        /// The counts are unsigned, matching dwFilesCount and dwThreatCount in ScanStatusData.
        /// </summary>
        private uint _filesCount;
        private uint _threatCount;
        private string _scanStatus;
        private string _scanPath;
        private bool _isCompleted;
        private DateTime _scanStartTime;
        private string _threatType;

        #endregion Fields

        public int MessageId
        {
            get { return _messageId; }
            set { SetProperty(ref _messageId, value); }
        }

        public int Percentage
        {
            get { return _percentage; }
            set { SetProperty(ref _percentage, value); }
        }

        public uint FilesCount
        {
            get { return _filesCount; }
            set { SetProperty(ref _filesCount, value); }
        }

        public uint ThreatCount
        {
            get { return _threatCount; }
            set { SetProperty(ref _threatCount, value); }
        }

        public string ScanStatus
        {
            get { return _scanStatus; }
            set
            {
                SetProperty(ref _scanStatus, value);
                RaisePropertyChanged(nameof(ScanDisplayStatus));
            }
        }

        public string ScanPath
        {
            get { return _scanPath; }
            set
            {
                SetProperty(ref _scanPath, value);
                RaisePropertyChanged(nameof(ScanDisplayStatus));
                RaisePropertyChanged(nameof(ScanElapsedTime));
            }
        }

        public bool IsCompleted
        {
            get { return _isCompleted; }
            set { SetProperty(ref _isCompleted, value); }
        }

        public DateTime ScanStartTime
        {
            get { return _scanStartTime; }
            set { SetProperty(ref _scanStartTime, value); }
        }

        /// <summary>
        /// Computed on each read and refreshed only when ScanPath changes; before ScanStartTime is
        /// set it counts from DateTime.MinValue.
        /// </summary>
        public TimeSpan ScanElapsedTime
        {
            get { return DateTime.Now - ScanStartTime; }
        }

        public string ScanDisplayStatus
        {
            get
            {
                // A null, empty or whitespace path falls back to the status text, which may itself
                // be null.
                if (string.IsNullOrWhiteSpace(ScanPath))
                    return ScanStatus;
                var csFileName = ScanPath;
                // A path over 70 characters keeps its first 70 and its last 15 with "..." between
                // them, so a 100-character path becomes 88 characters. For paths of 71 to 84
                // characters the two pieces share some characters.
                if (csFileName.Length > 70)
                {
                    return string.Format("{0}{1}{2}", csFileName.Substring(0, 70), "...", csFileName.Substring(csFileName.Length - 15));
                }

                return ScanPath;
            }
        }

        public string ThreatType
        {
            get { return _threatType; }
            set
            {
                SetProperty(ref _threatType, value);
            }
        }
    }
}
