/*
 * Sequential, Unicode-marshalled struct: four 4-byte ints, then csData as an inline buffer of 1024
 * two-byte characters, 2064 bytes unmanaged.
 */
using System.Runtime.InteropServices;

namespace DaldaTro.Diagnostics.Models.ComModels
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PipeComData
    {
        public int iMessageId;

        public int iPercentage;

        public int iFilesCount;

        public int iThreatCount;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string csData;
    }
}
