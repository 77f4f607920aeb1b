using System.CodeDom.Compiler;
using System.Configuration;

namespace DaldaTro.Diagnostics.Models.Properties
{
    /// <summary>
    /// Settings of the diagnostics report, read from the applicationSettings section of the
    /// program's configuration file; DiagnosticsApiUrl is the address the report is posted to.
    /// </summary>
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.6.0.0")]
    public sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://in.appcenter.ms/logs?Api-Version=1.0.0")]
        public string DiagnosticsApiUrl
        {
            get { return ((string)(this["DiagnosticsApiUrl"])); }
        }
    }
}
