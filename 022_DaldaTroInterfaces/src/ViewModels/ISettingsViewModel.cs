namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The settings view (custom, advanced, proxy, scan by name, app lists).
    /// </summary>
    public interface ISettingsViewModel
    {
    }
}
