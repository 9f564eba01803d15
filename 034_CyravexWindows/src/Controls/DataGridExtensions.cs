using System;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using System.Linq;

namespace Cyravex.Windows.Controls
{
	public static class DataGridExtensions
	{
		public static void AddColumnsFromObject(this DataGrid dataGrid, object obj)
		{
			if (obj == null) throw new ArgumentNullException(nameof(obj));

			var properties = obj.GetType().GetProperties();
			foreach (var propertyInfo in properties)
			{
				var column = CreateColumn(propertyInfo);

				// Columns are matched by header text, so a property whose name already heads a
				// column is skipped; a column without header matches no property.
				if (dataGrid.Columns.Any(c => c.Header?.ToString() == propertyInfo.Name) == false)
				{
					dataGrid.Columns.Add(column);
				}
			}
		}

		public static void CreateColumnsFromObject(this DataGrid dataGrid, object obj)
		{
			if (obj == null) throw new ArgumentNullException(nameof(obj));

			// Replaces every existing column, including ones added by hand.
			dataGrid.Columns.Clear();
			foreach (var propertyInfo in obj.GetType().GetProperties())
			{
				var column = CreateColumn(propertyInfo);
				dataGrid.Columns.Add(column);
			}
		}

		private static DataGridColumn CreateColumn(PropertyInfo propertyInfo)
		{
			DataGridColumn column;
			// Only bool gets a checkbox column; other types, including nullable bool, become text
			// columns.
			switch (Type.GetTypeCode(propertyInfo.PropertyType))
			{
				case TypeCode.Boolean:
					column = new DataGridCheckBoxColumn();
					break;
				default:
					column = new DataGridTextColumn();
					break;
			}

			// Each column is bound to the property of the same name.
			column.Header = propertyInfo.Name;
			((DataGridBoundColumn)column).Binding = new Binding(propertyInfo.Name)
			{
				Mode = propertyInfo.GetSetMethod() != null ? BindingMode.Default : BindingMode.OneWay
			};

			return column;
		}
	}
}
