/*
 * Fans callbacks out to registered channels, each stored with the identity of its caller.
 * AddTarget and RemoveTarget change the shared dictionary under one lock. They raise
 * ClientConnectionChanged with true when the set goes from empty to one entry, and with false when
 * it becomes empty again. Sending snapshots the matching channels under the lock and calls them
 * outside it, so an exception from one channel raises BroadcastException and delivery continues to
 * the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Rpc;
using Foundation.Rpc.Server;

namespace Foundation.Rpc.Server.Internal {
    internal sealed class CallbackChannelBroadcaster : ICallbackChannel, ICallbackTargetChannel, IServiceClientCommunicationInfo {
        private readonly IDictionary<ICallbackChannel, ICallerIdentity> targetData;
        private readonly object targetLock;

        public event EventHandler<BroadcastExceptionEventArgs> BroadcastException;

        public event EventHandler<ValueEventArgs<bool>> ClientConnectionChanged;

        public CallbackChannelBroadcaster() {
            this.targetData = new Dictionary<ICallbackChannel, ICallerIdentity>();
            this.targetLock = new object();
        }

        public bool AddTarget(ICallbackChannel target, ICallerIdentity callerIdentity) {
            Check.NotNull(target, nameof(target));
            bool currentlyNoClients = false;
            bool added = false;
            lock (this.targetLock) {
                if (!this.targetData.ContainsKey(target)) {
                    this.targetData.Add(target, callerIdentity);
                    added = true;
                    // True only for the add that takes the count from zero to one; a duplicate
                    // target returns false and raises nothing.
                    currentlyNoClients = added && this.targetData.Count == 1;
                }
            }

            // The event is raised after the lock is released, so handlers run without holding
            // targetLock.
            if (currentlyNoClients) {
                this.ClientConnectionChanged?.Invoke(this, new ValueEventArgs<bool>(true));
            }

            return added;
        }

        public bool RemoveTarget(ICallbackChannel target) {
            Check.NotNull(target, nameof(target));
            bool newNoClients = false;
            bool removed = false;

            lock (this.targetLock) {
                removed = this.targetData.Remove(target);
                newNoClients = removed && this.targetData.Count == 0;
            }

            if (newNoClients) {
                this.ClientConnectionChanged?.Invoke(this, new ValueEventArgs<bool>(false));
            }

            return removed;
        }

        public void SendCallback(Callback callback) {
            this.DoSendCallback(events => events.SendCallback(callback), target => true);
        }

        public void SendCallback(ICallerIdentity callerIdentity, Callback callback) {
            // Only channels whose stored identity equals callerIdentity receive it; with
            // CallerIdentity the ids are compared ignoring case, so every channel of that caller
            // gets the callback.
            this.DoSendCallback(events => events.SendCallback(callback), target => target.Equals(callerIdentity));
        }

        private void DoSendCallback(Action<ICallbackChannel> act, Predicate<ICallerIdentity> pred) {
            ICallbackChannel[] channels;
            lock (this.targetLock) {
                // Copying to an array lets the sends run outside the lock, so targets added or
                // removed meanwhile don't disturb the loop.
                channels = this.targetData
                               .Where(x => pred(x.Value))
                               .Select(x => x.Key)
                               .ToArray();
            }

            foreach (var ch in channels) {
                try {
                    act(ch);
                } catch (Exception ex) {
                    this.BroadcastException?.Invoke(this, new BroadcastExceptionEventArgs(ch, ex));
                }
            }
        }
    }
}
