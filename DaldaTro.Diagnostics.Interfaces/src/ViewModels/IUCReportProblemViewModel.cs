using Prism.Regions;

namespace DaldaTro.Diagnostics.Interfaces.ViewModels
{
    /// <summary>
    /// Start screen: send the report or save it to a file.
    /// </summary>
    public interface IUCReportProblemViewModel : INavigationAware
    {
    }
}
