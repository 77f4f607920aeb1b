using Prism.Regions;

namespace DaldaTro.Diagnostics.Interfaces.ViewModels
{
    /// <summary>
    /// Screen shown when sending the report failed.
    /// </summary>
    public interface IUCSendErrorViewModel : INavigationAware
    {
    }
}
