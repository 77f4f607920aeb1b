namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The account profile view.
    /// </summary>
    public interface IProfileViewModel
    {
    }
}
