/*
 * Fact pairing an object with named property values. The constructor copies them into a dictionary
 * that the Properties getter creates on first use.
 */
using System.Collections.Generic;

using Cyravex.Collections.Generic;

namespace Cyravex.Rule.Fact
{
	public class ObjectUpdateFact<TObject> : IObjectActionFact<TObject>
	{
		public ObjectUpdateFact( TObject obj, Dictionary<string, object> properies )
		{
			Object = obj;
			Properties.AddRange( properies, true );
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
				if( _properies == null )
				{
					_properies = new Dictionary<string, object>();
				}

				return _properies;
			}
		}


		private Dictionary<string, object>	_properies;
	}
}
