using Prism.Mvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DaldaTro.Diagnostics.Interfaces.ViewModels;

namespace DaldaTro.Diagnostics.ViewModels.Base
{
    /// <summary>
    /// An extension of the bindable base that adds data validation support.
    /// </summary>
    /// <typeparam name="TB">The type of the class that is validating.</typeparam>
    public abstract class ValidatableBindableBaseVM<TB> : BindableBase, INotifyDataErrorInfo
    {
        /// <summary>
        /// Indicates whether <see cref="Validate(string)"/> is to be
        /// called when a property changes. The default is true. There
        /// are some scenarios where changing the value of a property
        /// after construction, but before a view is bound would be good
        /// to ensure the end-user is aware of the change.
        /// </summary>
        private bool _isValidateOnPropertyChange = true;

        /// <summary>
        /// Errors and warnings collection.
        /// </summary>         
        protected IObjectValidator<TB> _validator;

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <param name="propertyName">The property to validate.</param>
        public abstract void Validate(string propertyName = "");

        /// <summary>
        /// Gets or sets the validator object.
        /// </summary>
        public IObjectValidator<TB> Validator
        {
            get { return _validator; }
            set
            {
                _validator = value;
                if (_validator != null)
                {
                    // A handler is added on each assignment and never removed, so reassigning the
                    // same validator raises ErrorsChanged once per assignment.
                    _validator.ErrorsChanged += (s, e) => OnErrorsChanged(e);
                }
            }
        }

        /// <summary>
        /// Indicates whether the object has errors.
        /// </summary>
        public virtual bool HasErrors
        {
            // With no validator set, the object reports no errors.
            get { return _validator != null && _validator.HasErrors; }
        }

        /// <summary>
        /// Indicates if the properties should be validated when one is set.
        /// </summary>
        /// <value>
        /// Default value is true.
        /// </value>
        public bool IsValidateOnPropertyChange
        {
            get { return _isValidateOnPropertyChange; }
            set { _isValidateOnPropertyChange = value; }
        }

        /// <summary>
        /// Sets the value of the property and optionally causes
        /// the validation logic to be run.
        /// </summary>
        /// <typeparam name="T">The value type of the property.</typeparam>
        /// <param name="storage">A reference to the variable where the value is stored.</param>
        /// <param name="value">The value to store.</param>
        /// <param name="propertyName">The name of the property. It is updated automatically.</param>
        /// <returns>Indicates whether the property was set.</returns>
        protected override bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Prism's SetProperty raises PropertyChanged only when the value actually changes;
            // validation then runs only in that case.
            bool isSet = base.SetProperty(ref storage, value, propertyName);

            if (isSet && this.IsValidateOnPropertyChange)
            {
                this.Validate(propertyName);
            }

            return isSet;
        }

        /// <summary>
        /// Sets the value of the property and optionally causes
        /// the validation logic to be run.
        /// </summary>
        /// <typeparam name="T">The value type of the property.</typeparam>
        /// <param name="storage">A reference to the variable where the value is stored.</param>
        /// <param name="value">The value to store.</param>
        /// <param name="propertyName">The name of the property. It is updated automatically.</param>
        /// <param name="forceSet">Indicates if the set process should be forced even if the value already exist.</param>
        /// <returns>Indicates whether the property was set.</returns>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null, bool forceSet = false)
        {
            // Equal values are skipped unless forceSet is true; forcing re-raises PropertyChanged
            // and revalidates even when nothing changed.
            if (EqualityComparer<T>.Default.Equals(storage, value) && !forceSet)
            {
                return false;
            }

            storage = value;
            // PropertyChanged is raised before validation, so bindings see the new value before
            // errors are updated.
            this.RaisePropertyChanged(propertyName);

            if (this.IsValidateOnPropertyChange)
            {
                this.Validate(propertyName);
            }

            return true;
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        protected virtual void OnErrorsChanged(DataErrorsChangedEventArgs e)
        {
            this.ErrorsChanged?.Invoke(this, e);
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // Returns null, not an empty sequence, when no validator is set.
            return _validator?.GetErrors(propertyName);
        }

        public virtual IList<string> GetAllErrors()
        {
            if (_validator == null)
            {
                // Callers must handle null here when no validator has been assigned.
                return null;
            }

            return _validator.GetAllErrors();
        }
    }
}
