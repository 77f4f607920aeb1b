/*
 * Wraps another connection service so that manual connects raise ManualConnecting first and can be
 * cancelled by a handler. Non-manual connects and all disconnects go straight to the wrapped
 * service.
 */
using System;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Vpn;

namespace Vpn.Client.Services.Connection
{
    internal sealed class NotifyConnectionServiceDecorator : IConnectionService,
        IConnectionNotify
    {
        private readonly IConnectionService baseConnectionService;

        public NotifyConnectionServiceDecorator(IConnectionService baseConnectionService)
        {
            Check.NotNull(baseConnectionService, nameof(baseConnectionService));

            this.baseConnectionService = baseConnectionService;
        }

        public event EventHandler<ManualConnectingEventArgs> ManualConnecting;

        public async Task ConnectAsync(VpnLocation location, Reason reason)
        {
            Check.NotNull(reason, nameof(reason));

            // Only manual reasons give handlers the chance to cancel; other reasons skip the event
            // entirely.
            if (reason.IsManual())
            {
                var cancel = await Cancel().ConfigureAwait(false);

                if (cancel)
                {
                    // A true result from the handler's task ends the call without touching the
                    // wrapped service.
                    return;
                }
            }

            await baseConnectionService.ConnectAsync(location, reason).ConfigureAwait(false);
        }

        public Task<bool> DisconnectAsync(Reason reason)
        {
            return baseConnectionService.DisconnectAsync(reason);
        }

        private async Task<bool> Cancel()
        {
            var args = new ManualConnectingEventArgs();

            // Handlers run synchronously here and share one args object, so only one of them can
            // set the cancel task.
            ManualConnecting?.Invoke(this, args);

            // With no subscriber or no task set, this awaits a completed false and the connect
            // proceeds.
            return await args.Cancel.ConfigureAwait(false);
        }
    }
}
