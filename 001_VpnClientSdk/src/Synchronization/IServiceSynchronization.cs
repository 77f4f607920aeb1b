using System;
using System.Threading;
using System.Threading.Tasks;

namespace Vpn.Client.Sdk.Synchronization
{
    /// <summary>
    /// Tells whether the client's state has been synchronized with the service since the link
    /// came up.
    /// </summary>
    public interface IServiceSynchronization
    {
        bool IsSynchronized { get; }

        event EventHandler? Synchronized;
    }

    /// <summary>
    /// One step of the synchronization that runs each time the link to the service comes up.
    /// </summary>
    public interface IServiceSynchronizationAction
    {
        /// <summary>
        /// True when the step succeeded.
        /// </summary>
        Task<bool> SynchronizeAsync(CancellationToken cancellationToken);
    }

    /// <summary>
    /// Registers synchronization steps; lower priorities run first.
    /// </summary>
    public interface IServiceSynchronizationActionRegistrar
    {
        void Register(IServiceSynchronizationAction action, int priority);
    }
}
