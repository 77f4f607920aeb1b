namespace Vpn.Client.Services.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>A strongly-typed resource class, for looking up localized strings.</summary>
    internal static class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("Vpn.Client.Services.Properties.Resources", typeof(Resources).Assembly);

        internal static CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        /// <summary>Looks up a localized string similar to Could not open {0} in your browser..</summary>
        internal static string BrowserService_FailedToOpen => ResourceManager.GetString("BrowserService_FailedToOpen", resourceCulture);

        /// <summary>Looks up a localized string similar to Browser.</summary>
        internal static string BrowserService_FailedToOpenTitle => ResourceManager.GetString("BrowserService_FailedToOpenTitle", resourceCulture);

        /// <summary>Looks up a localized string similar to Check your inbox: we sent you an e-mail to confirm this device..</summary>
        internal static string SignIn_CheckYourInbox => ResourceManager.GetString("SignIn_CheckYourInbox", resourceCulture);

        /// <summary>Looks up a localized string similar to Your account has reached its limit of linked devices..</summary>
        internal static string SignIn_LimitReached => ResourceManager.GetString("SignIn_LimitReached", resourceCulture);

        /// <summary>Looks up a localized string similar to This device is now linked to your account..</summary>
        internal static string SignIn_LinkedSuccessfully => ResourceManager.GetString("SignIn_LinkedSuccessfully", resourceCulture);

        /// <summary>Looks up a localized string similar to This device could not be linked to your account..</summary>
        internal static string SignIn_UnableToLink => ResourceManager.GetString("SignIn_UnableToLink", resourceCulture);

        /// <summary>Looks up a localized string similar to This device could not be linked to your account. Please try again..</summary>
        internal static string SignIn_UnableToLinkTryAgain => ResourceManager.GetString("SignIn_UnableToLinkTryAgain", resourceCulture);
    }
}
