/*
 * Reads appSettings entries from the application configuration file through ConfigurationManager,
 * with a variant that trims URL-like values.
 */
using System.Configuration;
using System.Linq;
using DaldaTro.Diagnostics.Interfaces.Common;
namespace DaldaTro.Factories
{
    public class DaldaTroConfiguration : IDaldaTroConfiguration
    {
        public string GetValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        public string GetUrlValue(string key) 
        {
            char[] blacklistChars = { ' ', '\t', '/', '\\' };
            return ConfigurationManager.AppSettings[key].Trim(blacklistChars);
        }

        public bool KeyExists(string key)
        {
            return ConfigurationManager.AppSettings.AllKeys.Contains(key);
        }
    }
}
