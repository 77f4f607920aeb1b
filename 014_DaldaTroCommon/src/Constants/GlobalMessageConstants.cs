/*
 * Defines three generic error keys, for title, message and validation, each wrapped in its own
 * region and valued identically to its constant name.
 */
namespace DaldaTro.Common.Constants
{
    public class GlobalMessageConstants
    {
        #region Generic_Error_Title
        public const string Generic_Error_Title = "Generic_Error_Title";
        #endregion Generic_Error_Title
        #region Generic_Error_Message
        public const string Generic_Error_Message = "Generic_Error_Message";
        #endregion Generic_Error_Message
        #region Generic_Error_Validation
        public const string Generic_Error_Validation = "Generic_Error_Validation";
        #endregion Generic_Error_Validation
    }
}
