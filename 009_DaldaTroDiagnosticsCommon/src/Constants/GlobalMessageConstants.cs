/*
 * Holds keys for generic error title, message and validation text; each value equals its
 * constant's name.
 */
namespace DaldaTro.Diagnostics.Common.Constants
{
    public class GlobalMessageConstants
    {
        public const string Generic_Error_Title = "Generic_Error_Title";
        public const string Generic_Error_Message = "Generic_Error_Message";
        public const string Generic_Error_Validation = "Generic_Error_Validation";
    }
}
