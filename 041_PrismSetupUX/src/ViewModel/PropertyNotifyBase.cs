using System.Collections.Generic;
using System.ComponentModel;

namespace Prism.Setup.UX.ViewModel
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged, and sets a backing field only when the value
    /// really changes, raising the change for each dependent property name given.
    /// </summary>
    public abstract class PropertyNotifyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>Returns true when the field changed (and the change was raised).</summary>
        protected bool UpdateOnChangeAndRaise<T>(ref T field, T value, string propertyName)
        {
            return UpdateOnChangeAndRaise(ref field, value, new[] { propertyName });
        }

        protected bool UpdateOnChangeAndRaise<T>(ref T field, T value, IEnumerable<string> propertyNames)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            field = value;
            foreach (string name in propertyNames)
                OnPropertyChanged(name);
            return true;
        }
    }
}
