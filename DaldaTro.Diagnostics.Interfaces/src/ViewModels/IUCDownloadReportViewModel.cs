using Prism.Regions;

namespace DaldaTro.Diagnostics.Interfaces.ViewModels
{
    /// <summary>
    /// Screen that saves the report to a file.
    /// </summary>
    public interface IUCDownloadReportViewModel : INavigationAware
    {
    }
}
