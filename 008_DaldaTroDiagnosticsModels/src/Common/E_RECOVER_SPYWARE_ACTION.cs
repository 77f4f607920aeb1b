/*
 * Action codes with explicit values 0 to 4, so reordering members keeps their numbers.
 */
namespace DaldaTro.Diagnostics.Models.Common
{
    public enum E_RECOVER_SPYWARE_ACTION
    {
        E_ACTION_NONE = 0,
        E_ACTION_LOADING_SPYWARE_DB = 1,
        E_ACTION_RECOVER = 2,
        E_ACTION_EXCLUDE_RECOVER = 3,
        E_ACTION_DELETE = 4,
    };
}
