using System;
using System.Windows.Input;
using Foundation.Annotations;
using Prism.Commands;
using Prism.Mvvm;
using Vpn.Client.Services.UserSettings;
namespace ZenneBex.Executable.ViewModels
{
    public class ExcludeDomainItem : BindableBase
    {
        /// <summary>
        /// Called with this item after every IsEnabled assignment.
        /// </summary>
        private readonly Action<ExcludeDomainItem>? _onChanged;

        private readonly Action<ExcludeDomainItem>? _onDelete;

        private bool _isEnabled;

        private string _domain;

        /// <summary>
        /// The item does not remove itself. It passes itself to the owner's delete callback, and
        /// does nothing if no callback was given.
        /// </summary>
        public ICommand DeleteCommand => new DelegateCommand(delegate
        {
            _onDelete?.Invoke(this);
        });

        public ICommand EnableCommand => new DelegateCommand(delegate
        {
            IsEnabled = true;
        });

        public ICommand DisableCommand => new DelegateCommand(delegate
        {
            IsEnabled = false;
        });

        public string Domain
        {
            get
            {
                return _domain;
            }
            set
            {
                SetProperty(ref _domain, value, "Domain");
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                SetProperty(ref _isEnabled, value, "IsEnabled");
                // The callback runs even when the value did not change, because the result of
                // SetProperty is not checked.
                _onChanged?.Invoke(this);
            }
        }

        public ExcludeDomainItem(ExcludedDomain domain, Action<ExcludeDomainItem>? onChanged, Action<ExcludeDomainItem>? onDelete)
        {
            Check.NotNull(domain, "domain");
            // The backing fields are set directly so the change callback does not fire during
            // construction.
            _domain = domain.Domain;
            _isEnabled = domain.Excluded;
            _onChanged = onChanged;
            _onDelete = onDelete;
        }

        public ExcludedDomain ToDomain()
        {
            return new ExcludedDomain
            {
                Domain = Domain,
                Excluded = IsEnabled
            };
        }
    }
}
