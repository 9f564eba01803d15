using System;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Mvvm;

namespace Cyravex.Windows.Prism
{
    /// <summary>
    /// Base of the view models: Prism's change notification, plus the activation cycle that
    /// derived models override (Refresh when shown, Reset when left, Dispose when dropped).
    /// </summary>
    public abstract class ViewModelBase : BindableBase, IViewModelBase
    {
        /// <summary>
        /// Raises PropertyChanged for the property the expression names, e.g. () => Name.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            OnPropertyChanged(propertyExpression);
        }

        /// <summary>
        /// Raises PropertyChanged for the property of the given name.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// ViewModel aktiviert; the base holds no state to load, overrides fill their content.
        /// </summary>
        public virtual void Refresh()
        {
        }

        /// <summary>
        /// ViewModel deaktiviert; the base holds no state to drop, overrides release theirs.
        /// </summary>
        public virtual void Reset()
        {
        }

        /// <summary>
        /// True once the base Dispose has run, so late events can be ignored.
        /// </summary>
        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// The base holds no resources and only records that it is disposed; overrides detach
        /// their handlers and drop their content.
        /// </summary>
        public virtual void Dispose()
        {
            IsDisposed = true;
        }
    }
}
