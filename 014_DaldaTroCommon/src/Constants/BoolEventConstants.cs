/*
 * Holds two string identifiers for boolean events, each valued as its name.
 */
namespace DaldaTro.Common.Constants
{
    public class BoolEventConstants
    {
        public const string ScanningOnStatusUpdate = "ScanningOnStatusUpdate";
        public const string ModalOpenClose = "ModalOpenClose";
    }
}
