/*
 * Gives entities one setter path: SetProperty compares old and new with the default equality
 * comparer, stores the value, then raises PropertyChanged with the caller's property name, which
 * CallerMemberName fills in.
 */
namespace DaldaTro.Models.AVModels
{
    #region Namespaces

    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    #endregion Namespaces

    /// <summary>
    /// Base of every bindable entity: raises PropertyChanged only when a value really changes.
    /// </summary>
    public class BaseEntity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // For strings this comparison is ordinal, so a change in case alone still notifies;
            // setting null over null returns false.
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
