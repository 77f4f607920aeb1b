namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The performance view.
    /// </summary>
    public interface IPerformanceViewModel
    {
    }
}
