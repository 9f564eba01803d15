/*
 * Records in a dictionary attached to a C1DataGrid which of the grid's groups are expanded, keyed
 * by each group row's DataItem. Setting a non-null dictionary subscribes the grid's row
 * collection. On every change of that collection, each group row gets a visibility-change handler
 * and is run through that handler once. Groups already in the dictionary have their current state
 * stored there. Groups seen for the first time are expanded and added with that state. The
 * dictionary is the caller's own object, so it keeps the last known state of every group the grid
 * has shown.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using C1.WPF.DataGrid;
using Cyravex.Collections.Generic;


namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Views.Behaviors
{
    public class GroupsExpandStatusBehavior
    {

        /// <summary>
        /// Any object can hold this attached value, but only a C1DataGrid reacts to it in
        /// OnGroupStateChanged.
        /// </summary>
        public static readonly DependencyProperty GroupsStatusProperty = DependencyProperty.RegisterAttached(
           "GroupsStatus", typeof(IDictionary<object, bool>), typeof(GroupsExpandStatusBehavior), new PropertyMetadata(OnGroupStateChanged));


        public static IDictionary<object, bool> GetGroupsStatus(DependencyObject obj)
        {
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

            // Group rows created by a regroup or reload are hooked here, so later toggles on them
            // reach the dictionary.
            groupRows.ForEach(row => row.GroupRowsVisibilityChanged += OnGroupRowsVisibilityChanged);

            // Runs the handler for each row at once, so new groups are opened and entered into the
            // dictionary right after the rows change.
            groupRows.ForEach(
                row => OnGroupRowsVisibilityChanged(
                    row,
                    new C1.WPF.PropertyChangedEventArgs<Visibility>
                    {
                        NewValue = Visibility.Visible
                    }));
        }

        private static void OnGroupRowsVisibilityChanged(object sender, C1.WPF.PropertyChangedEventArgs<Visibility> args)
        {
            DataGridGroupRow groupRow = sender as DataGridGroupRow;

            // Rows without a DataItem have no key to store under and are skipped.
            if (groupRow?.DataItem == null)
            {
                return;
            }

            IDictionary<object, bool> statuses = GetGroupsStatus(groupRow.DataGrid);

            if (statuses == null)
            {
                return;
            }

            if (statuses.ContainsKey(groupRow.DataItem))
            {
                // Existing key: the stored value follows the row's current visibility; for
                // example, a user collapsing the group writes false.
                statuses.SetKeyValue(groupRow.DataItem, IsExpanded(groupRow.GroupRowsVisibility));
            }
            else
            {
                // First sight of a group: it is opened, then its state is read back from the row
                // for the new entry, which is normally true.
                groupRow.GroupRowsVisibility = Visibility.Visible;
                KeyValuePair<object, bool> pair = new KeyValuePair<object, bool>(groupRow.DataItem, IsExpanded(groupRow.GroupRowsVisibility));

                // Checked again before Add, which throws on a duplicate key, in case the key was
                // added in between, such as by a handler run by the visibility change just made.
                if (!statuses.ContainsKey(pair.Key))
                {
                    statuses.Add(pair);
                }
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

            // Only the null-to-value and value-to-null transitions change the subscription;
            // replacing one dictionary with another keeps it.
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
