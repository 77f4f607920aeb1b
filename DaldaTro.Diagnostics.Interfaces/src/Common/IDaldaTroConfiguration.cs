namespace DaldaTro.Diagnostics.Interfaces.Common
{
    /// <summary>
    /// appSettings lookup of the diagnostics tool.
    /// </summary>
    public interface IDaldaTroConfiguration
    {
        bool KeyExists(string key);
        string GetValue(string key);
        string GetUrlValue(string key);
    }
}
