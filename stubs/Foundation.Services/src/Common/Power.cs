// Stands in for Foundation.Common.Power of the maker's SDK, which is not available: the machine's
// suspend and resume, from the system's power mode events.
using System;
using Microsoft.Win32;

namespace Foundation.Common.Power
{
    public static class PowerModeEvents
    {
        private static readonly object Sync = new object();
        private static int _attached;

        public static event EventHandler Suspend;

        public static event EventHandler Resume;

        public static void Attach()
        {
            lock (Sync)
            {
                if (_attached++ == 0)
                {
                    SystemEvents.PowerModeChanged += OnPowerModeChanged;
                }
            }
        }

        public static void Detach()
        {
            lock (Sync)
            {
                if (_attached > 0 && --_attached == 0)
                {
                    SystemEvents.PowerModeChanged -= OnPowerModeChanged;
                }
            }
        }

        private static void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Suspend)
            {
                Suspend?.Invoke(null, EventArgs.Empty);
            }
            else if (e.Mode == PowerModes.Resume)
            {
                Resume?.Invoke(null, EventArgs.Empty);
            }
        }
    }
}
