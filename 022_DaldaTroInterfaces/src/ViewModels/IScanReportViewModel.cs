namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The report of the threats found by the last scan.
    /// </summary>
    public interface IScanReportViewModel
    {
    }
}
