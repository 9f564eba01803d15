/*
 * Grid item whose choices are read once, at construction, from the container's "PossibleValues"
 * entry.
 */
using System.Collections.Generic;
using System.Linq;

using Cyravex.Collections.Generic;

namespace Cyravex.PropertyGrid
{
	public class PropertyGridComboBoxItem : PropertyGridItem
	{
		public const string	ValuePossibleValues = "PossibleValues";


		public PropertyGridComboBoxItem( IKeyValueContainer<string, object> keyValueContainer ) : base( keyValueContainer )
		{
			// Only a Dictionary<string, object> is accepted; a missing entry or any other type
			// leaves PossibleValues null.
			var posVal = keyValueContainer.Properties.GetKeyValue( ValuePossibleValues ) as Dictionary<string, object>;
			if( posVal != null )
			{
				// Select is deferred, so new items are built from the current dictionary on each
				// enumeration.
				PossibleValues = posVal.Select( p => new PossibleValueItem( p.Key, p.Value ) );
			}
			else
			{
				PossibleValues = null;
			}
		}

		public IEnumerable<PossibleValueItem> PossibleValues { get; set; }
	}
}
