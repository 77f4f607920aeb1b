namespace DaldaTro.Models.Common
{
    /// <summary>
    /// Live update message ids that LiveUpdateStatusData.iUpdateStatus carries. 0 means no
    /// message; 4 (not enough disk space) ends the update and 15 (updates downloaded) completes
    /// it, so the values must not shift.
    /// </summary>
    public enum E_LVUPDATE_MSG_ID : int
    {
        ENUM_PROC_DWNLD_VDEF = 1,
        ENUM_PROC_FINISHED = 2,
        ENUM_ERR_ANYERROR = 3,
        ENUM_ERR_DISKFREESPACE = 4,
        ENUM_DOWNLOADING_VDEF = 5,
        ENUM_DOWNLOADING_VSE = 6,
        ENUM_DOWNLOADING_AUU = 7,
        ENUM_DOWNLOADING_CSE = 8,
        ENUM_DLD_NEWUPDATE = 9,
        ENUM_DLD_THREATDEF = 10,
        ENUM_DLD_AUU_UPDATE = 11,
        ENUM_DLD_THREATDEF_FIN = 12,
        ENUM_DLD_AUU_UPDATE_FIN = 13,
        ENUM_DLD_FAILED = 14,
        ENUM_DLD_FINISHED = 15,
        ENUM_ERR_THREATDEF = 16,
        ENUM_ERR_CSE = 17,
        ENUM_ERR_VSE = 18,
        ENUM_CSE_FIN = 19,
        ENUM_VSE_FIN = 20
    }
}
