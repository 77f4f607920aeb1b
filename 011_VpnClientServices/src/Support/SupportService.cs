/*
 * Builds and sends support requests for the running client, either as a mailto link handed to the
 * default mail client or, if starting that process throws, by opening a fixed contact web page
 * through the browser service. The country code put in the mail comes from the user IP information
 * service. It is read once at construction and replaced each time that service raises its change
 * event. Support chat settings are fetched separately with a synchronous request through service
 * management.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Rpc.Subscription;
using Foundation.Networking.Web;
using Foundation.Rpc.Client;
using Foundation.Sdk;
using Vpn.Common.Rpc.Queries;
using Vpn.Client.Rpc;
using Vpn.Client.Services.Browser;
using Vpn.Client.Services.UserIP;

namespace Vpn.Client.Services.Support
{
    internal sealed class SupportService : ISupportService
    {
        private static readonly Uri ContactUsUri = new Uri("https://fenrivan.example/contact");
        private readonly IBrowserService _browserService;
        private readonly IProductInstance _productInstance;
        private readonly IUserIPInformationService _userIpInformationService;
        private readonly IServiceManagement _serviceManagement;
        private readonly string _osVersion;
        /// <summary>
        /// Mutable shared state: set by the constructor and by the IP change handler, read only
        /// when a mail is composed, so the latest reported value is used.
        /// </summary>
        private string _countryCode;

        public SupportService(IBrowserService browserService, IProductInstance productInstance,
            IUserIPInformationService userIPInformationService, IServiceManagement serviceManagement)
        {
            _browserService = browserService;
            _productInstance = productInstance;
            _userIpInformationService = userIPInformationService;

            _userIpInformationService.UserIPInformationChanged += OnUserIPInfoChanged;

            _serviceManagement = serviceManagement;
            // Uses Major, Minor and Revision but not Build, so an OS version 10.0.19045.0 gives
            // "10.0.0".
            _osVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", Environment.OSVersion.Version.Major,
                Environment.OSVersion.Version.Minor, Environment.OSVersion.Version.Revision);

            // Requires UserIPInformation to be non-null at construction. Later changes arrive
            // through the handler subscribed above.
            CountryCode = _userIpInformationService.UserIPInformation.CountryCode;
        }

        private IBrowserService BrowserService
        {
            get { return _browserService; }
        }

        private IProductInstance ProductInstance
        {
            get { return _productInstance; }
        }

        private IUserIPInformationService UserIPInformationService
        {
            get { return _userIpInformationService; }
        }

        private IServiceManagement ServiceManagement
        {
            get { return _serviceManagement; }
        }

        private string OsVersion
        {
            get { return _osVersion; }
        }

        private string CountryCode
        {
            get { return _countryCode; }
            set
            {
                _countryCode = value;
            }
        }

        public void SendEmail()
        {
            // Any exception from composing the mail or starting the mail client, for example when
            // nothing handles mailto, falls through to the web page.
            try
            {
                ExecuteMailContentWithDefaultEmailClient();
            }
            catch (Exception)
            {
                LaunchContactUsWebPage();
            }
        }

        public void ContactSupport()
        {
            LaunchContactUsWebPage();
        }

        public SupportChatConfig QuerySupportChatConfig()
        {
            // Blocks until service management answers. The response must be non-null for its
            // config to be read.
            SupportChatResponse response = ServiceManagement.Request<SupportChatResponse>(new SupportChatQuery());
            return response.SupportChatConfig;
        }

        private void OnUserIPInfoChanged(object sender, ValueEventArgs<IIPInformation> e)
        {
            // A null value throws here before the stored country code is touched, so the previous
            // code stays in place.
            Check.NotNull(e.Value, nameof(e));
            CountryCode = e.Value.CountryCode;
        }

        private void LaunchContactUsWebPage()
        {
            BrowserService.OpenUrl(ContactUsUri);
        }

        private void ExecuteMailContentWithDefaultEmailClient()
        {
            // A country code of "DE" gives "[General][From DE]". A null code formats as empty,
            // giving "[General][From ]".
            string subject = string.Format(CultureInfo.InvariantCulture, "[General][From {0}]", CountryCode);
            string body = MakeEmailMessageBody();

            // Subject and body are inserted as they are. The body already carries its line breaks
            // as %0A so they survive inside the mailto URI.
            Process.Start(string.Format(CultureInfo.InvariantCulture, "mailto:{0}?subject={1}&body={2}",
                "help@fenrivan.example", subject, body));
        }

        private string MakeEmailMessageBody()
        {
            StringBuilder message = new StringBuilder();

            // Four encoded line breaks leave blank lines at the top of the body for the user's own
            // text, above the diagnostic block.
            for (int i = 0; i < 4; i++)
            {
                message.Append("%0A");
            }

            message.Append("Do not remove this information:");

            message.Append("%0A");
            message.Append(string.Format(CultureInfo.InvariantCulture, "Fenrivan Version: {0}", ProductInstance.Version));

            message.Append("%0A");
            message.Append(string.Format(CultureInfo.InvariantCulture, "OS Version: {0}", OsVersion));

            message.Append("%0A");
            message.Append(string.Format(CultureInfo.InvariantCulture, "Country Code: {0}", CountryCode));

            message.Append("%0A");
            message.Append(string.Format(CultureInfo.InvariantCulture, "Username: {0}", Environment.UserName));

            message.Append("%0A");
            // These two fields are fixed placeholders and never filled from any source.
            message.Append("UserID: NA");

            message.Append("%0A");
            message.Append("Github ticket: NA");

            return message.ToString();
        }
    }
}
