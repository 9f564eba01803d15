// Stands in for Behavior<T> of the Blend SDK's System.Windows.Interactivity (not served by any registry):
// only what CancelCloseWindowBehavior uses, plus Attach/Detach, which join the behavior to its object.
namespace System.Windows.Interactivity
{
    /// <summary>
    /// A behavior that hooks into one object of type <typeparamref name="T"/> while it is attached.
    /// </summary>
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        /// <summary>
        /// The object the behavior is attached to, null while detached.
        /// </summary>
        protected T AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            this.AssociatedObject = (T)dependencyObject;
            this.OnAttached();
        }

        public void Detach()
        {
            this.OnDetaching();
            this.AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
