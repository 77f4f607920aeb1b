namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The history of finished scans.
    /// </summary>
    public interface IScanHistoryViewModel
    {
    }
}
