namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     Extension watched by the crypt monitor
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CrptExtList
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string CryptMonExt;
    }
}
