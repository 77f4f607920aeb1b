/*
 * Keeps the VPN client's current virtual location and a sorted list of available locations in step
 * with service discovery settings, and stores quick-access and favorite location codes as
 * comma-separated strings. The constructor resolves the current location from local configuration
 * first, then again from the next discovered settings on a background task. It also subscribes to
 * the discoverer, so each settings emission rebuilds the available list. The current code is
 * persisted through a catalog value, and free users are sent back to the default location when
 * their saved code is not a free location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Data;
using Foundation.Common.Extensions;
using Foundation.Common.Reactive;
using Foundation.Common.Threading;
using Foundation.ServiceDiscovery;
using Foundation.ServiceDiscovery.Configuration;
using Foundation.ServiceDiscovery.Configuration.VirtualLocations;
using Foundation.Vpn;
using NLog;
using Vpn.Client.Services.Subscription;
using ProductSettings = Foundation.Sdk.IProductSettings;

namespace Vpn.Client.Services.VirtualLocation
{
    using VirtualLocation = Foundation.ServiceDiscovery.Configuration.VirtualLocations.VirtualLocation;

    internal sealed class VirtualLocationService : IVirtualLocationService, IDisposable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IComparer<VpnLocation> _virtualLocationComparer;
        /// <summary>
        /// Persisted code of the current location, created with the product's default virtual
        /// location code as its fallback; ResolveCurrentLocation and IsCurrentLocation read it.
        /// </summary>
        private readonly IValuable<string> _currentLocationCode;
        /// <summary>
        /// Holds the single settings subscription so Dispose can release it.
        /// </summary>
        private readonly DisposableBag _disposables;
        private readonly IValueProvider<string> _quickLocations;
        private readonly IValueProvider<string> _favoriteLocations;
        private VpnLocation _currentLocation;
        /// <summary>
        /// Guards _currentLocation and the write of its code; AvailableLocations is not locked.
        /// </summary>
        private object _syncRoot = new object();
        /// <summary>
        /// Starts empty, not null, so the first SequenceEqual in the AvailableLocations setter has
        /// a sequence to compare against.
        /// </summary>
        private IReadOnlyCollection<VpnLocation> _availableLocations = Array.Empty<VpnLocation>();
        public event ValueEventHandler<VpnLocation> CurrentLocationChanged;
        public event ValueEventHandler<IReadOnlyCollection<VpnLocation>> AvailableLocationsChanged;
        private IServiceConfigurationDiscoverer<VirtualLocationsSettings> ServiceDiscoverer { get; }
        private ICountryNameResolver CountryNameResolver { get; }
        private IUserService UserService { get; }
        private ProductSettings ProductSettings { get; }
        private ILocalConfigurationProvider LocalConfigurationProvider { get; }
        
        public VirtualLocationService(
            IServiceConfigurationDiscoverer<VirtualLocationsSettings> serviceDiscoverer,
            ICountryNameResolver countryNameResolver,
            IUserService userService,
            IValueProviderCatalog valueProviderCatalog,
            ProductSettings productSettings,
            ILocalConfigurationProvider localConfigurationProvider)
        {
            ServiceDiscoverer = Check.NotNull(serviceDiscoverer, nameof(serviceDiscoverer));
            CountryNameResolver = Check.NotNull(countryNameResolver, nameof(countryNameResolver));
            UserService = Check.NotNull(userService, nameof(userService));
            ProductSettings = Check.NotNull(productSettings, nameof(productSettings));
            LocalConfigurationProvider = Check.NotNull(localConfigurationProvider, nameof(localConfigurationProvider));

            Check.NotNull(valueProviderCatalog, nameof(valueProviderCatalog));
            
            _disposables = new DisposableBag(1);

            _virtualLocationComparer = Comparer<VpnLocation>.Create(CompareLocations);

            // These three steps must run in this order: ResolveCurrentLocation reads
            // _currentLocationCode and may return DefaultLocation, so both must exist before it
            // runs.
            _currentLocationCode = valueProviderCatalog.Get<string>(Keys.DefaultLocation).GetValuableOrDefault(ProductSettings.DefaultVirtualLocationCode, Keys.DefaultLocation);
            DefaultLocation = new VpnLocation(this.ProductSettings.DefaultVirtualLocationCode);
            CurrentLocation = ResolveCurrentLocation(ReadLocalSettings());

            // The task is not awaited, so the constructor returns with the locally resolved
            // location, and the setter replaces it later if the discovered settings resolve
            // differently.
            Task.Run(async () =>
            {
                var settings = await GetNextSettingsAsync().ConfigureAwait(false);
                CurrentLocation = ResolveCurrentLocation(settings);
            });
            
            _quickLocations = valueProviderCatalog.Get<string>(Keys.QuickLocation);
            _favoriteLocations = valueProviderCatalog.Get<string>(Keys.FavoriteLocations);

            _disposables.Add(ServiceDiscoverer.GetObservable().Subscribe(OnSettingsChanged));
        }

        public VpnLocation DefaultLocation { get; }

        public IReadOnlyCollection<VpnLocation> AvailableLocations
        {
            get => _availableLocations;
            private set
            {
                // A reference check first, then an element-by-element comparison, so a rebuilt
                // list in the same order raises no AvailableLocationsChanged event.
                if (_availableLocations == value)
                {
                    return;
                }

                if (_availableLocations.SequenceEqual(value))
                {
                    return;
                }

                _availableLocations = value;

                AvailableLocationsChanged.SafeEmit(this, value);
            }
        }

        public VpnLocation CurrentLocation
        {
            get
            {
                lock (_syncRoot)
                {
                    // The constructor always assigns a value, so this throw can only occur on a
                    // partly built instance.
                    return _currentLocation ?? throw new InvalidOperationException();
                }
            }
            set
            {
                Check.NotNull(value, nameof(value));

                lock (_syncRoot)
                {
                    // When the new value is == to the stored one, the code is not rewritten and no
                    // event fires.
                    if (_currentLocation == value)
                    {
                        return;
                    }

                    _currentLocation = value;
                    
                    _currentLocationCode.Value = value.Code;
                }

                // Raised after the lock is released, so handlers run without holding _syncRoot.
                OnCurrentLocationChanged(value);
            }
        }

        public void Dispose() => _disposables.Dispose();
        
        public Task<string[]> GetQuickLocations()
        {
            // Empty entries are dropped, so an empty stored value yields an empty array.
            return Task.FromResult(_quickLocations.Value.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries));
        }

        public Task<bool> UpdateQuickLocations(string locationCode)
        {
            if (string.IsNullOrWhiteSpace(locationCode))
            {
                return TaskServices.FalseTask;
            }

            // The list is rebuilt most-recent-first: special codes keep their places at the front,
            // the new code follows, then the other codes without it. For example, stored "a,b,c"
            // updated with "c" becomes "c,a,b". A special locationCode is not moved, and at most 6
            // entries are kept.
            var quickLocations = _quickLocations.Value.Split(new[] { ',' }).ToList();
            var monitoredLocations = quickLocations.Where(VpnLocation.IsSpecial);
            var unmonitoredLocations = quickLocations.Where(x => !VpnLocation.IsSpecial(x) && x != locationCode);

            var newValues = new List<string>();
            newValues.AddRange(monitoredLocations);

            if (!VpnLocation.IsSpecial(locationCode))
            {
                newValues.Add(locationCode);
            }

            newValues.AddRange(unmonitoredLocations);

            var newValueString = string.Join(",", newValues.Take(6));
            // Written back only when the provider is also writable; true is returned either way.
            if (_quickLocations is IValuable<string> valuable)
            {
                valuable.Value = newValueString;
            }

            return TaskServices.TrueTask;
        }

        public Task<string[]> GetFavoriteLocations()
        {
            var favoriteLocations = _favoriteLocations.Value.Split(new[] { ",", }, StringSplitOptions.RemoveEmptyEntries);

            return Task.FromResult(favoriteLocations);
        }

        public Task<bool> UpdateFavoriteLocations(string[] favoriteLocations)
        {
            if (favoriteLocations == null)
            {
                return TaskServices.FalseTask;
            }

            // An empty array stores an empty string, which GetFavoriteLocations reads back as no
            // favorites.
            if (_favoriteLocations is IValuable<string> valuable)
            {
                valuable.Value = string.Join(",", favoriteLocations);
            }

            return TaskServices.TrueTask;
        }

        public async Task<ICollection<VpnLocation>> GetFreeLocationsAsync()
        {
            // Waits for the discoverer's next settings value instead of using the cached
            // AvailableLocations.
            var serviceSettings = await GetNextSettingsAsync().ConfigureAwait(false);

            return GetFreeLocations(serviceSettings);
        }

        private async Task<VirtualLocationsSettings> GetNextSettingsAsync()
        {
            var obs = ServiceDiscoverer.GetObservable();
            return await obs.GetNextAsync().ConfigureAwait(false);
        }

        private VirtualLocationsSettings ReadLocalSettings()
        {
            // A missing section is logged and replaced by the default settings, so construction
            // can still resolve a location.
            if (!LocalConfigurationProvider.TryGetSection(SectionKeys.VirtualLocations, out var section))
            {
                Logger.Warn("VirtualLocations settings not found in local configuration");

                return VirtualLocationsSettings.Default;
            }

            return section.ToSection<VirtualLocationsSettings>().Value;
        }

        private static ICollection<VpnLocation> GetFreeLocations(VirtualLocationsSettings e)
        {
            var temp = new List<VirtualLocation>();

            // Flattens only one level: free top-level locations plus the free children of every
            // top-level location, including children of parents that are not free.
            foreach (var loc in e.Locations)
            {
                if (loc.IsFree)
                {
                    temp.Add(loc);
                }

                temp.AddRange(loc.Children?.Where(x => x.IsFree) ?? Enumerable.Empty<VirtualLocation>());
            }

            var locations = ToVpnLocations(temp)
                .ToArray();

            return locations;
        }

        private VpnLocation ResolveCurrentLocation(VirtualLocationsSettings e)
        {
            // Free users keep their saved code only if it matches a free location, ignoring case,
            // and otherwise get DefaultLocation. All other user types keep the saved code as is.
            if (UserService.UserType == UserType.Free)
            {
                if (GetFreeLocations(e).Any(IsCurrentLocation))
                {
                    return new VpnLocation(_currentLocationCode.Value);
                }

                return DefaultLocation;
            }

            return new VpnLocation(_currentLocationCode.Value);
        }

        private static IEnumerable<VpnLocation> ToVpnLocations(IEnumerable<VirtualLocation> e) =>
            e.Select(ToVpnLocation);

        private static VpnLocation ToVpnLocation(VirtualLocation virtualLocation)
        {
            // Recurses through the whole child tree, but only the direct children's codes are kept
            // as inner locations.
            var innerLocations = virtualLocation.Children?.Select(ToVpnLocation).Select(y => y.Code).ToArray();
            var key = virtualLocation.Code + VpnLocation.AutoPostfix;

            // Null children make a plain leaf location. An empty children array instead gives a
            // location with an empty inner list.
            if (innerLocations == null)
            {
                return new VpnLocation(virtualLocation.Code);
            }

            // When children exist and none of them equals the parent's code plus AutoPostfix, the
            // parent's own code is put first. For example, parent P with children c1 and c2 gets
            // inner locations [P, c1, c2].
            if (innerLocations.Length > 0 && !innerLocations.Contains(key))
            {
                innerLocations = new[] { virtualLocation.Code }.Concat(innerLocations).ToArray();
            }

            return new VpnLocation(virtualLocation.Code, innerLocations);
        }
        
        /// <summary>
        /// Sort order: equal codes first tie, then AutoPostfix, FreeAutoPostfix, the Mikrotik and
        /// special codes, and finally countries by resolved name.
        /// </summary>
        private int CompareLocations(VpnLocation e, VpnLocation o)
        {
            if (string.Equals(e.Code, o.Code, StringComparison.OrdinalIgnoreCase))
            {
                return 0;
            }

            if (string.Equals(e.Code, VpnLocation.AutoPostfix, StringComparison.OrdinalIgnoreCase))
            {
                return -1;
            }

            if (string.Equals(o.Code, VpnLocation.AutoPostfix, StringComparison.OrdinalIgnoreCase))
            {
                return 1;
            }

            if (string.Equals(e.Code, VpnLocation.FreeAutoPostfix, StringComparison.OrdinalIgnoreCase))
            {
                return -1;
            }

            if (string.Equals(o.Code, VpnLocation.FreeAutoPostfix, StringComparison.OrdinalIgnoreCase))
            {
                return 1;
            }

            if (string.Equals(e.Code, VpnLocation.MikrotikCode, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(e.Code, VpnLocation.SpecialCode, StringComparison.OrdinalIgnoreCase))
            {
                return -1;
            }

            if (string.Equals(o.Code, VpnLocation.MikrotikCode, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(o.Code, VpnLocation.SpecialCode, StringComparison.OrdinalIgnoreCase))
            {
                return 1;
            }

            // Codes that match none of the special cases are ordered by their resolved country
            // names, ignoring case.
            return string.Compare(
                CountryNameResolver.Resolve(e.Code),
                CountryNameResolver.Resolve(o.Code),
                StringComparison.OrdinalIgnoreCase);
        }

        private void UpdateAvailableLocations(IEnumerable<VirtualLocation> e)
        {
            // Sorted with the comparer; the AvailableLocations setter then skips the event if the
            // result matches the current list.
            var locations = ToVpnLocations(e)
                .OrderBy(x => x, _virtualLocationComparer)
                .ToReadOnlyCollection();

            AvailableLocations = locations;
        }

        private void OnSettingsChanged(VirtualLocationsSettings e)
        {
            // Runs on each discoverer emission and changes only the available list; the current
            // location is not re-resolved here.
            UpdateAvailableLocations(e.Locations);
        }

        private void OnCurrentLocationChanged(VpnLocation e)
        {
            CurrentLocationChanged?.Invoke(this, new ValueEventArgs<VpnLocation>(e));
        }

        private bool IsCurrentLocation(VpnLocation e)
        {
            // Matches ignoring case, so a saved "us" matches a free location "US".
            return e.Code.Equals(_currentLocationCode.Value, StringComparison.OrdinalIgnoreCase);
        }
    }
}
