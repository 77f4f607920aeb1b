/*
 * Reads string settings from the application's appSettings section, with a URL variant and a check
 * for whether a key exists.
 */
using System;
using System.Configuration;
using System.Linq;
using DaldaTro.Interfaces.Common;

namespace DaldaTro.Factories
{
    /// <summary>
    /// DaldaTro configuration to read Configuration from config file
    /// </summary>
    public class DaldaTroConfiguration : IDaldaTroConfiguration
    {
        public string GetValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        public string GetUrlValue(string key)
        {
            char[] charsToTrim = { ' ', '\t', '/', '\\' };
            return ConfigurationManager.AppSettings[key].Trim(charsToTrim);
        }

        public bool KeyExists(string key)
        {
            return ConfigurationManager.AppSettings.AllKeys.Contains(key);
        }
    }
}
