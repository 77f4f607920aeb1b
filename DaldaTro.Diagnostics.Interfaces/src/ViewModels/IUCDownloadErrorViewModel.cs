using Prism.Regions;

namespace DaldaTro.Diagnostics.Interfaces.ViewModels
{
    /// <summary>
    /// Screen shown when saving the report failed.
    /// </summary>
    public interface IUCDownloadErrorViewModel : INavigationAware
    {
    }
}
