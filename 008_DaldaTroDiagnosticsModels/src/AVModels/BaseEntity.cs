/*
 * Base class for bindable models. SetProperty stores a changed value and calls
 * RaisePropertyChanged, which builds the event args and hands them to OnPropertyChanged;
 * subclasses can override OnPropertyChanged to watch every notification.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DaldaTro.Diagnostics.Models.AVModels
{
    public class BaseEntity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null, bool forceSet = false)
        {
            // An equal value returns false and raises nothing unless forceSet is true. Through
            // [CallerMemberName], a property setter passes its own name without writing it.
            if (EqualityComparer<T>.Default.Equals(storage, value) && !forceSet)
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }
    }
}
