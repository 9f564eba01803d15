/*
 * Keeps a C1DataGrid's group rows in step with a dictionary attached to the grid and keyed by each
 * group row's DataItem. Attaching a non-null dictionary subscribes the grid's row collection. On
 * every change of that collection, each group row gets a visibility-change handler and is run
 * through that handler once straight away. A group whose key is in the dictionary has its current
 * expanded state written there, and a group with no key is collapsed. The dictionary is the
 * caller's own object, so its keys decide which groups may stay open and its values hold their
 * last state.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using C1.WPF.DataGrid;
using Cyravex.Collections.Generic;


namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Views.Behaviors
{
    public class AdditionalGroupsExpandStatusBehavior
    {

        /// <summary>
        /// Any object can hold this attached value, but only a C1DataGrid reacts to it in
        /// OnGroupStateChanged.
        /// </summary>
        public static readonly DependencyProperty GroupsStatusProperty = DependencyProperty.RegisterAttached(
           "GroupsStatus", typeof(IDictionary<object, bool>), typeof(AdditionalGroupsExpandStatusBehavior), new PropertyMetadata(OnGroupStateChanged));


        public static IDictionary<object, bool> GetGroupsStatus(DependencyObject obj)
        {
            // A null target gives null, which the handler treats as having no dictionary, so the
            // row is left alone.
            return obj != null
                ? (IDictionary<object, bool>)obj.GetValue(GroupsStatusProperty)
                : null;
        }

        /// <summary>
        /// Only Visible counts as expanded; Hidden and Collapsed both map to false.
        /// </summary>
        private static bool IsExpanded(Visibility visibility)
        {
            return visibility == Visibility.Visible;
        }

        private static void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DataGridRowCollection rows = sender as DataGridRowCollection;

            if (rows == null)
            {
                return;
            }

            // An empty collection, as after a clear, has no group rows to wire up.
            if (!rows.Any())
            {
                return;
            }

            List<DataGridGroupRow> groupRows = rows.OfType<DataGridGroupRow>().ToList();
            // Group rows created by a regroup or reload get the handler here, so later toggles on
            // them are recorded.
            groupRows.ForEach(row => row.GroupRowsVisibilityChanged += OnGroupRowsVisibilityChanged);
            // Running the handler once per row applies the dictionary's rule at once, without
            // waiting for the user to toggle a group.
            groupRows.ForEach(
                row => OnGroupRowsVisibilityChanged(
                    row, 
                    new C1.WPF.PropertyChangedEventArgs<Visibility>
                        {
                            NewValue = Visibility.Collapsed
                        }));
        }

        private static void OnGroupRowsVisibilityChanged(object sender, C1.WPF.PropertyChangedEventArgs<Visibility> args)
        {
            DataGridGroupRow groupRow = sender as DataGridGroupRow;

            if (groupRow == null || groupRow.DataItem == null)
            {
                return;
            }

            IDictionary<object, bool> statuses = GetGroupsStatus(groupRow.DataGrid);

            if (statuses == null)
            {
                return;
            }

            // Known group: its entry follows the row, so a toggle by the user is stored under the
            // group's DataItem.
            if (statuses.ContainsKey(groupRow.DataItem))
            {
                statuses.SetKeyValue(groupRow.DataItem, IsExpanded(groupRow.GroupRowsVisibility));
            }
            else
            {
                // Unknown group: it is collapsed and no entry is added, so it is collapsed again
                // on the next pass.
                groupRow.GroupRowsVisibility = Visibility.Collapsed;
            }
        }

        private static void OnGroupStateChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            C1DataGrid dataGrid = dependencyObject as C1DataGrid;

            if (dataGrid == null)
            {
                return;
            }

            object newValue = args.NewValue;
            object oldValue = args.OldValue;

            // Only the null-to-value and value-to-null transitions change the subscription.
            // Swapping one dictionary for another keeps it, and the handler looks up the current
            // dictionary each time.
            if (newValue != null && oldValue == null)
            {
                dataGrid.Rows.CollectionChanged += OnCollectionChanged;
            }
            else if (newValue == null && oldValue != null)
            {
                dataGrid.Rows.CollectionChanged -= OnCollectionChanged;
            }
        }

        public static void SetGroupsStatus(DependencyObject dependencyObject, IDictionary<object, bool> value)
        {
            if (dependencyObject != null)
            {
                dependencyObject.SetValue(GroupsStatusProperty, value);
            }
        }

    }

}
