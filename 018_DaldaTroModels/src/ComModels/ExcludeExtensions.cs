/*
 * Carries one extension as an inline 260-character Unicode buffer, so native code receives a
 * record of fixed size.
 */
namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     Extension left out of scans
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ExcludeExtensions
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Extension;
    }
}
