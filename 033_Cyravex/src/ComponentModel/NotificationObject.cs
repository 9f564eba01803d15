namespace Cyravex.ComponentModel
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using Cyravex.Reflection;

    /// <summary>
    /// Base of value objects that tell bindings about changed properties.
    /// </summary>
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the property an expression such as <c>() => this.Name</c> reads.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(ReflectionHelper.GetPropertyName(propertyExpression)));
        }
    }
}
