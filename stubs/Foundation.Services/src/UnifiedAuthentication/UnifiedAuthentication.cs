// Stands in for Foundation.UnifiedAuthentication and Foundation.ServiceDiscovery.Unified of the
// maker's SDK (sign-in shared with partner products), which are not available. A sign-in service is
// not rebuilt: the state comes from the VPN service through the client's providers, and unified
// authentication is on only when the configuration's "UnifiedAuthentication" section says so.
using System;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Common;
using Foundation.Composition;
using Foundation.ServiceDiscovery;
using Foundation.UnifiedAuthentication.PartnerStatusUpdate;
using Foundation.UnifiedAuthentication.Settings;
using Foundation.UnifiedAuthentication.State;

namespace Foundation.UnifiedAuthentication.State
{
    /// <summary>The session that a unified sign-in gives.</summary>
    public sealed class UnifiedAuthenticationState
    {
        public UnifiedAuthenticationState(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; }
    }
}

namespace Foundation.UnifiedAuthentication.Settings
{
    public interface IUnifiedAuthenticationSettings
    {
        bool UnifiedAuthEnabled { get; }
    }

    public interface IUnifiedAuthenticationSettingsProvider
    {
        Task<IUnifiedAuthenticationSettings> GetSettings();
    }

    public sealed class UnifiedAuthenticationSettings : IUnifiedAuthenticationSettings
    {
        public bool UnifiedAuthEnabled { get; set; }
    }

    /// <summary>Reads the "UnifiedAuthentication" section of the configuration; off when there is none.</summary>
    public sealed class UnifiedAuthenticationSettingsProvider : IUnifiedAuthenticationSettingsProvider
    {
        private readonly ILocalConfigurationProvider _configuration;

        public UnifiedAuthenticationSettingsProvider(ILocalConfigurationProvider configuration)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public Task<IUnifiedAuthenticationSettings> GetSettings()
        {
            IUnifiedAuthenticationSettings settings =
                _configuration.TryGetSection(SectionKeys.UnifiedAuthentication, out var section)
                    ? section.ToSection<UnifiedAuthenticationSettings>().Value
                    : new UnifiedAuthenticationSettings();
            return Task.FromResult(settings);
        }
    }
}

namespace Foundation.UnifiedAuthentication.PartnerStatusUpdate
{
    /// <summary>Tells partner products about the current unified session.</summary>
    public interface IPartnerStatusUpdateService
    {
        Task UpdateStatus(string accessToken);
    }

    /// <summary>No partner product is here: tells no one.</summary>
    public sealed class PartnerStatusUpdateService : IPartnerStatusUpdateService
    {
        public Task UpdateStatus(string accessToken)
        {
            return Task.CompletedTask;
        }
    }
}

namespace Foundation.UnifiedAuthentication
{
    public sealed class UnifiedAuthenticationResult
    {
        public UnifiedAuthenticationResult(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; }
    }

    public interface IUnifiedAuthenticationService
    {
        Task<UnifiedAuthenticationResult> Authenticate(Reason reason);
    }

    /// <summary>Where the unified session lives (in the client, the VPN service holds it).</summary>
    public interface IUnifiedAuthenticationStateService
    {
        Task<UnifiedAuthenticationState> Login(Reason reason, CancellationToken cancellationToken);
    }

    /// <summary>Signs in through the state service.</summary>
    public sealed class UnifiedAuthenticationService : IUnifiedAuthenticationService
    {
        private readonly IUnifiedAuthenticationStateService _stateService;

        public UnifiedAuthenticationService(IUnifiedAuthenticationStateService stateService)
        {
            _stateService = stateService ?? throw new ArgumentNullException(nameof(stateService));
        }

        public async Task<UnifiedAuthenticationResult> Authenticate(Reason reason)
        {
            var state = await _stateService.Login(reason, CancellationToken.None).ConfigureAwait(false);
            return new UnifiedAuthenticationResult(state?.AccessToken);
        }
    }

    /// <summary>Registers the client side of unified authentication.</summary>
    public sealed class UnifiedAuthenticationClientComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            registrar.RegisterSingleton<IUnifiedAuthenticationService, UnifiedAuthenticationService>();
            registrar.RegisterSingleton<IUnifiedAuthenticationSettingsProvider, UnifiedAuthenticationSettingsProvider>();
            registrar.RegisterSingleton<IPartnerStatusUpdateService, PartnerStatusUpdateService>();
        }
    }
}

namespace Foundation.ServiceDiscovery.Unified.Authentication
{
    /// <summary>The service discovery session (its token comes from the VPN service in the client).</summary>
    public interface IUnifiedSDAuthenticationStateService
    {
    }
}

namespace Foundation.ServiceDiscovery.Unified.Composition
{
    /// <summary>
    /// The unified service discovery of a process; a subclass adds where its session comes from. The
    /// discovery itself reads the local file here (see LocalServiceDiscovery), so the base adds nothing.
    /// </summary>
    public abstract class UnifiedServiceDiscoveryActiveComponentBase : ICompositionComponent
    {
        public virtual void Register(ICompositionRegistrar registrar)
        {
            if (registrar == null)
            {
                throw new ArgumentNullException(nameof(registrar));
            }
        }
    }
}
