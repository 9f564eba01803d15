/*
 * Attached property that copies its value into a Selector's SelectedItem. On each change it clears
 * the selection through SelectedIndex -1 and then assigns the stored value if that value is not
 * null. It does this once at the moment of the change and once more at the selector's next Loaded,
 * after which the Loaded handler removes itself.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Cyravex.Windows.Behaviors
{
    public class SelectGridItemBehavior
    {
        public static readonly DependencyProperty DataGridSelectedItemProperty =
            DependencyProperty.RegisterAttached (
                "DataGridSelectedItem",
                typeof (object),
                typeof (SelectGridItemBehavior),
                new FrameworkPropertyMetadata (
                    null,
                    OnPropertyFired
                    )
                );

        public static object GetDataGridSelectedItem (DependencyObject obj)
            {
                return obj.GetValue (DataGridSelectedItemProperty);
            }

        public static void SetDataGridSelectedItem (DependencyObject obj, object value)
            {
                obj.SetValue (
                    DataGridSelectedItemProperty,
                    value
                    );
            }

        private static void OnPropertyFired (DependencyObject sender, DependencyPropertyChangedEventArgs e)
            {
                // The immediate call also removes any OmLoaded subscription left by an earlier
                // change whose Loaded has not fired yet, so the += below leaves at most one.
                PropertyChanged (sender as Selector);
                var selector = sender as Selector;


                if ( selector != null )
                    {
                        // for now is the fix to wait on the comcboboxes load event
                        // on time binding
                        selector.Loaded += OmLoaded;
                    }
            }

        private static void OmLoaded (object sender, RoutedEventArgs e)
            {
                PropertyChanged (sender as Selector);
            }

        private static void PropertyChanged (Selector selector)
            {
                if ( selector != null )
                    {
                        // Because the selection is cleared first, a null stored value leaves the
                        // selector with nothing selected.
                        selector.SelectedIndex = -1;
                        selector.Loaded -= OmLoaded;
                        var seletedItem = selector.GetValue (DataGridSelectedItemProperty);


                        if ( seletedItem != null )
                            {
                                selector.SelectedItem = seletedItem;
                            }
                    }
            }
    }
}
