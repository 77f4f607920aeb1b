/*
 * Lets an event handler supply a task whose result decides whether to cancel. Cancel yields false
 * when no task was set, and a second SetCancelTask throws.
 */
using System;
using System.Threading.Tasks;
using Foundation.Annotations;

namespace Vpn.Client.Services.Connection
{
    public sealed class ManualConnectingEventArgs : EventArgs
    {
        private Task<bool> cancelTask;

        public Task<bool> Cancel => cancelTask ?? Task.FromResult(false);

        public void SetCancelTask(Task<bool> task)
        {
            Check.NotNull(task, nameof(task));

            if (cancelTask != null)
            {
                throw new InvalidOperationException("Cancel task has already been set.");
            }

            cancelTask = task;
        }
    }
}
