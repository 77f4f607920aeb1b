/*
 * Sequential Unicode record for native code: drive and serial number are inline buffers of 260
 * characters each, so text over 259 characters is cut.
 */
namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     Attached or whitelisted USB drive
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct AttachedUSB
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string USBDrive;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string USBSerialNumber;
    }
}
