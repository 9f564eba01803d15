/*
 * Grid item that takes its table from the container's "ValueTable" entry at construction. The
 * property stays null when that entry is not a DataTable.
 */
using System.Data;

using Cyravex.Collections.Generic;

namespace Cyravex.PropertyGrid
{
	public class PropertyGridDataGridItem : PropertyGridItem
	{
		public const string	ValueValueTable = "ValueTable";


		public PropertyGridDataGridItem( IKeyValueContainer<string, object> keyValueContainer ) : base( keyValueContainer )
		{
			ValueTable = keyValueContainer.Properties.GetKeyValue( ValueValueTable ) as DataTable;
		}


		public DataTable	ValueTable
		{
			get;
			set;
		}
	}
}
