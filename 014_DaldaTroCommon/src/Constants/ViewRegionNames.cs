/*
 * Names the single main content region, valued the same as its constant.
 */
namespace DaldaTro.Common.Constants
{
    public class ViewRegionNames
    {
        public const string MainContentRegion = "MainContentRegion";
    }
}
