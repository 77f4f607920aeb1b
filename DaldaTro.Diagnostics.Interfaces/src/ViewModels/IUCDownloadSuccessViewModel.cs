using Prism.Regions;

namespace DaldaTro.Diagnostics.Interfaces.ViewModels
{
    /// <summary>
    /// Screen shown after a report is saved; InitializeData takes the saved file's path.
    /// </summary>
    public interface IUCDownloadSuccessViewModel : INavigationAware
    {
        void InitializeData(string strpath);
    }
}
