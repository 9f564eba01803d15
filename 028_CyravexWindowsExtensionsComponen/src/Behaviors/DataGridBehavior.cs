/*
 * Lets XAML set cell padding and cell border thickness on a C1DataGrid through attached Thickness
 * properties. Each change handler writes the new value into the grid's resources under a fixed key
 * with ResourceHelper.UpdateResourceProperty. Border thickness is split: its Bottom becomes the
 * horizontal grid-line thickness and its Right becomes the vertical one, while its Left and Top
 * are not used.
 */
using System.Windows;
using C1.WPF.DataGrid;
using Cyravex.Windows.Behaviors.Exceptions;

namespace Cyravex.Windows.Extensions.ComponentOne.Behaviors
{
	public class DataGridBehavior
	{
		private struct ExceptionTexts
		{
			public const string InvalidGridLinesVisibility =
				"The value of property 'DataGridGridLinesVisibility' of the C1DataGrid is 'None'. Change to 'Horizontal', 'Vertical' or 'All'.";
		}

		/// <summary>
		/// Resource keys under which the handlers store values in the grid's resources.
		/// </summary>
		private const string DefaultCellThickness = "DefaultCellThickness";
		private const string DefaultHorizontalGridLineThickness = "DefaultHorizontalGridLineThickness";
		private const string DefaultVerticalGridLineThickness = "DefaultVerticalGridLineThickness";

		public static readonly DependencyProperty CellPaddingProperty = DependencyProperty.RegisterAttached("CellPadding",
			typeof(Thickness), typeof(DataGridBehavior), new PropertyMetadata(new Thickness(0), OnCellPaddingChanged));

		public static readonly DependencyProperty CellBorderThicknessProperty = DependencyProperty.RegisterAttached(
			"CellBorderThickness", typeof(Thickness), typeof(DataGridBehavior),
			new PropertyMetadata(new Thickness(0), OnCellBorderThicknessChanged));

		public static Thickness GetCellBorderThickness(DependencyObject obj) => (Thickness)obj.GetValue(CellBorderThicknessProperty);

		public static Thickness GetCellPadding(DependencyObject obj) => (Thickness)obj.GetValue(CellPaddingProperty);

		private static void OnCellBorderThicknessChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
		{
			var dataGrid = depObj as C1DataGrid;

			if (dataGrid == null)
				return;

			// This check runs before the new value is looked at, so any border-thickness change on
			// a grid whose GridLinesVisibility is None throws. The exception carries the grid's
			// name and type.
			if (dataGrid.GridLinesVisibility == DataGridGridLinesVisibility.None)
				throw new GlobalBehaviorException(ExceptionTexts.InvalidGridLinesVisibility, dataGrid.Name, dataGrid.GetType());

			var borderThickness = args.NewValue;

			if (borderThickness == null && !(borderThickness is Thickness))
				return;

			var thickness = (Thickness)borderThickness;

			// Example: CellBorderThickness 1,2,3,4 (Left, Top, Right, Bottom) sets horizontal grid
			// lines to 4 and vertical grid lines to 3.
			ResourceHelper.UpdateResourceProperty(dataGrid, thickness.Bottom, DefaultHorizontalGridLineThickness);
			ResourceHelper.UpdateResourceProperty(dataGrid, thickness.Right, DefaultVerticalGridLineThickness);
		}

		private static void OnCellPaddingChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
		{
			var dataGrid = depObj as C1DataGrid;

			if (dataGrid == null)
				return;

			var padding = args.NewValue;

			if (padding == null && !(padding is Thickness))
				return;

			// Stores the whole Thickness under one key, unlike the border handler, which stores
			// single sides.
			ResourceHelper.UpdateResourceProperty(dataGrid, (Thickness)padding, DefaultCellThickness);
		}

		public static void SetCellBorderThickness(DependencyObject obj, Thickness value) => obj.SetValue(CellBorderThicknessProperty, value);
		public static void SetCellPadding(DependencyObject obj, Thickness value) => obj.SetValue(CellPaddingProperty, value);
	}
}
