/*
 * Recovery actions numbered 0 to 4; E_ACTION_NONE is the zero default.
 */
namespace DaldaTro.Models.Common
{
    public enum E_RECOVER_SPYWARE_ACTION : int
    {
        E_ACTION_NONE = 0,
        E_ACTION_LOADING_SPYWARE_DB,
        E_ACTION_RECOVER,
        E_ACTION_EXCLUDE_RECOVER,
        E_ACTION_DELETE
    }
}
