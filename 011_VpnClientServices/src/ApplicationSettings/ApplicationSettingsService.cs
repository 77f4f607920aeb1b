/*
 * Opens a "settings" child of the given root data container and binds each preference or session
 * value to a secure valuable inside it. Each valuable's key is derived from a fixed GUID string by
 * ObjectProtector.DeriveSecureString, with 16 as its second argument. The properties hand out
 * those same valuable instances, so callers read and write settings through them. For example,
 * JWTAuthService reads and writes the two token entries. The linking status is checked once at
 * construction, and any value that is not a defined enum member is reset.
 */
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Common.Data.Persistence;
using Foundation.Common.Security;
using System;
using Vpn.Client.Services.Linking;
using Vpn.Common;
namespace Vpn.Client.Services.ApplicationSettings
{
    internal sealed class ApplicationSettingsService : IApplicationSettingsService
    {
		private readonly IDataContainer _dataContainer;
		private readonly Valuable<bool> _firstTimeConnection;
		private readonly Valuable<DeviceLinkingStatus> _linkingStatus;
		private readonly Valuable<string> _userEmailAddress;
		private readonly Valuable<string> _jwtToken;
		private readonly Valuable<string> _jwtRefreshToken;
		private readonly Valuable<bool> _onboardingShown;
		private readonly Valuable<bool> _bundleViewShown;
		private readonly Valuable<bool> _dwsDetailsShown;
		private readonly Valuable<bool> _dataConsentAccepted;
		private readonly Valuable<bool> _freeLocationsIntroductionShown;
        public ApplicationSettingsService(IDataContainer rootDataContainer)
        {
            Check.NotNull(rootDataContainer, nameof(rootDataContainer));
            // Every valuable below is created in this child container through the DataContainer
            // property, so this assignment must come first; moving it later would pass null to
            // each CreateSecureValuable call.
            _dataContainer = rootDataContainer.Open("settings");
            // Each call passes a derived key and a third argument of the property's type: true
            // here, empty strings for the email and tokens, false for the shown and accepted
            // flags, and NotLinked for the linking status.
            _firstTimeConnection = DataContainerExtensions.CreateSecureValuable(DataContainer, ObjectProtector.DeriveSecureString("6FE09913-0521-4B0F-B1E3-C429E13A5149", 16), true);
            _userEmailAddress = DataContainerExtensions.CreateSecureValuable(DataContainer, ObjectProtector.DeriveSecureString("8B1352DA-51BE-406E-82C1-E49D9AEBB47D", 16), string.Empty);
            // These two GUID strings are also the keys JWTAuthService passes to
            // Quirks.Instance.Get, so a non-null quirk under the same key overrides what is stored
            // here.
            _jwtToken = DataContainerExtensions.CreateSecureValuable(DataContainer, ObjectProtector.DeriveSecureString("871E3510-E913-43B0-8547-188220C040FA", 16), string.Empty);
            _jwtRefreshToken = DataContainerExtensions.CreateSecureValuable(DataContainer, ObjectProtector.DeriveSecureString("642B6A9A-570C-444B-9D6F-851ACA03F62F", 16), string.Empty);
            _onboardingShown = DataContainerExtensions.CreateSecureValuable(DataContainer, ObjectProtector.DeriveSecureString("B6579F6A-17F0-41DC-876F-89E04F2439D3", 16), false);
            _bundleViewShown = DataContainerExtensions.CreateSecureValuable(DataContainer, ObjectProtector.DeriveSecureString("7C5451C2-B5A7-4BDD-89AB-3F28CFDB156B", 16), false);
            _dwsDetailsShown = DataContainerExtensions.CreateSecureValuable(DataContainer, ObjectProtector.DeriveSecureString("CD42C0C7-4416-448A-A4EB-C1F9AAB734E9", 16), false);
            _dataConsentAccepted = DataContainerExtensions.CreateSecureValuable(DataContainer, ObjectProtector.DeriveSecureString("BA7F4A56-9675-4BBF-8687-FD79A69F32D1", 16), false);
            _freeLocationsIntroductionShown = DataContainerExtensions.CreateSecureValuable(DataContainer, ObjectProtector.DeriveSecureString("9F93B355-1E29-D771-FD36-B843DE9C35FE", 16), false);
            _linkingStatus = DataContainerExtensions.CreateSecureValuable(DataContainer, ObjectProtector.DeriveSecureString("A332BC26-F450-44F1-CE90-20D4DDD6E990", 16), DeviceLinkingStatus.NotLinked);
			// The stored value may not be a member of DeviceLinkingStatus, for example a raw 99
			// that matches no member. In that case Enum.IsDefined returns false and the setter
			// overwrites it with NotLinked, so readers only see defined members from the start.
			if (!Enum.IsDefined(typeof(DeviceLinkingStatus), LinkingStatus.Value))
			{
				LinkingStatus.Value = DeviceLinkingStatus.NotLinked;
			}
        }
        /// <summary>
        /// This property is used only by the constructor to reach the opened "settings" container.
        /// </summary>
        private IDataContainer DataContainer
        {
            get
            {
                return _dataContainer;
            }
        }
        /// <summary>
        /// Each property returns the single instance created in the constructor, so every caller
        /// shares one valuable per setting.
        /// </summary>
        public Valuable<bool> FirstTimeConnection
        {
            get
            {
                return _firstTimeConnection;
            }
        }
        public Valuable<DeviceLinkingStatus> LinkingStatus
        {
            get
            {
                return _linkingStatus;
            }
        }
        public Valuable<string> UserEmailAddress
        {
            get
            {
                return _userEmailAddress;
            }
        }
        public Valuable<string> JwtToken
        {
            get
            {
                return _jwtToken;
            }
        }
        public Valuable<string> JwtRefreshToken
        {
            get
            {
                return _jwtRefreshToken;
            }
        }
        public Valuable<bool> OnboardingShown
        {
            get
            {
                return _onboardingShown;
            }
        }
        public Valuable<bool> BundleViewShown
        {
            get
            {
                return _bundleViewShown;
            }
        }
        public Valuable<bool> DwsDetailsShown
        {
            get
            {
                return _dwsDetailsShown;
            }
        }
        public Valuable<bool> DataConsentAccepted
        {
            get
            {
                return _dataConsentAccepted;
            }
        }
        public Valuable<bool> FreeLocationsIntroductionShown
        {
            get
            {
                return _freeLocationsIntroductionShown;
            }
        }
    }
}
