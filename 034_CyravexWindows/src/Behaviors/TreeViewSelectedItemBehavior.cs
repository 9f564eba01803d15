/*
 * Keeps an attached SelectedItem value and a TreeView's selection in step. Setting the value
 * subscribes to the TreeView's SelectedItemChanged and searches the generated item containers for
 * the item to select. A selection made in the tree writes its item back into the property, which
 * runs that search again for the item already selected.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Windows.Behaviors
{
    public class TreeViewSelectedItemBehavior
    {
        /// <summary>
        /// The default is a fresh object, so the first assignment, even of null, differs from it
        /// and the change callback runs.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.RegisterAttached (
            "SelectedItem",
            typeof (object),
            typeof (TreeViewSelectedItemBehavior),
            new PropertyMetadata (
                new object ( ),
                TreeViewSelectedItemChanged
                )
            );

        public static object GetSelectedItem (DependencyObject obj)
            {
                return obj.GetValue ( SelectedItemProperty );
            }

        private static void OnSelectedItemChanged (object sender, RoutedPropertyChangedEventArgs <object> e)
            {
                SetSelectedItem (
                    sender as TreeView,
                    e.NewValue
                    );
            }

        private static void SelectItem (object itemToSelect, ItemsControl parentContainer)
            {
                if ( parentContainer == null )
                    {
                        return;
                    }


                // ContainerFromItem checks only this level's containers. When none matches, every
                // child container is searched in turn, and the loop does not stop after a match in
                // an earlier branch.
                if ( parentContainer.ItemContainerGenerator.ContainerFromItem ( itemToSelect ) is TreeViewItem item )
                    {
                        item.IsSelected = true;
                        return;
                    }


                for ( int index = 0;
                      index < parentContainer.Items.Count;
                      index++ )
                    {
                        // ContainerFromIndex yields null where no container has been generated,
                        // and the null check at the top then ends that branch, so items under
                        // ungenerated containers are not reached.
                        SelectItem (
                            itemToSelect,
                            parentContainer.ItemContainerGenerator.ContainerFromIndex ( index ) as TreeViewItem
                            );
                    }
            }

        public static void SetSelectedItem (DependencyObject obj, object value)
            {
                obj.SetValue (
                    SelectedItemProperty,
                    value
                    );
            }

        private static void TreeViewSelectedItemChanged (DependencyObject sender, DependencyPropertyChangedEventArgs e)
            {
                var treeView = sender as TreeView;


                if ( treeView == null )
                    {
                        return;
                    }


                // Removing the handler before adding it keeps one subscription however often the
                // value changes.
                treeView.SelectedItemChanged -= OnSelectedItemChanged;
                treeView.SelectedItemChanged += OnSelectedItemChanged;
                SelectItem (
                    e.NewValue,
                    treeView
                    );
            }
    }
}
