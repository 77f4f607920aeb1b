/*
 * Maps one resource key to its string value per call.
 */
namespace DaldaTro.Interfaces.Common
{
    public interface IDaldaTroResourceManager
    {
        string GetResourceValue(string resourceKey);
    }
}
