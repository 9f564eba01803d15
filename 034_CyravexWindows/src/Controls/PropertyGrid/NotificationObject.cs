using System.ComponentModel;

namespace Cyravex.Windows.Controls.PropertyGrid
{
    /// <summary>
    ///     Base of the property grid models: raises <see cref="PropertyChanged" /> for a named property
    /// </summary>
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Raises <see cref="PropertyChanged" /> for the property of the given name
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
