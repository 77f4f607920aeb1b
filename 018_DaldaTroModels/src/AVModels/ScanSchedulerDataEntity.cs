/*
 * Bindable model of a scheduled scan. It holds the frequency, day, hour, minute slot, time, path
 * and post-scan choices, and derives mode flags, integer codes and a one-line summary from them.
 * Each setter that feeds the summary also raises a change for ScheduleScanDisplay, and ScanFreq
 * raises every mode flag as well, so computed values stay current in bound views without being
 * stored. Action and ShutdownAction turn the boolean choices into integer codes, and
 * ScheduleScanDisplay turns the whole state into readable text.
 */
namespace DaldaTro.Models.AVModels
{
    #region Namespaces

    using Prism.Mvvm;
    using System;
    using System.Text;
    using DaldaTro.Models.Common;

    #endregion Namespaces

    public class ScanSchedulerDataEntity : BaseEntity
    {
        #region Fields

        private int _scanSchStatus;
        private bool _scanOption;
        private bool _deepScan;
        private ScanTimeEnum _scanFreq;
        private int _day;
        private int _hour;
        private int _minutes;
        private bool _isToBeCleaned;
        private bool _isAfterScanIsComplete;
        private bool _isLogOffAfterScan;
        private DateTime _scanTime;
        private string _scanpath;

        #endregion Fields

        public int ScanSchStatus
        {
            get { return _scanSchStatus; }
            set
            {
                SetProperty(ref _scanSchStatus, value);
                RaisePropertyChanged(nameof(ScheduleScanDisplay));
            }
        }

        public bool ScanOption
        {
            get { return _scanOption; }
            set
            {
                SetProperty(ref _scanOption, value);
                RaisePropertyChanged(nameof(ScheduleScanDisplay));
            }
        }

        public bool DeepScan
        {
            get { return _deepScan; }
            set
            {
                SetProperty(ref _deepScan, value);
                RaisePropertyChanged(nameof(ScheduleScanDisplay));
            }
        }

        public ScanTimeEnum ScanFreq
        {
            get { return _scanFreq; }
            set
            {
                SetProperty(ref _scanFreq, value);
                // The mode flags below have no fields or setters of their own, so these
                // notifications are the only way a bound view learns that they changed.
                RaisePropertyChanged(nameof(ScheduleScanDisplay));
                RaisePropertyChanged(nameof(IsDailyOrWeeklyMode));
                RaisePropertyChanged(nameof(IsDailyMode));
                RaisePropertyChanged(nameof(IsWeeklyMode));
                RaisePropertyChanged(nameof(IsMinutesMode));
                RaisePropertyChanged(nameof(IsHourlyMode));
            }
        }

        public bool IsDailyOrWeeklyMode
        {
            // True for the zero value of ScanTimeEnum as well as for Weekly; the first case is
            // decided by a numeric comparison, not by a named member.
            get { return ScanFreq == 0 || ScanFreq == ScanTimeEnum.Weekly; }
        }

        public bool IsDailyMode
        {
            get { return ScanFreq == ScanTimeEnum.Daily; }
        }

        public bool IsWeeklyMode
        {
            get { return ScanFreq == ScanTimeEnum.Weekly; }
        }

        public bool IsMinutesMode
        {
            get { return ScanFreq == ScanTimeEnum.Minutes; }
        }

        public bool IsHourlyMode
        {
            get { return ScanFreq == ScanTimeEnum.Hourly; }
        }

        public int Day
        {
            get { return _day; }
            set
            {
                SetProperty(ref _day, value);
                RaisePropertyChanged(nameof(ScheduleScanDisplay));
            }
        }

        public string DayDisplay
        {
            get
            {
                // Day runs from 0 to 6 with 0 as Sunday, the same order as System.DayOfWeek. Any
                // other value gives an empty name, so a weekly summary would then read "On every
                // at ...".
                switch (Day)
                {
                    case 0: return "Sunday";
                    case 1: return "Monday";
                    case 2: return "Tuesday";
                    case 3: return "Wednesday";
                    case 4: return "Thursday";
                    case 5: return "Friday";
                    case 6: return "Saturday";
                    default: return string.Empty;
                }
            }
        }

        public int Hour
        {
            get { return _hour; }
            set
            {
                SetProperty(ref _hour, value);
                RaisePropertyChanged(nameof(ScheduleScanDisplay));
            }
        }

        public int Minutes
        {
            get { return _minutes; }
            set
            {
                SetProperty(ref _minutes, value);
                RaisePropertyChanged(nameof(ScheduleScanDisplay));
            }
        }

        public string MinutesDisplay
        {
            get
            {
                // Minutes holds a slot index, not a count: 0 maps to 10 and each step adds 10, so
                // 2 gives "30" and 5 gives "60"; an index outside 0 to 5 gives an empty string.
                switch (Minutes)
                {
                    case 0: return "10";
                    case 1: return "20";
                    case 2: return "30";
                    case 3: return "40";
                    case 4: return "50";
                    case 5: return "60";
                    default: return string.Empty;
                }
            }
        }

        public bool IsToBeCleaned
        {
            get { return _isToBeCleaned; }
            set
            {
                SetProperty(ref _isToBeCleaned, value);
                RaisePropertyChanged(nameof(ScheduleScanDisplay));
            }
        }

        /// <summary>
        /// Integer form of IsToBeCleaned: 1 when cleaning is chosen, 0 otherwise.
        /// </summary>
        public int Action
        {
            get
            {
                if (IsToBeCleaned)
                    return 1;
                return 0;
            }
        }

        public bool IsAfterScanIsComplete
        {
            get { return _isAfterScanIsComplete; }
            set
            {
                SetProperty(ref _isAfterScanIsComplete, value);
                RaisePropertyChanged(nameof(ScheduleScanDisplay));
            }
        }

        public bool IsLogOffAfterScan
        {
            get { return _isLogOffAfterScan; }
            set
            {
                SetProperty(ref _isLogOffAfterScan, value);
                RaisePropertyChanged(nameof(ScheduleScanDisplay));
            }
        }

        /// <summary>
        /// Integer form of the after-scan choice: 2 when the completion action is log off, 1 when
        /// the action is set without log off, and 0 when no action is chosen; IsLogOffAfterScan on
        /// its own still gives 0.
        /// </summary>
        public int ShutdownAction
        {
            get
            {
                if (IsAfterScanIsComplete && IsLogOffAfterScan)
                    return 2;
                if (IsAfterScanIsComplete && !IsLogOffAfterScan)
                    return 1;
                return 0;
            }
        }

        public DateTime ScanTime
        {
            get { return _scanTime; }
            set
            {
                SetProperty(ref _scanTime, value);
                RaisePropertyChanged(nameof(ScheduleScanDisplay));
            }
        }

        public string ScanPath
        {
            get { return _scanpath; }
            set
            {
                SetProperty(ref _scanpath, value);
                RaisePropertyChanged(nameof(ScheduleScanDisplay));
            }
        }

        public string ScheduleScanDisplay
        {
            get
            {
                var sb = new StringBuilder();

                // At most one frequency clause is written; if ScanFreq matches none of the four
                // modes, the text starts directly with " Scan Options:".
                if (IsDailyMode)
                {
                    // HH:mm gives 24-hour time, so 2:05 PM prints as 14:05.
                    sb.Append("Daily at " + ScanTime.ToString("HH:mm") + ",");
                }
                else if (IsWeeklyMode)
                {
                    sb.Append("On every " + DayDisplay + " at " + ScanTime.ToString("HH:mm") + ",");
                }
                else if (IsHourlyMode)
                {
                    // Hour is stored one below the interval shown: Hour 0 prints "After every 1
                    // Hours,".
                    sb.Append(string.Format("After every {0} Hours,", Hour + 1));
                }
                else if (IsMinutesMode)
                {
                    sb.Append("After every " + MinutesDisplay + " Minutes,");
                }
                sb.Append(" Scan Options: ");
                // ScanOption true means Quick Scan and false means Full Scan; DeepScan plays no
                // part in the summary.
                if (ScanOption)
                    sb.Append("Quick Scan");
                else
                    sb.Append("Full Scan");

                // These two checks mirror ShutdownAction: code 2 adds ", Log off." and code 1 adds
                // ", Shutdown.". For example, a daily quick scan at 14:05 with log off reads
                // "Daily at 14:05, Scan Options: Quick Scan, Log off.".
                if (IsAfterScanIsComplete && IsLogOffAfterScan)
                    sb.Append(", Log off.");

                if (IsAfterScanIsComplete && !IsLogOffAfterScan)
                    sb.Append(", Shutdown.");

                return sb.ToString();
            }
        }
    }
}
