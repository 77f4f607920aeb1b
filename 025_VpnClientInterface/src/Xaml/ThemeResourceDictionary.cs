/*
 * Shares one theme dictionary across instances: SetTheme stores it statically, and each instance
 * built afterwards merges it, while earlier instances stay without it.
 */
using System;
using System.Windows;

namespace Vpn.Client.Interface.Xaml
{
    public class ThemeResourceDictionary : ResourceDictionary
    {
        private static ResourceDictionary _themeDictionary;

        public ThemeResourceDictionary()
        {
            if (_themeDictionary != null)
                MergedDictionaries.Add(_themeDictionary);
        }

        public static void SetTheme(Uri source)
        {
            _themeDictionary = new ResourceDictionary { Source = source };
        }
    }
}
