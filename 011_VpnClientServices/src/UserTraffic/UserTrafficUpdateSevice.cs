/*
 * Relays per-user traffic statistics from the service side. A snapshot is fetched on demand
 * through an RPC query, and pushed changes arrive through a callback subscription made in the
 * constructor, which are re-raised as TrafficStatisticsChanged. Dispose ends that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Reactive;
using Foundation.Common.Rpc;
using Foundation.Rpc.Client;
using Vpn.Client.Rpc;
using Vpn.Common.Rpc.Callbacks;
using Vpn.Common.Rpc.Queries;

namespace Vpn.Client.Services.UserTraffic
{
    internal sealed class UserTrafficUpdateSevice : IUserTrafficUpdateSevice, IDisposable
    {
        private readonly List<IDisposable> m_callbackSubscriptions;

        public UserTrafficUpdateSevice(IServiceManagement serviceManagement, ICallbackObservable callbackObservable)
        {
            Check.NotNull(callbackObservable, nameof(callbackObservable));
            ServiceManagement = Check.NotNull(serviceManagement, nameof(serviceManagement));

            // The subscription starts here, so callbacks can arrive before any handler is attached
            // to TrafficStatisticsChanged.
            m_callbackSubscriptions = new List<IDisposable>
            {
                callbackObservable.GetObservable<UserTrafficChangedCallback>().Subscribe(OnUserTrafficChanged)
            };
        }

        public UserTrafficStatistics[] GetTrafficStatistics()
        {
            // Each call sends a new query and copies the returned statistics into a fresh array.
            return ServiceManagement.Request<TrafficStatisticsResponse>(new TrafficStatisticsQuery()).Statistics.ToArray();
        }


        public event ValueEventHandler<UserTrafficStatistics[]> TrafficStatisticsChanged;

        private IServiceManagement ServiceManagement { get; }

        public void Dispose()
        {
            // Disposes each stored subscription, which stops further change events.
            m_callbackSubscriptions.ForEach(disposable => disposable.Dispose());
        }

        private void OnUserTrafficChanged(UserTrafficChangedCallback e)
        {
            TrafficStatisticsChanged.SafeEmit(this, e.TrafficStatistics.ToArray());
        }
    }
}
