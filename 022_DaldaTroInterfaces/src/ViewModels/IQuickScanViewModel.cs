namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The scan options view (quick, full, custom and scheduled scans).
    /// </summary>
    public interface IQuickScanViewModel
    {
    }
}
