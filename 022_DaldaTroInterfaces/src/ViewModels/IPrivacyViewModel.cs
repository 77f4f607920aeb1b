namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The privacy view.
    /// </summary>
    public interface IPrivacyViewModel
    {
    }
}
