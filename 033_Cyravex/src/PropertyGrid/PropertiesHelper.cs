/*
 * Reads and writes a named property on a key/value container. A container that is also an
 * IGraphElement is handled by its own GetProperty and SetProperty. Any other container is handled
 * by its Properties collection.
 */
using Cyravex.Collections.Generic;

namespace Cyravex.PropertyGrid
{
	public static class PropertiesHelper
	{
		public static object GetValue( IKeyValueContainer<string, object> keyValueContainer, string key )
		{
			if( keyValueContainer is Graph.IGraphElement )
			{
				return ( ( (Graph.IGraphElement)keyValueContainer ).GetProperty( key ) );
			}
			
			return keyValueContainer.Properties.GetKeyValue( key );
		}

		public static void SetValue( IKeyValueContainer<string, object> keyValueContainer, string key, object value )
		{
			Graph.IGraphElement ge = keyValueContainer as Graph.IGraphElement;
			if( ge != null )
			{
				ge.SetProperty( key, value, true );
			}
			else
			{
				keyValueContainer.Properties.SetKeyValue( key, value );
			}
		}
	}
}
