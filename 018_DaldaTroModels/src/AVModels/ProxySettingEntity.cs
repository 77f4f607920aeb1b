/*
 * Bindable proxy fields; each setter stores through SetProperty so only real changes notify.
 */
namespace DaldaTro.Models.AVModels
{
    /// <summary>
    /// Proxy settings as entered by the user; copied into the ProxySetting struct.
    /// </summary>
    public class ProxySettingEntity : BaseEntity
    {
        #region Fields

        private string _proxyServer;
        /// <summary>
        /// Kept as text, like the ProxySetting port field; nothing here checks that it is a number.
        /// </summary>
        private string _proxyPort;
        private string _proxyUserName;
        /// <summary>
        /// ProxySetting keeps user name and password in 100-character buffers that include the
        /// terminator, so longer entries are cut when marshalled.
        /// </summary>
        private string _proxyPassword;

        #endregion Fields

        public string ProxyServer
        {
            get { return _proxyServer; }
            set { SetProperty(ref _proxyServer, value); }
        }

        public string ProxyPort
        {
            get { return _proxyPort; }
            set { SetProperty(ref _proxyPort, value); }
        }

        public string ProxyUserName
        {
            get { return _proxyUserName; }
            set { SetProperty(ref _proxyUserName, value); }
        }

        public string ProxyPassword
        {
            get { return _proxyPassword; }
            set { SetProperty(ref _proxyPassword, value); }
        }
    }
}
