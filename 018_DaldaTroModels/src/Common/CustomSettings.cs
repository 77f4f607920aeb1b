/*
 * Setting indexes from 0 to 5; unlike AdvanceSettings, no member gives their count.
 */
namespace DaldaTro.Models.Common
{
    public enum CustomSettings : int
    {
        ShowActMonNotification = 0,
        CleanTempRecycleFiles,
        CleanTempInternetFiles,
        AutoLiveUpdate,
        LiveUpdateReminder,
        DontQuarantineBackup
    }
}
