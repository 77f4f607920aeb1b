namespace DaldaTro.Interfaces.ViewModels
{
    /// <summary>
    /// The product information view.
    /// </summary>
    public interface IProductInfoViewModel
    {
    }
}
