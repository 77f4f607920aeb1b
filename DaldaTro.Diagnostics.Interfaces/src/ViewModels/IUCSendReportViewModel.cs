using Prism.Regions;

namespace DaldaTro.Diagnostics.Interfaces.ViewModels
{
    /// <summary>
    /// Screen that sends the report with the user's problem description.
    /// </summary>
    public interface IUCSendReportViewModel : INavigationAware
    {
    }
}
