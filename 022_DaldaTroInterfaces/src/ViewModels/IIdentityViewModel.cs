namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The identity protection view.
    /// </summary>
    public interface IIdentityViewModel
    {
    }
}
