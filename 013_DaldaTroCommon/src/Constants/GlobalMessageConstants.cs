/*
 * Holds four generic error identifiers whose values equal their constant names, covering a title,
 * a message, validation and a not-logged-in case.
 */
namespace DaldaTro.Common.Constants
{
    public class GlobalMessageConstants
    {
        public const string Generic_Error_Title = "Generic_Error_Title";
        public const string Generic_Error_Message = "Generic_Error_Message";
        public const string Generic_Error_Validation = "Generic_Error_Validation";
        public const string Generic_Error_UserNotLoggedIn = "Generic_Error_UserNotLoggedIn";
    }
}
