/*
 * Fact carrying an object to remove plus optional named properties. The dictionary is created on
 * first access, so Properties never returns null.
 */
using System.Collections.Generic;

using Cyravex.Collections.Generic;

namespace Cyravex.Rule.Fact
{
	public class ObjectRemoveFact<TObject> : IObjectActionFact<TObject>
	{
		public ObjectRemoveFact( TObject obj )
		{
			Object = obj;
		}

		public ObjectRemoveFact( TObject obj, Dictionary<string, object> properties ) : this( obj )
		{
			// Reaches the dictionary through the Properties getter, so it exists before AddRange
			// copies the given entries in.
			Properties.AddRange( properties, true );
		}

		public TObject Object
		{
			get;
			private set;
		}

		public Dictionary<string, object> Properties
		{
			get
			{
				if( _properties == null )
				{
					_properties = new Dictionary<string, object>();
				}

				return _properties;
			}
		}


		private Dictionary<string, object>	_properties;
	}
}
