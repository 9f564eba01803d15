/*
 * Provides attached properties for a C1DataGrid. Setting IsColumnSortingEnabled hooks the grid's
 * SortChanged and KeyDown events. After each sort, the sorted column's name and direction are
 * written back to the ColumnSorting and SortDirection attached properties as strings, so bindings
 * can read them. Pressing Ctrl+C packs the selected, non-empty cells into a DataTable, one column
 * per grid column, and sends it as CSV text to the IClipboard resolved from the service locator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using C1.WPF.DataGrid;
using Cyravex.Collections;
using Cyravex.Data;
using Cyravex.ServiceLocation;
using Cyravex.Threading;
using Cyravex.Windows.Clipboard;
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model.Behaviors
{
    public class C1GridViewColumnSortedBehavior
    {
        /// <summary>
        /// Holds the name of the last sorted column. It starts as an empty string, so readers get
        /// "" before any sort.
        /// </summary>
        public static readonly DependencyProperty ColumnSortingProperty = DependencyProperty.RegisterAttached (
            "ColumnSorting", typeof (String), typeof (C1GridViewColumnSortedBehavior), new UIPropertyMetadata (string.Empty));

        public static readonly DependencyProperty SortDirectionProperty = DependencyProperty.RegisterAttached (
            "SortDirection", typeof (String), typeof (C1GridViewColumnSortedBehavior), new UIPropertyMetadata (string.Empty));


        /// <summary>
        /// The change callback hooks the sort and key handlers on any C1DataGrid. It does not read
        /// the new value.
        /// </summary>
        public static readonly DependencyProperty IsColumnSortingEnabledProperty = DependencyProperty.RegisterAttached (
            "IsColumnSortingEnabled", typeof (bool), typeof (C1GridViewColumnSortedBehavior),
            new PropertyMetadata (OnIsEnabledChanged));

        public static string GetColumnSorting (DependencyObject obj)
        {
            return (string) obj.GetValue (ColumnSortingProperty);
        }

        public static bool GetIsColumnSortingEnabled (UIElement element)
        {
            return (bool) element.GetValue (IsColumnSortingEnabledProperty);
        }

        public static string GetSortDirection (DependencyObject obj)
        {
            return (string) obj.GetValue (SortDirectionProperty);
        }

        // Mimic the handling behavior of the DataGridSorted event in the View codebehind.
        static void OnGridViewSorted (object sender, DataGridSortChangedEventArgs dataGridSortChangedEventArgs)
        {
            if (!(sender is C1DataGrid))
                return;

            DataGridColumnValue<DataGridSortDirection>[] sortedColumns = dataGridSortChangedEventArgs.NewSortedColumns;
            if (null == sortedColumns)
                return;

            // Both properties are overwritten for each entry, so with several sorted columns the
            // last entry wins. Sorting by A and then B leaves ColumnSorting set to B's name and
            // SortDirection set to B's direction.
            sortedColumns.ForEach (sortedColumn => SetColumnSorting ((DependencyObject) sender, sortedColumn.Column.Name));

            sortedColumns.ForEach (sortedColumn => SetSortDirection ((DependencyObject) sender, sortedColumn.Column.SortState.Direction.ToString ()));
        }

        static void OnIsEnabledChanged (DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1DataGrid gridView = d as C1DataGrid;

            if (null == gridView)
                return;

            // Instance event handlers are added on static methods, so the grid keeps no reference
            // to behavior state.
            gridView.SortChanged += OnGridViewSorted;
            gridView.KeyDown += OnKeyDown;
        }

        private static void OnKeyDown (object sender, KeyEventArgs args)
        {
            var view = sender as C1DataGrid;

            if (view == null)
            {
                return;
            }

            // Modifiers must equal Control exactly, so Ctrl+Shift+C and plain C are ignored.
            if ((args.Key != Key.C) || (Keyboard.Modifiers != ModifierKeys.Control))
            {
                return;
            }

            var dataTable = new DataTable();

            var list = new List<IGrouping<DataGridColumn, DataGridCell>>();
            // Cells are grouped by column in the order the selection yields them. A column whose
            // cells all have null Text gets no DataTable column, so it adds no empty column to the
            // CSV.
            foreach (IGrouping<DataGridColumn, DataGridCell> gr in view.Selection.SelectedCells.GroupBy (cell => cell.Column))
            {
                if (!gr.All (cell => (cell.Text == null)))
                {
                    dataTable.Columns.Add (new DataColumn());
                    list.Add (gr);
                }
            }

            if (list.Any())
            {
                // The row count is the size of the largest group. If column A has 3 selected cells
                // and column B has 2, the table gets 3 rows and B's third field stays unset.
                int max = list.Max (item => item.Count());
                for (int i = 0; i < max; i++)
                {
                    DataRow row = dataTable.NewRow();
                    dataTable.Rows.Add (row);
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                IGrouping<DataGridColumn, DataGridCell> item = list[i];
                // Cells are placed by their position within the group, not by grid row index. A
                // selection with gaps in one column is packed from the top row down.
                for (int j = 0; j < item.Count(); j++)
                {
                    DataGridCell cell = item.ElementAt (j);
                    dataTable.Rows[j][i] = cell.Text;
                }
            }

            CopyDataTableToClipboard (dataTable);
        }

        private static void CopyDataTableToClipboard (DataTable table)
        {
            // The clipboard is looked up on each copy. When the lookup returns null, the ?. skips
            // the copy silently.
            var clipboard = ServiceLocator.Current.GetInstance<IClipboard>();

            clipboard?.SetData (ClipboardFormat.Text, table.ToCsv (true));
        }

        /// <summary>
        /// Called from the sort handler for each sorted column. It can also be set directly,
        /// without sorting.
        /// </summary>
        public static void SetColumnSorting (DependencyObject obj, string value)
        {
            obj.SetValue (ColumnSortingProperty, value);
        }

        public static void SetIsColumnSortingEnabled (UIElement element, bool value)
        {
            element.SetValue (IsColumnSortingEnabledProperty, value);
        }

        public static void SetSortDirection (DependencyObject obj, string value)
        {
            obj.SetValue (SortDirectionProperty, value);
        }
    }
}
