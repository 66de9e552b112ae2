using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RstUtils
{
    /// <summary>
    /// Base of the bindable classes; an empty name tells that every property changed.
    /// </summary>
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
