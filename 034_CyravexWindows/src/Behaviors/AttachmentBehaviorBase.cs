using System;
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    /// <summary>
    /// Registers the attached Command and CommandParameter of <typeparamref name="TOwner"/>. The
    /// first of them set on an element creates one <typeparamref name="TBehavior"/> for it, kept in
    /// the private attached property made by <see cref="Behavior"/>, and both values go to it.
    /// </summary>
    public abstract class AttachmentBehaviorBase<TTarget, TBehavior, TOwner>
        where TTarget : UIElement
        where TBehavior : CommandBehaviorBase<TTarget>
    {
        /// <summary>
        /// Registers the attached property that holds each element's behavior.
        /// </summary>
        protected static DependencyProperty Behavior()
        {
            return DependencyProperty.RegisterAttached("Behavior", typeof(TBehavior), typeof(TOwner), new PropertyMetadata(null));
        }

        /// <summary>
        /// Registers the attached Command; a new value is handed to the element's behavior.
        /// </summary>
        protected static DependencyProperty Command(DependencyProperty behaviorProperty)
        {
            return DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(TOwner),
                new PropertyMetadata(null, (d, e) => GetOrCreateBehavior(d, behaviorProperty).Command = e.NewValue as ICommand));
        }

        /// <summary>
        /// Registers the attached CommandParameter; a new value is handed to the element's behavior.
        /// </summary>
        protected static DependencyProperty Parameter(DependencyProperty behaviorProperty)
        {
            return DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(TOwner),
                new PropertyMetadata(null, (d, e) => GetOrCreateBehavior(d, behaviorProperty).CommandParameter = e.NewValue));
        }

        private static TBehavior GetOrCreateBehavior(DependencyObject element, DependencyProperty behaviorProperty)
        {
            var behavior = element.GetValue(behaviorProperty) as TBehavior;
            if (behavior == null)
            {
                // The behavior's constructor takes the element and hooks its events.
                behavior = (TBehavior)Activator.CreateInstance(typeof(TBehavior), element);
                element.SetValue(behaviorProperty, behavior);
            }
            return behavior;
        }
    }
}
