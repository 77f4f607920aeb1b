namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The tools view (USB manager, app lists, crypt monitor).
    /// </summary>
    public interface IToolsViewModel
    {
    }
}
