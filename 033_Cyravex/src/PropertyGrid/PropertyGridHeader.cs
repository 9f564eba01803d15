/*
 * Grid item subtype that adds no state or behavior of its own.
 */
namespace Cyravex.PropertyGrid
{
	public class PropertyGridHeader : PropertyGridItem
	{
		public PropertyGridHeader( IKeyValueContainer<string, object> keyValueContainer ) : base( keyValueContainer )
		{
		}
	}
}
