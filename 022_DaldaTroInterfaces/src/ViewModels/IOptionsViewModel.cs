namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The options view.
    /// </summary>
    public interface IOptionsViewModel
    {
    }
}
