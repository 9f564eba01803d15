/*
 * Scrolls a C1DataGrid to the row whose data item is the value set on the ScrollToItem attached
 * property, first making the row's group rows visible if the row belongs to a group.
 */
using System.Linq;
using System.Windows;
using C1.WPF.DataGrid;

namespace Cyravex.Windows.Extensions.ComponentOne.Behaviors
{
	public class ScrollParentBehavior
	{
		public static object GetScrollToItem(DependencyObject obj) => obj.GetValue(ScrollToItemProperty);
		/// <summary>
		/// Setting an equal value again raises no change, so a scroll happens only when a different
		/// item is set.
		/// </summary>
		public static readonly DependencyProperty ScrollToItemProperty = DependencyProperty.RegisterAttached("ScrollToItem", typeof(object), typeof(ScrollParentBehavior), new PropertyMetadata(false, OnScrollToItemProperyChanged));

		private static void OnScrollToItemProperyChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
		{
			var item = args.NewValue;

			if (item == null)
				return;

			var grid = depObj as C1DataGrid;

			if (grid == null)
				return;

			// Compares with == on object, which is reference equality, so an equal but distinct
			// instance is not found.
			var row = grid.Rows.FirstOrDefault(r => r.DataItem == item);

			if (row == null)
				return;

			if (row.ParentGroup != null)
				row.ParentGroup.GroupRowsVisibility = Visibility.Visible;

			// Scrolls to the row's index and column 0.
			grid.ScrollIntoView(row.Index, 0);
		}

		public static void SetScrollToItem(DependencyObject obj, object value) => obj.SetValue(ScrollToItemProperty, value);
	}
}
