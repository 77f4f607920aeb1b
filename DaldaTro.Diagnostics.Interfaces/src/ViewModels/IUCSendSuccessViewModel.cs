using Prism.Regions;

namespace DaldaTro.Diagnostics.Interfaces.ViewModels
{
    /// <summary>
    /// Screen shown after the report is sent.
    /// </summary>
    public interface IUCSendSuccessViewModel : INavigationAware
    {
    }
}
