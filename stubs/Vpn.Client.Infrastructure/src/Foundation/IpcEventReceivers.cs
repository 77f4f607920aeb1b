// Stands in for the per-process named events of Foundation.Common.Ipc in the maker's SDK, which
// are not available; the IpcEventReceiver stand-in of Foundation.Sdk lacks them and is not
// partial, so they are given to it here as a static extension.
using System.Diagnostics;

namespace Foundation.Common.Ipc
{
    public static class IpcEventReceivers
    {
        extension(IpcEventReceiver)
        {
            /// <summary>
            /// Waits for the event <paramref name="name"/> of this process: another process signals it
            /// with IpcEvent.Set under the name followed by '.' and this process's id.
            /// </summary>
            public static IpcEventReceiver ForCurrentProcess(string name)
            {
                return IpcEventReceiver.CreateGlobal($"{name}.{Process.GetCurrentProcess().Id}");
            }
        }
    }
}
