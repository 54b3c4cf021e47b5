/*
 * Base class for bindable models: SetProperty stores a new value and raises PropertyChanged with
 * the caller's property name only when Object.Equals reports a change, and returns whether it did.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BaseLibrary.Common
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(
            ref T storage,
            T value,
            [CallerMemberName] String propertyName = null)
        {
            // Object.Equals accepts null on either side, so setting null over null returns false
            // and raises nothing.
            if (Object.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] String propertyName = null)
        {
            // Copying the handler to a local first means an unsubscribe between the null check and
            // the call cannot leave a null delegate.
            var eventHandler = this.PropertyChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
