/*
 * Looks up localized strings by key in the Diagnostics project's resources.
 */
using DaldaTro.Diagnostics.Interfaces.Common;

namespace DaldaTro.Factories
{
    internal class DaldaTroResourceManager : IDaldaTroResourceManager
    {
        public string GetResourceValue(string key)
        {
            return Diagnostics.Properties.Resources.ResourceManager.GetString(key);
        }
    }
}
