namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The identity protection activation view.
    /// </summary>
    public interface IIdentityActivateViewModel
    {
    }
}
