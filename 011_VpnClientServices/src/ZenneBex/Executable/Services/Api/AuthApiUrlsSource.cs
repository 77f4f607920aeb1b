/*
 * Supplies the auth endpoint URLs for sign-in, its begin and continue steps, sign-out and token
 * refresh. Each one resolves a fixed relative path against the first domain of the default
 * platform configuration. The discoverer is read again on every call, and each result is returned
 * as an already completed task.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Foundation.Annotations;
using Foundation.AuraPlatform.Auth;
using Foundation.ServiceDiscovery.Configuration;
using Foundation.ServiceDiscovery.Configuration.AuraPlatform;

namespace ZenneBex.Executable.Services.Api
{
  public class AuthApiUrlsSource : IAuthApiUrlsSource
  {
    readonly IServiceConfigurationDiscoverer<AuraPlatformConfig> auraServiceConfigurationDiscoverer;

    public AuthApiUrlsSource(
      [NotNull]IServiceConfigurationDiscoverer<AuraPlatformConfig> auraServiceConfigurationDiscoverer)
    {
      this.auraServiceConfigurationDiscoverer = Check.NotNull(auraServiceConfigurationDiscoverer, nameof(auraServiceConfigurationDiscoverer));
    }

    private IServiceConfigurationDiscoverer<AuraPlatformConfig> AuraServiceConfigurationDiscoverer
    {
      get { return this.auraServiceConfigurationDiscoverer; }
    }

    public Task<Uri> GetSignInUrlAsync() => this.BuildUri("login");

    public Task<Uri> GetBeginSignInUrlAsync() => this.BuildUri("login/begin");

    public Task<Uri> GetContinueSignInUrlAsync() => this.BuildUri("login/continue");

    public Task<Uri> GetSignOutUrlAsync() => this.BuildUri("logout");

    public Task<Uri> GetRefreshTokensUrlAsync() => this.BuildUri("refresh-tokens");

    private Task<Uri> BuildUri(string path)
    {
      // Relative resolution replaces the base's last path segment unless the base ends in a slash:
      // base path /api gives /login, while /api/ gives /api/login. First() throws if Domains is
      // empty.
      var uri = new Uri(
        this.AuraServiceConfigurationDiscoverer
          .DefaultConfiguration
          .Domains
          .First(),
        path);

      return Task.FromResult(uri);
    }
  }
}
