/*
 * Holds the token in one inline 4096-character Unicode buffer, so a token over 4095 characters is
 * truncated when marshalled.
 */
namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     Stored registration refresh token
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct RefreshToken
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4096)]
        public string csToken;
    }
}
