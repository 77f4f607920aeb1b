/*
 * Groups application-level state as Valuable wrappers: first-connection and screen-shown flags,
 * data-consent acceptance, device-linking status, the user's email, and the JWT access and refresh
 * token strings, each exposed as its own property.
 */
namespace Vpn.Client.Services.ApplicationSettings
{
    using Foundation.Common.Data;
    using global::Vpn.Client.Services.Linking;

    public interface IApplicationSettingsService
    {
        Valuable<bool> FirstTimeConnection { get; }

        Valuable<DeviceLinkingStatus> LinkingStatus { get; }

        Valuable<string> UserEmailAddress { get; }

        Valuable<string> JwtToken { get; }

        Valuable<string> JwtRefreshToken { get; }

        Valuable<bool> OnboardingShown { get; }

        Valuable<bool> BundleViewShown { get; }

        Valuable<bool> DwsDetailsShown { get; }

        Valuable<bool> DataConsentAccepted { get; }

        Valuable<bool> FreeLocationsIntroductionShown { get; }
    }
}
