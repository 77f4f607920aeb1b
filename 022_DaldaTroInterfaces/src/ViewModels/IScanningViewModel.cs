namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The scanning view.
    /// </summary>
    public interface IScanningViewModel
    {
    }
}
