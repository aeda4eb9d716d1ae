using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NordaLin.Presentation
{
    public abstract class BaseVM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The caller's member name is filled in automatically, so property setters can call this
        /// with no arguments.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, using default equality;
        /// returns whether it changed.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T newValue, [CallerMemberName]string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(storage, newValue))
            {
                return false;
            }
            
            storage = newValue;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
