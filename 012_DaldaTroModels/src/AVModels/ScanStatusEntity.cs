/*
 * Carries one progress update from a running scan, with counts, status text, current path and
 * start time. ScanElapsedTime and ScanDisplayStatus are not stored but derived on each read, so
 * the ScanStatus and ScanPath setters also raise change notice for those derived names.
 */
using System;

namespace DaldaTro.Models.AVModels
{
    public class ScanStatusEntity:BaseEntity
    {
        private int _messageId;
        public int MessageId
        {
            get { return _messageId; }
            set { SetProperty(ref _messageId, value); }
        }

        private int _percentage;
        public int Percentage
        {
            get { return _percentage; }
            set { SetProperty(ref _percentage, value); }
        }

        private uint _filesCount;
        public uint FilesCount
        {
            get { return _filesCount; }
            set { SetProperty(ref _filesCount, value); }
        }

        private uint _threatCount;
        public uint ThreatCount
        {
            get { return _threatCount; }
            set { SetProperty(ref _threatCount, value); }
        }

        private string _scanStatus;
        public string ScanStatus
        {
            get { return _scanStatus; }
            set
            {
                SetProperty(ref _scanStatus, value);
                // ScanDisplayStatus falls back to ScanStatus when no path is set, so it depends on
                // this field too.
                RaisePropertyChanged("ScanDisplayStatus");
            }
        }

        private string _scanPath;
        public string ScanPath
        {
            get { return _scanPath; }
            set
            {
                SetProperty(ref _scanPath, value);
                RaisePropertyChanged("ScanDisplayStatus");
                // ScanElapsedTime has no setter of its own, so raising it here refreshes the shown
                // duration with each new path.
                RaisePropertyChanged("ScanElapsedTime");
            }
        }

        private bool _isCompleted;
        public bool IsCompleted
        {
            get { return _isCompleted; }
            set { SetProperty(ref _isCompleted, value); }
        }

        private DateTime _scanStartTime;
        public DateTime ScanStartTime
        {
            get { return _scanStartTime; }
            set { SetProperty(ref _scanStartTime, value); }
        }

        public TimeSpan ScanElapsedTime
        {
            // Read from the clock each time; with ScanStartTime left at its default of
            // DateTime.MinValue the result is a very large span.
            get { return (DateTime.Now - ScanStartTime); }
        }

        public string ScanDisplayStatus
        {
            get
            {
                if (String.IsNullOrWhiteSpace(ScanPath))
                    return ScanStatus;

                string strTempPath = " ";
                strTempPath = ScanPath;
                // Long paths keep the first 70 and last 10 characters around "...": a
                // 100-character path shows characters 0 to 69, then "...", then 90 to 99, which is
                // 83 characters in all.
                if (strTempPath.Length > 70)
                    return String.Format("{0}...{1}", strTempPath.Substring(0, 70), strTempPath.Substring(strTempPath.Length - 10));

                return ScanPath;
            }
        }
    }
}
