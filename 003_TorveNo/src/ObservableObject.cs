/*
 * Base class for bindable objects: Set stores a new value and raises PropertyChanged with the
 * calling property's name, but only when the value differs.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace TorveNo
{
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        protected bool Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            // Uses object.Equals, so two nulls count as equal and raise no event.
            if (object.Equals(field, value))
                return false;

            field = value;
            OnPropertyChanged(name);
            return true;
        }
    }
}
