/*
 * Base of the models. Subclasses call OnPropertyChanged from their setters to raise
 * PropertyChanged, so bound views refresh.
 */
using System.ComponentModel;

namespace DalvoZo.Core.Models
{
    public abstract class SimpleModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
