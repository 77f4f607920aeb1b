/*
 * Relays subscription changes to the service as commands and keeps them in order when the service
 * cannot be reached. Initialize subscribes to SubscriptionInfoChanged and Dispose unsubscribes.
 * Each change becomes a command that is sent at once, or queued if earlier commands are still
 * waiting or the send fails with a communication error. SynchronizeAsync later drains the queue in
 * order on the thread pool, stopping at the first command that still cannot be sent. The queue is
 * shared between the event handler and the sync task, so each access takes a lock on it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Rpc;
using Foundation.Rpc.Client;
using NLog;
using Vpn.Client.Infrastructure.Initialization;
using Vpn.Client.Rpc;
using Vpn.Client.Sdk.Synchronization;
using Vpn.Client.Services.Subscription;
using Vpn.Common.Rpc;
using Vpn.Common.Rpc.Commands;

namespace Vpn.Client.Services.UnifiedAuthentication
{
    internal sealed class UnifiedAuthenticationServiceController : IInitializable, IDisposable, IServiceSynchronizationAction
    {
        private static readonly ILogger MessageLogger = LogManager.GetCurrentClassLogger();

        private readonly ISubscriptionService m_subscriptionService;

        private readonly IServiceManagement m_serviceManagement;

        /// <summary>
        /// Holds unsent commands oldest first; a command leaves it only after it is sent
        /// successfully.
        /// </summary>
        private readonly Queue<Command> m_commandQueue = new Queue<Command>();

        public UnifiedAuthenticationServiceController(
            ISubscriptionService subscriptionService,
            IServiceManagement serviceManagement)
        {
            m_subscriptionService = Check.NotNull(subscriptionService, nameof(subscriptionService));
            m_serviceManagement = Check.NotNull(serviceManagement, nameof(serviceManagement));
        }

        public void Initialize()
        {
            m_subscriptionService.SubscriptionInfoChanged += OnSubscriptionInfoChanged;
        }

        public void Dispose()
        {
            m_subscriptionService.SubscriptionInfoChanged -= OnSubscriptionInfoChanged;
        }

        private void OnSubscriptionInfoChanged(object sender, SubscriptionChangedEventArgs e)
        {
            var command = new SubscriptionInfoChangedCommand()
            {
                OldValue = ToSubscriptionInfoData(e.OldValue),
                NewValue = ToSubscriptionInfoData(e.Value)
            };

            // The result of SendCommand is ignored here; a queued command waits for the next
            // synchronization.
            SendCommand(command);
        }

        private bool SendCommand(Command command)
        {
            // While older commands wait in the queue, a new one goes behind them to keep the order.
            bool hasQueuedCommands;
            lock (m_commandQueue)
            {
                hasQueuedCommands = m_commandQueue.Count > 0;
            }

            if (hasQueuedCommands || !SendCommandInternal(command))
            {
                MessageLogger.Trace($"Added command to queue: {command}");
                lock (m_commandQueue)
                {
                    m_commandQueue.Enqueue(command);
                }

                return false;
            }

            MessageLogger.Trace($"Sent command: {command}");
            return true;
        }

        public Task<bool> SynchronizeAsync(CancellationToken cancellationToken)
        {
            return Task.Run(SynchronizeCore);
        }

        /// <summary>
        /// Only ServiceCommunicationException counts as not sent; any other exception from Execute
        /// propagates to the caller.
        /// </summary>
        private bool SendCommandInternal(Command command)
        {
            try
            {
                m_serviceManagement.Execute(command);
                return true;
            }
            catch (ServiceCommunicationException)
            {
                return false;
            }
        }

        internal static SubscriptionInfoData ToSubscriptionInfoData(SubscriptionInfo x)
        {
            // A null info maps to a null data object rather than an empty one.
            if (x == null)
            {
                return null;
            }

            return new SubscriptionInfoData()
            {
                IsSignedIn = x.IsSignedIn,
                IsPremium = x.IsPremium,
                LinkedDevices = x.LinkedDevices
            };
        }

        private bool SynchronizeCore()
        {
            // The head is peeked, not dequeued, so a command whose send fails stays first and is
            // retried on the next sync.
            for (Command command = Peek(); command != null; command = Peek())
            {
                if (SendCommandInternal(command))
                {
                    MessageLogger.Trace($"Sent Queued Command: {command}");
                    lock (m_commandQueue)
                    {
                        m_commandQueue.Dequeue();
                    }
                }
                else
                {
                    MessageLogger.Trace($"Service is not running. Cannot send {command}");
                    // Returning false leaves the rest of the queue untouched; true means the queue
                    // was emptied.
                    return false;
                }
            }

            return true;
        }
        private Command Peek()
        {
            lock (m_commandQueue)
            {
                // An empty queue yields null, which ends the loop in SynchronizeCore.
                if (m_commandQueue.Count == 0)
                {
                    return null;
                }

                return m_commandQueue.Peek();
            }
        }
    }
}
