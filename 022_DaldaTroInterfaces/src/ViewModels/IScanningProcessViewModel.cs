namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The scan progress view.
    /// </summary>
    public interface IScanningProcessViewModel
    {
    }
}
