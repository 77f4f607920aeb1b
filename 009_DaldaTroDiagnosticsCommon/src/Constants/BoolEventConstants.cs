namespace DaldaTro.Diagnostics.Common.Constants
{
    /// <summary>
    /// IsOn property in respective classes and its initial state
    /// </summary>
    public class BoolEventConstants
    {
        /// <summary>
        /// These strings identify events and properties; several differ from their constant names,
        /// so the value, not the name, must match subscribers.
        /// </summary>
        public const string ScanningOnStatusUpdate = "ScanningOnStatusUpdate";
        /// <summary>
        /// To close modal when quarantine recovery is in progress
        /// </summary>
        public const string ModalOpenClose = "ModalOpenClose";
        /// <summary>
        /// To set as overlay when data process is in progress
        /// </summary>
        public const string DataprocessLoader = "DataLoaderISOn";
        public const string BackButtonVisible = "Isbackbutton";
        public const string Enablebutton = "IsEnabled";
    }
}
