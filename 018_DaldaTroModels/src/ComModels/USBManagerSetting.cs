/*
 * Interop form of the twelve USB options as ints. Sequential layout makes the field order the
 * binary layout, so fields must not be reordered or inserted.
 */
namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     USB Manager setting
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct USBManagerSetting
    {
        public int ScanRemovable;
        /// <summary>
        /// One combined value where USBManagerSettingEntity keeps ManualScan and AutoScan apart.
        /// </summary>
        public int AutoManualScan;
        public int TotalBlock;
        public int AutoRunINFBlock;
        public int ReadBlock;
        public int WriteBlock;
        public int ExecuteBlock;
        public int ActivityLog;
        public int BlockPhoneDevices;
        public int USBWhiteList;
        public int DontAskPassword;
        public int AskPhoneRestart;
    }
}
