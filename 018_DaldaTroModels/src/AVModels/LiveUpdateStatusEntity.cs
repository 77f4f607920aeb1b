/*
 * Bindable live update progress: each of its eight properties sets its field through SetProperty,
 * so a repeated status with identical values raises no PropertyChanged and the view does not
 * redraw.
 */
namespace DaldaTro.Models.AVModels
{
    /// <summary>
    /// Live update progress sent through LiveUpdateFileReceivedMessage.
    /// </summary>
    public class LiveUpdateStatusEntity : BaseEntity
    {
        #region Fields

        /// <summary>
        /// A raw int to compare with E_LVUPDATE_MSG_ID values, for example 4 when disk space runs
        /// out or 15 when the downloads have finished.
        /// </summary>
        private int _messageId;
        private string _filesName;
        /// <summary>
        /// Neither percentage is clamped here; values outside 0 to 100 are stored as given.
        /// </summary>
        private int _percentage;
        private int _totalFilePercentage;
        private string _fileStatus;
        private string _elapsedTime;
        private string _downloadStatus;
        /// <summary>
        /// Set on its own; nothing here derives it from MessageId, even when that is 15.
        /// </summary>
        private bool _isCompleted;

        #endregion Fields

        public int MessageId
        {
            get { return _messageId; }
            set { SetProperty(ref _messageId, value); }
        }

        public string FilesName
        {
            get { return _filesName; }
            set { SetProperty(ref _filesName, value); }
        }

        public int Percentage
        {
            get { return _percentage; }
            set { SetProperty(ref _percentage, value); }
        }

        public int TotalFilePercentage
        {
            get { return _totalFilePercentage; }
            set { SetProperty(ref _totalFilePercentage, value); }
        }

        public string FileStatus
        {
            get { return _fileStatus; }
            set { SetProperty(ref _fileStatus, value); }
        }

        public string ElapsedTime
        {
            get { return _elapsedTime; }
            set { SetProperty(ref _elapsedTime, value); }
        }

        public string DownloadStatus
        {
            get { return _downloadStatus; }
            set { SetProperty(ref _downloadStatus, value); }
        }

        public bool IsCompleted
        {
            get { return _isCompleted; }
            set { SetProperty(ref _isCompleted, value); }
        }
    }
}
