/*
 * Keeps the latest public IP information reported by the VPN background service and raises
 * UserIPInformationChanged when it changes. The constructor subscribes to
 * IPInformationChangedCallback pushes, and Initialize fetches the current value once on a
 * background task. Both sources feed the same private setter, which merges the incoming value
 * under a lock and compares it with the stored one, so an identical value raises no event. Dispose
 * ends the callback subscription.
 */
using System;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Reactive;
using Foundation.Networking.Web;
using Foundation.Rpc.Client;
using Vpn.Client.Infrastructure.Initialization;
using Vpn.Client.Rpc;
using Vpn.Client.Services.Connection;
using Vpn.Common.Rpc;
using Vpn.Common.Rpc.Callbacks;
using Vpn.Common.Rpc.Queries;

#nullable enable

namespace Vpn.Client.Services.UserIP
{
    internal sealed class UserIPInformationService : IUserIPInformationService, IInitializable, IDisposable
    {
        public UserIPInformationService(IConnectionStateInfo connectionStateInfo,
            ICallbackObservable callbackObservable,
            IServiceManagement serviceManagement)
        {
            connectionStateInfo.NotNull();
            serviceManagement.NotNull();
            
            _serviceManagement = serviceManagement;
            _subscription = callbackObservable.GetObservable<IPInformationChangedCallback>()
                .Subscribe(OnIPInformationChanged);
        }

        public IIPInformation UserIPInformation
        {
            get
            {
                lock (_lock)
                    return _userIPInformation;
            }
            private set
            {
                bool changed;

                lock (_lock)
                {
                    // An IPInformation instance is stored as is. Any other IIPInformation
                    // implementation is copied field by field onto the current record with a with
                    // expression, so the record's remaining members keep their current values.
                    var input = value as IPInformation ?? _userIPInformation with
                    {
                        Address = value.Address,
                        IsConnected = value.IsConnected,
                        InternetServiceProvider = value.InternetServiceProvider,
                        CountryCode = value.CountryCode,
                        CountryName = value.CountryName,
                        City = value.City
                    };
                    
                    // This comparison decides whether the event fires. With the record's value
                    // equality, an update identical to the stored one leaves changed false.
                    changed = input != _userIPInformation;
                    _userIPInformation = input;
                }

                // The event is raised after the lock is released, so handlers do not run while
                // holding it. Its argument is the value passed in, not the merged record.
                if (changed)
                    UserIPInformationChanged?.Invoke(this, new ValueEventArgs<IIPInformation>(value));
            }
        }

        public event ValueEventHandler<IIPInformation>? UserIPInformationChanged;

        public void Initialize()
        {
            // The query runs on a thread-pool task, so Initialize returns immediately. A failure
            // of any exception type resets the information to IPInformation.Empty.
            Task.Run(async () =>
                {
                    try
                    {
                        var response = await _serviceManagement.RequestAsync<IPInformationResponse>(new IPInformationQuery());
                        UserIPInformation = response.Value;
                    }
                    catch
                    {
                        UserIPInformation = IPInformation.Empty;
                    }
                });
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }

        private void OnIPInformationChanged(IPInformationChangedCallback e)
        {
            UserIPInformation = e.IPInformation;
        }

        private readonly IServiceManagement _serviceManagement;
        private readonly object _lock = new object();
        private readonly IDisposable _subscription;

        /// <summary>
        /// Starts as IPInformation.Empty, so the getter has a value before the first query result
        /// or callback arrives.
        /// </summary>
        private IPInformation _userIPInformation = IPInformation.Empty;
    }
}
