/*
 * Holds one threat row reported during a scan, with a message id, list index, action status,
 * threat name, path and selection flag. ActionStatus stores the integer value of a
 * ScanActionStatus member, and ActionStatusDisplay turns it into text on each read. The
 * ActionStatus setter raises change notice for the display name so the label follows the status.
 */
using System;
using DaldaTro.Models.Common;

namespace DaldaTro.Models.AVModels
{
    public class ScanThreatReportEntity : BaseEntity
    {
        private int _messageId;
        public int MessageId
        {
            get { return _messageId; }
            set { SetProperty(ref _messageId, value); }
        }

        private uint _index;
        public uint Index
        {
            get { return _index; }
            set { SetProperty(ref _index, value); }
        }

        private int _actionStatus;
        public int ActionStatus
        {
            get { return _actionStatus; }
            set
            {
                SetProperty(ref _actionStatus, value);
                RaisePropertyChanged("ActionStatusDisplay");
            }
        }

        /// <summary>
        /// The mapping relies on ScanActionStatus order: 0 (None) gives "Detected", 1 gives
        /// "Cleaned", 2 gives "Repaired", and any other value, say 7, keeps the starting text
        /// "None".
        /// </summary>
        public string ActionStatusDisplay
        {
            get
            {
                string strValues = "None";

                if (ActionStatus == (int)ScanActionStatus.None)
                {
                    strValues = "Detected";
                }                
                else if (ActionStatus == (int)ScanActionStatus.Cleaned)
                {
                    strValues = "Cleaned";
                }
                else if (ActionStatus == (int)ScanActionStatus.Repaired)
                {
                    strValues = "Repaired";
                }

                return strValues;
            }
        }

        private string _spyName;
        public string SpyName
        {
            get { return _spyName; }
            set { SetProperty(ref _spyName, value); }
        }

        private string _scanPath;
        public string ScanPath
        {
            get { return _scanPath; }
            set { SetProperty(ref _scanPath, value); }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

    }
}
