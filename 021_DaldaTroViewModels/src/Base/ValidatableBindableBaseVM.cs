using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Prism.Mvvm;
using DaldaTro.Interfaces.ViewModels;

namespace DaldaTro.ViewModels.Base
{
    /// <summary>
    /// ValidatableBindableBaseVM provides support to validation.
    /// Validation can be done,
    /// 1. via Annotations - use validator.Validate()
    /// 2. manually - via Validate overrides
    /// </summary>
    public abstract class ValidatableBindableBaseVM<TB> : BindableBase, INotifyDataErrorInfo
    {
        /// <summary>
        /// All error state lives in the validator. With no validator, HasErrors is false and
        /// GetErrors returns null.
        /// </summary>
        protected IObjectValidator<TB> _validator;

        /// <summary>
        /// Called when validation is required
        /// </summary>
        public abstract void Validate(string propertyName = "");

        /// <summary>
        /// Each assignment subscribes a new handler to the validator's ErrorsChanged. Assigning the
        /// same validator twice makes the errors event fire twice for each change.
        /// </summary>
        public IObjectValidator<TB> Validator
        {
            get => _validator;
            set {
                _validator = value;
                if (_validator != null) {
                    _validator.ErrorsChanged += (s, e) => OnErrorsChanged(e);
                }
            }
        }
        
        private bool _isValidateOnPropertyChange = true;

        /// <summary>
        /// Virtual so subclasses can add their own error sources to the validator's result.
        /// </summary>
        public virtual bool HasErrors => _validator != null && _validator.HasErrors;
        public bool IsValidateOnPropertyChange { get => _isValidateOnPropertyChange; set => _isValidateOnPropertyChange = value; }

        /// <summary>
        /// Validation runs only when the value actually changed and validation on change is
        /// enabled.
        /// </summary>
        protected override bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            var setResult = base.SetProperty(ref storage, value, propertyName);
            if (setResult && IsValidateOnPropertyChange) {
                this.Validate(propertyName);
            }
            return setResult;
        }

        /// <summary>
        /// Set the value and signal that the property has been changed.
        /// Usually we can use SetProperty() to notify the view of a value change. But in few cases, this method is needed.
        /// For example some of the View property value is never static. They are get from API and bind to view to dispaly.
        /// But they are used to restore complex classes,which ends up SetProperty() method to return false,due to equal comparison.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage,T value, [CallerMemberName] string propertyName=null, bool forceSet=false)
        {
            // forceSet skips the equality check, so notification and validation happen even for an
            // equal value. For example, setting 5 over 5 with forceSet returns true.
            if (EqualityComparer<T>.Default.Equals(storage, value) && !forceSet)
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);

            // Validation runs after the change notification, so listeners see the new value before
            // the errors are updated.
            if (IsValidateOnPropertyChange)
            {
                this.Validate(propertyName);
            }

            return true;
        }

#region INotifyDataErrorInfo

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        protected virtual void OnErrorsChanged(DataErrorsChangedEventArgs e)
        {
            ErrorsChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Returns null when there is no validator, which WPF treats as no errors.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            return _validator?.GetErrors(propertyName);
        }

        public virtual IList<string> GetAllErrors()
        {
            return _validator?.GetAllErrors();
        }

        #endregion
    }
}
