/*
 * Wraps one split-tunneling entry, either a domain or a process, as a bindable list row that is
 * built from and converted back to ExcludedDomain, ExcludedProcess, RoutedDomain or RoutedProcess
 * settings. IsEnabled carries the Excluded or Routed flag. Every set of IsEnabled, including those
 * made by the Enable and Disable commands, calls the owner's onChanged callback, and DeleteCommand
 * calls onDelete. Key, Name, Icon and Type are fixed at construction or through init. The full
 * comparer treats two items as equal when key and name (ignoring case), type and enabled flag all
 * match.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Foundation.Annotations;
using Prism.Commands;
using Prism.Mvvm;
using Vpn.Client.Services.UserSettings;

namespace Vpn.Client.Interface.ViewModels.SplitTunneling
{
    public class SplitTunnelingSelectionItem
        : BindableBase
    {
        /// <summary>
        /// Callbacks supplied by the owning list; they stay null with the parameterless constructor
        /// or when omitted, and then notifications and deletes do nothing.
        /// </summary>
        private readonly Action<SplitTunnelingSelectionItem>? _onChanged;
        private readonly Action<SplitTunnelingSelectionItem>? _onDelete;
        private bool _isEnabled;
        /// <summary>
        /// Readonly, yet written by the init accessors below, which C# allows during construction
        /// and object initialization.
        /// </summary>
        private readonly string _key = null!;
        private readonly string _name = null!;
        private readonly byte[]? _icon;
        private readonly SplitTunnelingSelectionItemType _type;

        /// <summary>
        /// Leaves Key, Name, Icon and Type at their defaults unless an object initializer sets them
        /// through the init accessors.
        /// </summary>
        public SplitTunnelingSelectionItem(bool isEnabled, Action<SplitTunnelingSelectionItem> onChanged, Action<SplitTunnelingSelectionItem> onDelete)
        {
            _isEnabled = isEnabled;
            _onChanged = onChanged;
            _onDelete = onDelete;
        }

        public SplitTunnelingSelectionItem()
        {
        }

        public SplitTunnelingSelectionItem(ExcludedDomain domain, Action<SplitTunnelingSelectionItem>? onChanged = null, Action<SplitTunnelingSelectionItem>? onDelete = null)
        {
            Check.NotNull(domain, nameof(domain));

            // For domains the domain string serves as both Key and Name, and no Icon is set.
            Key = domain.Domain;
            Name = domain.Domain;
            Type = SplitTunnelingSelectionItemType.Domain;
            // The field is set directly rather than through IsEnabled, so building an item does
            // not fire onChanged.
            _isEnabled = domain.Excluded;
            _onChanged = onChanged;
            _onDelete = onDelete;
        }

        public SplitTunnelingSelectionItem(ExcludedProcess process, Action<SplitTunnelingSelectionItem>? onChanged = null, Action<SplitTunnelingSelectionItem>? onDelete = null)
        {
            Check.NotNull(process, nameof(process));

            // Key holds the Process value while Name holds the display name and Icon the image
            // bytes.
            Key = process.Process;
            Name = process.Name;
            Icon = process.Icon;
            Type = SplitTunnelingSelectionItemType.Process;
            _isEnabled = process.Excluded;
            _onChanged = onChanged;
            _onDelete = onDelete;
        }

        /// <summary>
        /// Same shape as the ExcludedDomain constructor, but the flag comes from Routed; the item
        /// does not record which of the two setting kinds it came from.
        /// </summary>
        public SplitTunnelingSelectionItem(RoutedDomain domain, Action<SplitTunnelingSelectionItem>? onChanged = null, Action<SplitTunnelingSelectionItem>? onDelete = null)
        {
            Check.NotNull(domain, nameof(domain));

            Key = domain.Domain;
            Name = domain.Domain;
            Type = SplitTunnelingSelectionItemType.Domain;
            _isEnabled = domain.Routed;
            _onChanged = onChanged;
            _onDelete = onDelete;
        }

        public SplitTunnelingSelectionItem(RoutedProcess process, Action<SplitTunnelingSelectionItem>? onChanged = null, Action<SplitTunnelingSelectionItem>? onDelete = null)
        {
            Check.NotNull(process, nameof(process));

            Key = process.Process;
            Name = process.Name;
            Icon = process.Icon;
            Type = SplitTunnelingSelectionItemType.Process;
            _isEnabled = process.Routed;
            _onChanged = onChanged;
            _onDelete = onDelete;
        }

        public string Key { get => _key; init => _key = value; }

        public string Name { get => _name; init => _name = value; }

        public byte[]? Icon { get => _icon; init => _icon = value; }

        public SplitTunnelingSelectionItemType Type { get => _type; init => _type = value; }

        /// <summary>
        /// A new command object is created on every read.
        /// </summary>
        public ICommand DeleteCommand => new DelegateCommand(Delete);

        public ICommand EnableCommand => new DelegateCommand(Enable);

        public ICommand DisableCommand => new DelegateCommand(Disable);

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                // onChanged runs after SetProperty even when the value did not change, so setting
                // true on an enabled item still notifies the owner.
                SetProperty(ref _isEnabled, value);
                _onChanged?.Invoke(this);
            }
        }

        private void Delete()
        {
            _onDelete?.Invoke(this);
        }

        private void Enable()
        {
            IsEnabled = true;
        }

        private void Disable()
        {
            IsEnabled = false;
        }

        /// <summary>
        /// No check against Type is made here, so any item can be converted to any of the four
        /// setting kinds; the caller picks the one matching the list.
        /// </summary>
        public ExcludedDomain ToExcludedDomain()
        {
            return new ExcludedDomain
            {
                Domain = Key,
                Excluded = IsEnabled
            };
        }

        public ExcludedProcess ToExcludedProcess()
        {
            return new ExcludedProcess
            {
                Name = Name,
                Icon = Icon,
                Process = Key,
                Excluded = IsEnabled
            };
        }

        public RoutedDomain ToRoutedDomain()
        {
            return new RoutedDomain
            {
                Domain = Key,
                Routed = IsEnabled
            };
        }

        public RoutedProcess ToRoutedProcess()
        {
            return new RoutedProcess
            {
                Name = Name,
                Icon = Icon,
                Process = Key,
                Routed = IsEnabled
            };
        }
    }

    public class SplitTunnelingSelectionItemFullComparer
        : IEqualityComparer<SplitTunnelingSelectionItem>
    {
        public bool Equals(SplitTunnelingSelectionItem x, SplitTunnelingSelectionItem y)
        {
            Check.NotNull(x, nameof(x));
            Check.NotNull(y, nameof(y));

            // Example: keys "Example.com" and "example.com" with equal names, types and flags
            // compare equal; Icon is not compared.
            return string.Equals(x.Key, y.Key, StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(x.Name, y.Name, StringComparison.OrdinalIgnoreCase) &&
                   x.Type == y.Type &&
                   x.IsEnabled == y.IsEnabled;
        }

        public int GetHashCode(SplitTunnelingSelectionItem obj)
        {
            Check.NotNull(obj, nameof(obj));

            // Combines the same four fields as Equals with multiply-by-397 and XOR, using
            // case-insensitive string hashes so that items equal under Equals get equal hashes;
            // Icon is left out to match.
            return ((((obj.Type.GetHashCode() * 397) ^ StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Key)) * 397) ^ StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Name)) * 397 ^ obj.IsEnabled.GetHashCode();
        }
    }
}
