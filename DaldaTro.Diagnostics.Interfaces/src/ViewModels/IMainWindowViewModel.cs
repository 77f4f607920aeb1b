namespace DaldaTro.Diagnostics.Interfaces.ViewModels
{
    /// <summary>
    /// View model of the diagnostics main window.
    /// </summary>
    public interface IMainWindowViewModel
    {
    }
}
