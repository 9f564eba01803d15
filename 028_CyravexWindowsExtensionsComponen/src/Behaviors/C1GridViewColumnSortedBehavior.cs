/*
 * Exposes a C1DataGrid's current sort as two string attached properties, ColumnSorting and
 * SortDirection, which bindings can read. Setting IsColumnSortingEnabled on a C1DataGrid hooks
 * OnGridViewSorted to the grid's SortChanged event. After that, each sort change copies the column
 * name and sort state of the newly sorted columns into those two properties on the grid.
 */
using System.Windows;
using C1.WPF.DataGrid;
using Cyravex.Collections;

namespace Cyravex.Windows.Extensions.ComponentOne.Behaviors
{
	public class C1GridViewColumnSortedBehavior
	{
		public static string GetColumnSorting(DependencyObject obj) => (string)obj.GetValue(ColumnSortingProperty);
		/// <summary>
		/// Holds an empty string until the first sort change arrives.
		/// </summary>
		public static readonly DependencyProperty ColumnSortingProperty = DependencyProperty.RegisterAttached("ColumnSorting", typeof(string), typeof(C1GridViewColumnSortedBehavior), new UIPropertyMetadata(string.Empty));
		public static bool GetIsColumnSortingEnabled(UIElement element) => (bool)element.GetValue(IsColumnSortingEnabledProperty);
		public static string GetSortDirection(DependencyObject obj) => (string)obj.GetValue(SortDirectionProperty);

		private static void OnGridViewSorted(object sender, DataGridSortChangedEventArgs dataGridSortChangedEventArgs)
		{
			var dataGrid = sender as C1DataGrid;

			if (dataGrid == null)
				return;

			var sortedColumns = dataGridSortChangedEventArgs.NewSortedColumns;

			if (sortedColumns == null)
				return;

			// Both loops write to the same single-valued properties, so each column overwrites the
			// one before it. With several sorted columns, the grid keeps only the last one's name
			// and state; for example, sorting by Name and then Age leaves ColumnSorting holding
			// Age's column name.
			sortedColumns.ForEach(sortedColumn => SetColumnSorting(dataGrid, sortedColumn.Column.Name));
			sortedColumns.ForEach(sortedColumn => SetSortDirection(dataGrid, sortedColumn.Column.SortState.ToString()));
		}

		private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var c1DataGrid = d as C1DataGrid;

			if (c1DataGrid == null)
				return;

			// Subscribes on every change of the value, whether to true or false, because the new
			// value is never read.
			c1DataGrid.SortChanged += OnGridViewSorted;
		}

		public static void SetColumnSorting(DependencyObject obj, string value) => obj.SetValue(ColumnSortingProperty, value);
		public static void SetIsColumnSortingEnabled(UIElement element, bool value) => element.SetValue(IsColumnSortingEnabledProperty, value);
		public static void SetSortDirection(DependencyObject obj, string value) => obj.SetValue(SortDirectionProperty, value);
		public static readonly DependencyProperty SortDirectionProperty = DependencyProperty.RegisterAttached("SortDirection", typeof(string), typeof(C1GridViewColumnSortedBehavior), new UIPropertyMetadata(string.Empty));
		public static readonly DependencyProperty IsColumnSortingEnabledProperty = DependencyProperty.RegisterAttached("IsColumnSortingEnabled", typeof(bool), typeof(C1GridViewColumnSortedBehavior), new PropertyMetadata(OnIsEnabledChanged));
	}
}
