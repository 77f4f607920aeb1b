using System.Linq;
using System.Text;
using DaldaTro.Interfaces.Common;

namespace DaldaTro.Factories
{
    /// <summary>
    /// This class is used to get message resource value from all the messages in the resource file.
    /// </summary>
    class DaldaTroResourceManager : IDaldaTroResourceManager
    {
        /// <summary>
        /// Gets the val from resourceManager object.
        /// </summary>
        public string GetResourceValue(string key)
        {
            // Looks the key up in the current UI culture; a missing key gives null.
            return Properties.Resources.ResourceManager.GetString(key);
        }
    }
}
