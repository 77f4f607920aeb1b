namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The quarantine and exclusion view.
    /// </summary>
    public interface IThreatViewModel
    {
    }
}
