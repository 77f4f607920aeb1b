using System;
using System.Globalization;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Sdk;
using Foundation.Vpn;
using NLog;
using Vpn.Client.Services.Connection;
using Vpn.Common.Rpc;
using ConnectionState = Vpn.Client.Services.Connection.ConnectionState;

namespace Vpn.Client.Services.Location
{
	/// <summary>
	/// Represents current location service.
	/// </summary>
	internal sealed class CurrentLocationService : ICurrentLocationService, IConnectionService, IDisposable
    {
		private static readonly ILogger Logger;

		private readonly object _sync;
		private VpnLocation _location;
		private readonly IProductSettings _productSettings;
		private readonly IConnectionService _connectionService;
		private readonly IConnectionStateInfo _connectionStateInfo;

		/// <summary>
		/// Initializes static members of the <see cref="CurrentLocationService"/> class.
		/// </summary>
		static CurrentLocationService()
		{
			Logger = LogManager.GetCurrentClassLogger();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CurrentLocationService"/> class.
		/// </summary>
		/// <param name="decoratedService">The decorated service.</param>
		/// <param name="connectionStateInfo">Connection state info.</param>
		/// <param name="productSettings">The product settings.</param>
		/// <exception cref="System.ArgumentNullException">decoratedService
		/// or
		/// connectionStateInfo
		/// or
		/// productSettings</exception>
		public CurrentLocationService(IConnectionService decoratedService, IConnectionStateInfo connectionStateInfo, IProductSettings productSettings)
		{
			_sync = new object();
			_connectionService = Check.NotNull(decoratedService, nameof(decoratedService));
			_connectionStateInfo = Check.NotNull(connectionStateInfo, nameof(connectionStateInfo));
			_productSettings = Check.NotNull(productSettings, nameof(productSettings));
			// The service starts on the product default location until a connect request names
			// another one.
			_location = new VpnLocation(ProductSettings.DefaultVirtualLocationCode);

			// These subscriptions keep the instance reachable from the state info; Dispose removes
			// them and must list the same handlers.
			ConnectionStateInfo.FailedToConnect += ConnectionService_FailedToConnect;
			ConnectionStateInfo.StateChanged += HandleStateChanged;
		}

		/// <summary>
		/// Occurs when the current location changed.
		/// </summary>
		public event ValueEventHandler<VpnLocation> CurrentLocationChanged;

		/// <summary>
		/// Gets the current VPN location.
		/// </summary>
		/// <value>
		/// The current location.
		/// </value>
		public VpnLocation CurrentLocation
		{
			get
			{
				lock (_sync)
				{
					return _location;
				}
			}
			private set
			{
				lock (_sync)
				{
					if (_location == value)
					{
						return;
					}

					_location = value;
				}

				// The event is raised outside the lock so that handlers can read CurrentLocation
				// or reconnect without deadlocking on _sync; it fires only when the location
				// actually changes, as decided by VpnLocation equality.
				CurrentLocationChanged.SafeEmit(this, value);
			}
		}

		/// <summary>
		/// Gets the product settings.
		/// </summary>
		private IProductSettings ProductSettings
		{
			get { return _productSettings; }
		}

		/// <summary>
		/// Gets the decorated service.
		/// </summary>
		private IConnectionService DecoratedService
		{
			get { return _connectionService; }
		}

		/// <summary>
		/// Gets the connection state info.
		/// </summary>
		private IConnectionStateInfo ConnectionStateInfo
		{
			get { return _connectionStateInfo; }
		}

		/// <summary>
		/// Connects to the given location.
		/// </summary>
		/// <param name="location">The VPN location.</param>
		/// <param name="reason">The connection reason.</param>
		public async Task ConnectAsync(VpnLocation location, Reason reason)
		{
			Check.NotNull(location, nameof(location));

			Logger.Trace(CultureInfo.InvariantCulture, "{0}::{1}: {2}", "Set location", nameof(location), location);

			// The location is stored before the inner connect starts, so state events raised
			// during connecting already see the requested location.
			CurrentLocation = location;

			await DecoratedService.ConnectAsync(location, reason);
		}

		/// <summary>
		/// Disconnects this instance.
		/// </summary>
		/// <param name="reason">The disconnect reason.</param>
		/// <returns><c>true</c> if disconnected successfuly, <c>false</c> otherwise.</returns>
		public async Task<bool> DisconnectAsync(Reason reason)
		{
			Logger.Trace("Disconnect");

			// The reset happens before the inner disconnect, so listeners see the default location
			// even if the disconnect later returns false.
			CurrentLocation = new VpnLocation(ProductSettings.DefaultVirtualLocationCode);

			// ConfigureAwait(false) means the code after this call may resume off the caller's
			// context.
			return await DecoratedService.DisconnectAsync(reason).ConfigureAwait(false);
		}

		/// <summary>
		/// Handles the <see cref="IConnectionStateInfo.StateChanged" /> event.
		/// </summary>
		private void HandleStateChanged(object sender, ValueEventArgs<ConnectionState> e)
		{
			Logger.Trace(CultureInfo.InvariantCulture, "{0}::{1}: {2}", "State", "Connection", e.Value);

			// Only Connecting and Connected keep the chosen location; every other state, such as
			// disconnected, resets it to the product default.
			if (e.Value != ConnectionState.Connecting &&
				e.Value != ConnectionState.Connected)
			{
				CurrentLocation = new VpnLocation(ProductSettings.DefaultVirtualLocationCode);
			}
		}

		/// <summary>
		/// Handles the <see cref="IConnectionStateInfo.FailedToConnect"/> event.
		/// </summary>
		private void ConnectionService_FailedToConnect(object sender, ValueEventArgs<ConnectionFailedState> e)
		{
			// A failed connect leaves no chosen location, so the product default is restored in
			// the same way as on a disconnect.
			CurrentLocation = new VpnLocation(ProductSettings.DefaultVirtualLocationCode);
		}

		public void Dispose()
		{
			ConnectionStateInfo.FailedToConnect -= ConnectionService_FailedToConnect;
			ConnectionStateInfo.StateChanged -= HandleStateChanged;
		}
	}
}
