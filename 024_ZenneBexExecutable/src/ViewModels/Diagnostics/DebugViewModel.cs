/*
 * Supplies a diagnostics screen with read-only key/value pairs and a command that navigates to any
 * view type listed in Views. The static constructor fills the version string and the view list
 * once per type. Each instance captures the device hash when it is constructed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Foundation.Annotations;
using Foundation.Common.Extensions;
using Foundation.Sdk;
using Vpn.Client.Interface.ViewModels;
using ZenneBex.Executable.Views.Auth;
using Prism.Commands;

namespace ZenneBex.Executable.ViewModels.Diagnostics
{
    public class DebugViewModel : ClientViewModelBase
    {
        static DebugViewModel()
        {
            Version = typeof(DebugViewModel).Assembly.GetAssemblyVersion(4);
            // Wrapped with AsReadOnly, so callers binding to Views cannot add or remove entries.
            Views = new List<Type>
            {
                typeof(PaywallView)
            }.AsReadOnly();
        }

        public DebugViewModel(IProductInstance productInstance)
        {
            // The hash value is read once here; later changes to the product instance's hash are
            // not reflected.
            DeviceHash = Check.NotNull(productInstance, nameof(productInstance)).DeviceHash.Value;
            ReadOnlyProperties = GetReadOnlyProperties();
            NavigateToCommand = new DelegateCommand<Type>(NavigateTo);
        }

        public static ReadOnlyCollection<Type> Views { get; }

        public IEnumerable<KeyValuePair<string, string>> ReadOnlyProperties { get; }

        public ICommand NavigateToCommand { get; }

        private static readonly string Version;

        private readonly string DeviceHash;

        /// <summary>
        /// An iterator, so the two pairs are rebuilt lazily each time ReadOnlyProperties is
        /// enumerated, reading the stored fields.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> GetReadOnlyProperties()
        {
            yield return new KeyValuePair<string, string>("Version", Version);

            yield return new KeyValuePair<string, string>("Device Hash", DeviceHash);
        }

        /// <summary>
        /// Passes the region "View" and the type's simple Name, so views are identified by name
        /// alone, without namespace.
        /// </summary>
        private void NavigateTo(Type d) => NavigationService.Navigate("View", d.Name);
    }
}
