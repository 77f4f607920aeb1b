// Stands in for Foundation.Promotions of the maker's SDK, which is not available: the campaigns
// and the update wall as service discovery hands them out, and when each campaign was last shown.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Foundation.Common;
using Foundation.Common.Data.Persistence;
using Foundation.Common.Reactive;
using Foundation.Common.Rpc.Promotions;
using Foundation.Common.Rpc.Update;
using Foundation.Composition;
using Foundation.Promotions.Configuration;
using Foundation.Promotions.Configuration.ServiceDiscovery.Promotions;
using Foundation.Promotions.History;
using Foundation.ServiceDiscovery.Configuration;

namespace Foundation.Promotions.Configuration
{
    public interface IPromotionsConfiguration
    {
        Task<IEnumerable<Promotion>> GetPromotionsAsync();
    }

    public interface IUpdateWallConfiguration
    {
        /// <summary>Raised with the new wall, or null when there is none any more.</summary>
        event ValueEventHandler<UpdateWall> UpdateWallChanged;

        Task<UpdateWall> GetUpdateWallAsync();
    }

    /// <summary>Reads campaigns and the update wall from the discovered promotions configuration.</summary>
    public sealed class PromotionsConfiguration : IPromotionsConfiguration, IUpdateWallConfiguration, IDisposable
    {
        private readonly IServiceConfigurationDiscoverer<PromotionsConfig> _discoverer;
        private readonly IDisposable _subscription;
        private UpdateWall _updateWall;

        public PromotionsConfiguration(IServiceConfigurationDiscoverer<PromotionsConfig> discoverer)
        {
            _discoverer = discoverer ?? throw new ArgumentNullException(nameof(discoverer));
            _updateWall = discoverer.DefaultConfiguration?.UpdateWall;
            _subscription = discoverer.GetObservable().Subscribe(OnConfiguration);
        }

        public event ValueEventHandler<UpdateWall> UpdateWallChanged;

        public async Task<IEnumerable<Promotion>> GetPromotionsAsync()
        {
            var config = await _discoverer.GetObservable().GetNextAsync().ConfigureAwait(false);
            return (IEnumerable<Promotion>)config?.Promotions ?? Array.Empty<Promotion>();
        }

        public async Task<UpdateWall> GetUpdateWallAsync()
        {
            var config = await _discoverer.GetObservable().GetNextAsync().ConfigureAwait(false);
            return config?.UpdateWall;
        }

        public void Dispose() => _subscription.Dispose();

        private void OnConfiguration(PromotionsConfig config)
        {
            var wall = config?.UpdateWall;
            if (ReferenceEquals(wall, _updateWall))
            {
                return;
            }

            _updateWall = wall;
            UpdateWallChanged?.Invoke(this, new ValueEventArgs<UpdateWall>(wall));
        }
    }
}

namespace Foundation.Promotions.History
{
    public interface IPromotionPresentationHistory
    {
        /// <summary>When the promotion was last shown; default when never.</summary>
        DateTimeOffset WhenWasPresented(string promotionId);

        void MarkAsPresented(string promotionId);
    }

    /// <summary>Keeps the time each promotion was shown in the user's data.</summary>
    public sealed class PromotionPresentationHistory : IPromotionPresentationHistory
    {
        private readonly IDataContainer _container;

        public PromotionPresentationHistory(IDataContainer dataContainer)
        {
            _container = (dataContainer ?? throw new ArgumentNullException(nameof(dataContainer))).Open("PromotionHistory");
        }

        public DateTimeOffset WhenWasPresented(string promotionId)
        {
            return _container.TryRead(promotionId, out DateTimeOffset shown) ? shown : default;
        }

        public void MarkAsPresented(string promotionId)
        {
            _container.Write(promotionId, DateTimeOffset.UtcNow);
        }
    }
}

namespace Foundation.Promotions
{
    /// <summary>Registers the promotions configuration and history.</summary>
    public sealed class PromotionComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            registrar.RegisterSingleton(new[] { typeof(IPromotionsConfiguration), typeof(IUpdateWallConfiguration) }, typeof(PromotionsConfiguration));
            registrar.RegisterSingleton<IPromotionPresentationHistory, PromotionPresentationHistory>();
        }
    }
}
