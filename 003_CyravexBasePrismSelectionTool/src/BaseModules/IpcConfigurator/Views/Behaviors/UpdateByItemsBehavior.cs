/*
 * Refreshes one binding on a FrameworkElement whenever items of an attached list raise
 * PropertyChanged. Setting Items to a non-null list hooks the element's Loaded event. On load,
 * each item that implements INotifyPropertyChanged gets a handler, and a matching unsubscribe
 * action is kept in a private attached property until Unloaded runs it. Each change, optionally
 * filtered by the UpdateProperties names, makes the Binding or MultiBinding on TargetProperty pull
 * its value again. Items and TargetProperty must both be set for a refresh to happen; only the
 * filter may be left null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Views.Behaviors
{

    public class UpdateByItemsBehavior
    {

        #region static fields

        /// <summary>
        /// Names the dependency property on the element whose binding is refreshed; while it is
        /// unset, changes are ignored.
        /// </summary>
        public static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.RegisterAttached(
            "TargetProperty", typeof(DependencyProperty), typeof(UpdateByItemsBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Holds the watched items. Its change callback only hooks or unhooks Loaded, so the list
        /// itself is read when the element loads.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.RegisterAttached(
            "Items", typeof(IEnumerable<object>), typeof(UpdateByItemsBehavior), new PropertyMetadata(OnIpcOptionsChanged));

        /// <summary>
        /// Optional filter of property names: null lets every change through, and an empty array
        /// lets none through.
        /// </summary>
        public static readonly DependencyProperty UpdatePropertiesProperty = DependencyProperty.RegisterAttached(
            "UpdateProperties", typeof(string[]), typeof(UpdateByItemsBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Stores the unsubscribe action for the handlers added at load, so the same handler
        /// instance used to subscribe is used to unsubscribe.
        /// </summary>
        private static readonly DependencyProperty UnregistItemsProperty = DependencyProperty.RegisterAttached(
            "UnregistItems", typeof(Action), typeof(UpdateByItemsBehavior), new PropertyMetadata(null));

        #endregion

        #region private methods

        private static void OnItemDataContextChanged(FrameworkElement frameworkElement, PropertyChangedEventArgs args)
        {
            string[] updateProperties;

            try
            {
                // Changes raised off the element's dispatcher thread are dropped, not marshalled.
                if (!frameworkElement.CheckAccess())
                {
                    // For prevent COM Exception: Dispatcher Thread is Invalid
                    return;
                }

                updateProperties = GetUpdateProperties(frameworkElement);
            }
            catch (Exception)
            {
                // Any exception while checking access or reading the filter also drops the
                // notification.
                return;
            }

            // A null args skips the filter; a PropertyName of null passes only if the array itself
            // holds null.
            if (updateProperties != null && args != null)
            {
                if (!updateProperties.Contains(args.PropertyName))
                {
                    return;
                }
            }

            DependencyProperty property = GetTargetProperty(frameworkElement);

            if (property == null)
            {
                return;
            }

            // A plain Binding is tried first, and a MultiBinding on the same property is the
            // fallback; with neither, nothing is refreshed.
            BindingExpression expression = BindingOperations.GetBindingExpression(frameworkElement, property);

            if (expression != null)
            {
                expression.UpdateTarget();
                return;
            }

            MultiBindingExpression multiExpression = BindingOperations.GetMultiBindingExpression(frameworkElement, property);

            if (multiExpression != null)
            {
                multiExpression.UpdateTarget();
            }
        }

        private static void OnIpcOptionsChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            FrameworkElement frameworkElement = dependencyObject as FrameworkElement;

            if (frameworkElement == null)
            {
                return;
            }

            object newValue = args.NewValue;
            object oldValue = args.OldValue;

            // Only null-to-list and list-to-null change the subscription, so replacing one list
            // with another while loaded takes effect on the next Loaded.
            if (newValue != null && oldValue == null)
            {
                frameworkElement.Loaded += RegistEvents;
            }
            else if (newValue == null && oldValue != null)
            {
                frameworkElement.Loaded -= RegistEvents;
            }
        }

        private static void RegistEvents(object sender, RoutedEventArgs args)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;

            if (frameworkElement == null)
            {
                throw new ArgumentNullException("sender");
            }

            RegistItemsSelectedState(frameworkElement);

            // Unloaded is hooked on each load and unhooked in UnregistEvents, so the pair stays
            // balanced across reloads.
            frameworkElement.Unloaded += UnregistEvents;
        }

        private static void RegistItemsSelectedState(FrameworkElement frameworkElement)
        {
            if (frameworkElement == null)
            {
                return;
            }

            IEnumerable<object> items = GetItems(frameworkElement);

            if (items == null)
            {
                return;
            }

            // Drops any earlier subscriptions first, so a second Loaded does not double the
            // handlers.
            UnregistItemsSelectedState(frameworkElement);
            // Snapshot of the list: items added to the collection later are not watched until the
            // next load, and items without INotifyPropertyChanged are skipped.
            List<INotifyPropertyChanged> watchedItems = items.OfType<INotifyPropertyChanged>().ToList();
            // One handler instance is shared by all items, so the stored action can remove exactly
            // that handler.
            PropertyChangedEventHandler handler = (sender, args) => OnItemDataContextChanged(frameworkElement, args);
            watchedItems.ForEach(item => item.PropertyChanged += handler);
            frameworkElement.SetValue(
                UnregistItemsProperty,
                new Action(() => watchedItems.ForEach(item => item.PropertyChanged -= handler)));
        }

        private static void UnregistItemsSelectedState(FrameworkElement frameworkElement)
        {
            Action unregist = (Action)frameworkElement.GetValue(UnregistItemsProperty);

            if (unregist != null)
            {
                unregist();
                // Cleared after running so a later call finds nothing and does not unsubscribe
                // twice.
                frameworkElement.ClearValue(UnregistItemsProperty);
            }
        }

        public static void SetItems(DependencyObject obj, IEnumerable<object> value)
        {
            obj.SetValue(ItemsProperty, value);
        }

        public static void SetTargetProperty(DependencyObject obj, DependencyProperty value)
        {
            obj.SetValue(TargetPropertyProperty, value);
        }

        public static void SetUpdateProperties(DependencyObject obj, string[] value)
        {
            obj.SetValue(UpdatePropertiesProperty, value);
        }

        private static void UnregistEvents(object sender, RoutedEventArgs args)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;

            if (frameworkElement == null)
            {
                throw new ArgumentNullException("sender");
            }

            // Removes the item handlers when the element leaves the tree; a later Loaded adds them
            // again.
            UnregistItemsSelectedState(frameworkElement);

            frameworkElement.Unloaded -= UnregistEvents;
        }

        #endregion

        #region public methods

        public static IEnumerable<object> GetItems(DependencyObject obj)
        {
            return (IEnumerable<object>)obj.GetValue(ItemsProperty);
        }

        public static DependencyProperty GetTargetProperty(DependencyObject obj)
        {
            return (DependencyProperty)obj.GetValue(TargetPropertyProperty);
        }

        public static string[] GetUpdateProperties(DependencyObject obj)
        {
            return (string[])obj.GetValue(UpdatePropertiesProperty);
        }

        #endregion

    }

}
