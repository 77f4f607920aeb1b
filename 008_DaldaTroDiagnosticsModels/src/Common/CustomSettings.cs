/*
 * Names user option toggles, numbered 0 through 5 by declaration order.
 */
namespace DaldaTro.Diagnostics.Models.Common
{
    public enum CustomSettings
    {
        ShowActMonNotification,
        CleanTempRecycleFiles,
        CleanTempInternetFiles,
        AutoLiveUpdate,
        LiveUpdateReminder,
        DontQuarantineBackup
    };
}
