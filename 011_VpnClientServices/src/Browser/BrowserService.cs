/*
 * Opens a URL by passing its string form to Process.Start. When the start fails with a
 * Win32Exception, it logs the error and shows the user an alert built from resource strings.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Foundation.Annotations;
using NLog;
using Vpn.Client.Services.Dialogs;

namespace Vpn.Client.Services.Browser
{
    internal sealed class BrowserService : IBrowserService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public BrowserService(IAlertService alertService)
        {
            AlertService = Check.NotNull(alertService, nameof(alertService));
        }

        private IAlertService AlertService { get; }

        public void OpenUrl(Uri url)
        {
            Check.NotNull(url, nameof(url));

            Logger.Trace(CultureInfo.InvariantCulture, "Opening url {0}", url);

            try
            {
                // Only Win32Exception is caught here, so any other exception thrown while starting
                // the process reaches the caller.
                Process.Start(url.ToString());
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                Logger.Error(e, CultureInfo.InvariantCulture, "OpenUrl {0}", url);

                // The URL is the format argument for the resource message, so the alert names the
                // address that failed.
                var errorMessage = string.Format(CultureInfo.InvariantCulture,
                    Properties.Resources.BrowserService_FailedToOpen, url);

                AlertService.ShowError(errorMessage, Properties.Resources.BrowserService_FailedToOpenTitle);
            }
        }
    }
}
