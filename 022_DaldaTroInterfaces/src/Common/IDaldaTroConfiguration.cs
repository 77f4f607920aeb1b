/*
 * Looks up configuration strings by key, with an existence check and a separate URL lookup.
 */
namespace DaldaTro.Interfaces.Common
{
    public interface IDaldaTroConfiguration
    {
        bool KeyExists(string key);
        string GetValue(string key);
        string GetUrlValue(string key);
    }
}
