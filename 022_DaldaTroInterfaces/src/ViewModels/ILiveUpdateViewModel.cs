namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The live update view.
    /// </summary>
    public interface ILiveUpdateViewModel
    {
    }
}
