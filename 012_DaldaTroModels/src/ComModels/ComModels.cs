/*
 * Defines two structs laid out for exchange with native code, with sequential layout and Unicode
 * strings held as inline buffers of 260 UTF-16 characters. Field order is the binary layout, so
 * reordering, adding or resizing a field breaks the match with the native side.
 */
using System;
using System.Runtime.InteropServices;

namespace DaldaTro.Models.ComModels
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct QuarantainData
    {
        public int Index;

        /// <summary>
        /// ByValTStr with SizeConst 260 takes 520 bytes inline; a longer string is cut to 259
        /// characters plus a terminating null when marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string SpyName;

        public uint SpyID;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string ThreatFilePath;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string BackupFilePath;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string DateTime;

        public int iUseSpyID;

        public int iSpyNameParent;

        /// <summary>
        /// Fills every field from its argument in order; DateTime here is a string field, not
        /// System.DateTime.
        /// </summary>
        public QuarantainData(int index,string spyname,uint spyid, string threatfilepath,
            string backupfilepath,string datetime,int iusespyid, int ispynameparent)
        {
            Index = index;
            SpyName = spyname;
            SpyID = spyid;
            ThreatFilePath = threatfilepath;
            BackupFilePath = backupfilepath;
            DateTime = datetime;
            iUseSpyID = iusespyid;
            iSpyNameParent = ispynameparent;
        }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ScanUIReport
    {
        // Index for Info List
        public uint dwIndex;

        // Message Info
        public int iMessageId;

        public int iActionStatus;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string csSpyName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string csPath;

        
    }
    
}
