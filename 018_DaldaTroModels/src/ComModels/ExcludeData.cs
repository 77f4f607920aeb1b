/*
 * Fixed-size native record: a 32-bit SpyID, then two inline 260-character Unicode buffers, so
 * field order and sizes must match the native layout exactly.
 */
namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     Excluded folder or threat
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ExcludeData
    {
        public uint SpyID;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string SpyName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Value;
    }
}
