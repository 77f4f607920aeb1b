using Prism.Regions;

namespace DaldaTro.Diagnostics.Interfaces
{
    /// <summary>
    /// Loader screen shown in the main region while a report is being saved.
    /// </summary>
    public interface IUCDownloadingLoader : INavigationAware
    {
    }
}
