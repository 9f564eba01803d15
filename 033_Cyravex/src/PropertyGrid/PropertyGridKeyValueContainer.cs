/*
 * Pairs a key/value container with a list of grid items. The list instance stays for the object's
 * life; the setter only replaces its contents.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.PropertyGrid
{
	public class PropertyGridKeyValueContainer
	{
		private readonly List<PropertyGridItem> _propertyGridItems = new List<PropertyGridItem>();


		public IKeyValueContainer<string, object> KeyValueContainer
		{
			get;
			set;
		}

		public IEnumerable<PropertyGridItem> PropertyGridItems
		{
			get
			{
				return _propertyGridItems;
			}
			set
			{
				// Null empties the list rather than storing null.
				if( value == null )
				{
					_propertyGridItems.Clear();
					return;
				}

				// An element-wise equal sequence leaves the list untouched.
				if( _propertyGridItems.SequenceEqual( value ) )
				{
					return;
				}

				// Copied before Clear, so a lazy sequence built over this same list is read while
				// it still has its items.
				var items = value.ToList();
				_propertyGridItems.Clear();
				_propertyGridItems.AddRange( items );
			}
		}
	}
}
