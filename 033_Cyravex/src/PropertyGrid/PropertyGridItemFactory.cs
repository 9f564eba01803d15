/*
 * Picks a grid item subclass from the string stored under the ValueType key of the container's
 * properties.
 */
using Cyravex.Collections.Generic;

namespace Cyravex.PropertyGrid
{
	/// <summary>
	/// Creates the grid item kind that the container's ValueType names.
	/// </summary>
	public static class PropertyGridItemFactory
	{
		public static PropertyGridItem CreatePropertyGridItem( IKeyValueContainer<string, object> keyValueContainer )
		{
			// A missing key or a value that is not a string yields null and falls to the default
			// item. Matching is case-sensitive, and ComboBox and ListBox share one item type.
			switch( keyValueContainer.Properties.GetKeyValue( PropertyGridItem.ValueValueType ) as string )
			{
				case "ComboBox":
				case "ListBox":
					return new PropertyGridComboBoxItem( keyValueContainer );
				case "DataGrid":
					return new PropertyGridDataGridItem( keyValueContainer );
				case "Header":
					return new PropertyGridHeader( keyValueContainer );
				case "NumericUpDown":
					return new PropertyGridNumericUpDownItem( keyValueContainer );
				case "TextWithHyperLink":
					return new PropertyGridTextWithHyperLinkItem( keyValueContainer );
				default:
					return new PropertyGridItem( keyValueContainer );
			}
		}
	}
}
