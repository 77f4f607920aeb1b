/*
 * Reads, adds and removes named values under the current user's Run registry key, each mapping an
 * application name to the executable path started at sign-in. Every public method validates its
 * arguments, opens the key through the shared helper, checks for the entry and disposes the key
 * when done. Registering a name that already exists or unregistering a missing one throws
 * InvalidOperationException rather than overwriting or ignoring it.
 */
using System;
using Foundation.Annotations;
using Microsoft.Win32;

namespace Vpn.Client.Services.RunOnWindowsLaunch
{
    /// <summary>
    /// Provides the ability to query and modify the applications that should be run when Windows starts.
    /// </summary>
    internal sealed class RunOnWindowsLaunchService:
        IRunOnWindowsLaunchService
    {
        public bool IsRegisteredForAutoRun(string applicationName)
        {
            Check.NotEmpty(applicationName, nameof(applicationName));

            using (var key = OpenMachineRunKeyForWriting())
            {
                return EntryExists(key, applicationName);
            }
        }

        public void RegisterForAutoRun(string applicationName, string executablePath)
        {
            Check.NotEmpty(applicationName, nameof(applicationName));
            Check.NotEmpty(executablePath, nameof(executablePath));

            using (var key = OpenMachineRunKeyForWriting())
            {
                if (EntryExists(key, applicationName))
                    throw new InvalidOperationException("The entry already exists.");

                key.SetValue(applicationName, executablePath);
            }
        }

        public void UnregisterForAutoRun(string applicationName)
        {
            Check.NotEmpty(applicationName, nameof(applicationName));

            using (var key = OpenMachineRunKeyForWriting())
            {
                if (!EntryExists(key, applicationName))
                    throw new InvalidOperationException("The entry does not exists.");

                key.DeleteValue(applicationName);
            }
        }

        static RegistryKey OpenMachineRunKeyForWriting()
        {
            // The key is opened with write access even for the existence check; a null result, as
            // when the key is absent, becomes an InvalidOperationException.
            var key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);

            if (key == null)
                throw new InvalidOperationException("Unable to access to the Windows registry");

            return key;
        }

        static bool EntryExists(RegistryKey key, string entryName)
        {
            // GetValue returns null only when no value with this name exists, so an entry holding
            // an empty string still counts as present.
            var value = key.GetValue(entryName);
            return value != null;
        }
    }
}
