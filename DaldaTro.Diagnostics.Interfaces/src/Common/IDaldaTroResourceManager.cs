namespace DaldaTro.Diagnostics.Interfaces.Common
{
    /// <summary>
    /// Returns the text of a resource key of the diagnostics tool.
    /// </summary>
    public interface IDaldaTroResourceManager
    {
        string GetResourceValue(string key);
    }
}
