namespace DaldaTro.Diagnostics.Common.Constants
{
    /// <summary>
    /// Region Manager that has regions to navigate
    /// </summary>
    public class ViewRegionNames
    {
        /// <summary>
        /// Region name must match the one declared in the shell view.
        /// </summary>
        public const string MainContentRegion = "MainContentRegion";
    }
}
