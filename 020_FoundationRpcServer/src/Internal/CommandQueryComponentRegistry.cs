/*
 * Keeps a lock-guarded set of component names and notifies listeners whenever the set actually
 * changes. Register adds a name and returns a handle whose disposal removes it again, but only if
 * that call was the one that added it. Registering a name that is already present changes nothing
 * and returns a handle that does nothing.
 */
namespace Foundation.Rpc.Server.Internal
{
    using System;
    using System.Collections.Generic;

    using Foundation.Annotations;
    using Foundation.Common;
    using Foundation.Common.Extensions;

    internal sealed class CommandQueryComponentRegistry
    {
        private readonly HashSet<string> registeredComponents;

        private readonly object registeredComponentsSync;

        public CommandQueryComponentRegistry()
        {
            this.registeredComponents = new HashSet<string>();
            this.registeredComponentsSync = new object();
        }

        public event EventHandler RegisteredComponentsChanged;

        public IReadOnlyCollection<string> RegisteredComponents
        {
            get
            {
                lock (this.registeredComponentsSync)
                {
                    // Built while holding the lock, so a reader never sees the set partway through
                    // an Add or Remove.
                    return this.registeredComponents.ToReadOnlyCollection(this.registeredComponents.Count);
                }
            }
        }

        public bool IsRegistered(string componentName)
        {
            Check.NotNull(componentName, nameof(componentName));

            lock (this.registeredComponentsSync)
            {
                return this.registeredComponents.Contains(componentName);
            }
        }

        public IDisposable Register(string componentName)
        {
            Check.NotNull(componentName, nameof(componentName));

            bool wasAdded = false;
            lock (this.registeredComponentsSync)
            {
                wasAdded = this.registeredComponents.Add(componentName);
            }

            // The event is raised after the lock is released, and only when the set really
            // changed, so listeners can query the registry without blocking on this lock.
            if (wasAdded)
            {
                this.RegisteredComponentsChanged?.Invoke(this, EventArgs.Empty);
            }

            // The closure captures wasAdded, so the handle from a duplicate registration cannot
            // remove the name held by the first registration.
            return Disposable.Create(() =>
            {
                if (wasAdded)
                {
                    lock (this.registeredComponentsSync)
                    {
                        this.registeredComponents.Remove(componentName);
                    }

                    this.RegisteredComponentsChanged?.Invoke(this, EventArgs.Empty);
                }
            });
        }
    }
}
