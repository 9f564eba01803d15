/*
 * Attached properties that let a bound view model receive a Selector's selected item container as
 * a FrameworkElement, not the data item. Both properties use coerce callbacks. On a Selector,
 * these subscribe to SelectionChanged or to changes of the Items collection, then replace the
 * stored value with the Selector itself. The SelectionChanged handler writes the container at the
 * selected index back through the setter, which runs the coercion again.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cyravex.Windows.Behaviors
{
    /// <summary>
    /// Behavior for a list control to expose the current item as 
    /// UI element to bind it to the view model (more precisely prevents
    /// the view model from referencing a UI element directly).
    /// </summary>
    public class ItemAsControlBehavior
    {
        /// <summary>
        /// Registered with no change callback, so all the work happens in SelectedControlFired, the
        /// coerce callback, which runs on each SetValue.
        /// </summary>
        public static readonly DependencyProperty SelectedItemControlProperty =
            DependencyProperty.RegisterAttached("SelectedItemControl", typeof(FrameworkElement), typeof(ItemAsControlBehavior),
            new FrameworkPropertyMetadata(null, null, SelectedControlFired));


        public static FrameworkElement GetSelectedItemControl(DependencyObject obj)
        {
            return (FrameworkElement)obj.GetValue(SelectedItemControlProperty);
        }

        public static void SetSelectedItemControl(DependencyObject obj, FrameworkElement value)
        {
            obj.SetValue(SelectedItemControlProperty, value);
        }


        public static readonly DependencyProperty SelectorControlProperty =
            DependencyProperty.RegisterAttached("SelectorControl", typeof(FrameworkElement), typeof(ItemAsControlBehavior),
            new FrameworkPropertyMetadata(null, null, SelectorFired));

        public static FrameworkElement GetSelectorControl(DependencyObject obj)
        {
            return (FrameworkElement)obj.GetValue(SelectorControlProperty);
        }

        public static void SetSelectorControl(DependencyObject obj, FrameworkElement value)
        {
            obj.SetValue(SelectorControlProperty, value);
        }

        /// <summary>
        /// Subscription happens only when the incoming value is null, so a setter call with a real
        /// container re-coerces without adding another handler. On anything that is not a Selector
        /// the value is forced to null; otherwise the stored value becomes the Selector, whatever
        /// was passed in.
        /// </summary>
        private static object SelectedControlFired(DependencyObject d, object basevalue)
        {
            var itemList = d as Selector;
            if (itemList == null)
                return null;

            if (basevalue == null)
                itemList.SelectionChanged += OnSelectionChanged;
            return itemList;
        }

        /// <summary>
        /// A null base value on a Selector hooks Items.CollectionChanged, as in
        /// SelectedControlFired. Each collection change then calls SetSelectorControl with the
        /// Selector, a non-null value, so that re-coercion does not subscribe again.
        /// </summary>
        private static object SelectorFired(DependencyObject d, object basevalue)
        {
            var itemList = d as Selector;
            if (itemList == null)
                return null;

            if (basevalue == null)
                ((INotifyCollectionChanged)itemList.Items).CollectionChanged += (s, e) => SetSelectorControl(d, itemList);
            return itemList;
        }

        private static void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var itemList = sender as Selector;
            if (itemList == null)
                return;

            // A SelectedIndex of -1 means nothing is selected, and the property then keeps its
            // previous value. ContainerFromIndex returns null when no container has been generated
            // for that index, for example under virtualization.
            int selectedIndex = itemList.SelectedIndex;
            if (selectedIndex != -1)
            {
                ItemAsControlBehavior.SetSelectedItemControl(itemList, (FrameworkElement)itemList.ItemContainerGenerator.ContainerFromIndex(selectedIndex));
            }
        }
    }
}
