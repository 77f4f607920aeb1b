using System;
using System.Reflection;
using Foundation.Annotations;
using Foundation.Common;
using Vpn.Client.Services.FirstRun;
using Vpn.Client.Services.UserSettings;

namespace Vpn.Client.Services.RunOnWindowsLaunch
{
    /// <summary>
    /// Keeps the current user's Run entry in line with the RunOnWindowsLaunch setting, once at
    /// Install and again on each change.
    /// </summary>
    internal sealed class RunOnWindowsLaunchSettingObserver:
        IRunOnWindowsLaunchSettingObserver, IDisposable
    {
        readonly IUserSettingsService m_userSettingsService;
        readonly IRunOnWindowsLaunchService m_runOnWindowsLaunchService;
        readonly IFirstRunService m_firstRunService;
        bool m_isInstalled;

        public RunOnWindowsLaunchSettingObserver(IUserSettingsService userSettingsService, IRunOnWindowsLaunchService runOnWindowsLaunchService, IFirstRunService firstRunService)
        {
            m_userSettingsService = Check.NotNull(userSettingsService, "userSettingsService");
            m_runOnWindowsLaunchService = Check.NotNull(runOnWindowsLaunchService, "runOnWindowsLaunchService");
            m_firstRunService = Check.NotNull(firstRunService, "firstRunService");
        }

        public void Install()
        {
            // The registry is reconciled with the stored setting before listening, so a setting
            // changed while the app was closed still takes effect.
            UpdateWindowsLaunchSetting(m_userSettingsService.RunOnWindowsLaunch.Value);

            m_userSettingsService.RunOnWindowsLaunch.ValueChanged += OnRunOnWindowsLaunchChanged;
            // The flag lets Dispose unsubscribe only after Install, and makes a second Dispose do
            // nothing.
            m_isInstalled = true;
        }

        public void Dispose()
        {
            if (m_isInstalled)
            {
                m_userSettingsService.RunOnWindowsLaunch.ValueChanged -= OnRunOnWindowsLaunchChanged;
                m_isInstalled = false;
            }
        }

        void UpdateWindowsLaunchSetting(bool shouldRun)
        {
            var entryAssembly = Assembly.GetEntryAssembly();
            // The entry assembly name serves as the Run value name, and its location as the
            // command run at logon.
            var applicationName = entryAssembly.GetName().Name;
            var executablePath = entryAssembly.Location;
            var appAlreadyRegistered = m_runOnWindowsLaunchService.IsRegisteredForAutoRun(applicationName);

            if (shouldRun)
            {
                if (shouldRun != appAlreadyRegistered)
                {
                    // The application is not already registered (normal case when this setting is changed to true).
                    // Register it
                    m_runOnWindowsLaunchService.RegisterForAutoRun(applicationName, executablePath);
                }
                else
                {
                    // The application is already registered (not normal case in general, but possible in
                    // situations where we couldn't uninstall correctly the first time, especially during upgrade
                    // process). If we detect we just passed an upgrade round, then register again.
                    //
                    // Note we could have used SquirrelAwareApp marker detection to solve this issue directly but
                    // we are at early stage of udpater development and we would like to support the ability to have
                    // clearer state and so on.
                    if (m_firstRunService.FirstRunAfterUpdate)
                    {
                        // Need to re-register command line for the run on Windows launch command.
                        m_runOnWindowsLaunchService.UnregisterForAutoRun(applicationName);
                        // The entry is removed and written again because RegisterForAutoRun
                        // refuses an existing entry; doing this once after an update makes the
                        // entry point to the new executable path.
                        m_runOnWindowsLaunchService.RegisterForAutoRun(applicationName, executablePath);
                    }
                }
            }
            else
            {
                // With the setting off, the entry is removed only when it exists, since
                // UnregisterForAutoRun throws otherwise.
                if (shouldRun != appAlreadyRegistered)
                {
                    // The application is already registered and the user asked to unregister it (normal case).
                    // Unregister it.
                    m_runOnWindowsLaunchService.UnregisterForAutoRun(applicationName);
                }
            }
        }

        void OnRunOnWindowsLaunchChanged(object sender, ValueEventArgs<bool> e)
        {
            UpdateWindowsLaunchSetting(e.Value);
        }
    }
}
