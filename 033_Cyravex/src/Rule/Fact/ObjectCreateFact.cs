/*
 * Fact that pairs a created object with a property dictionary. The constructor copies the given
 * entries through an AddRange extension into this fact's own dictionary, so later additions to the
 * caller's dictionary do not reach it.
 */
using System.Collections.Generic;
using Cyravex.Collections.Generic;

namespace Cyravex.Rule.Fact
{
	public class ObjectCreateFact<TObject> : IObjectActionFact<TObject>
	{
		private Dictionary<string, object> _properties;

		public ObjectCreateFact(TObject obj, Dictionary<string, object> properties)
		{
			Object = obj;
			Properties.AddRange(properties, true);
		}

		public TObject Object { get; private set; }

		public Dictionary<string, object> Properties
		{
			get {
				// Created on first read, so Properties never returns null.
				if (_properties == null)
				{
					_properties = new Dictionary<string, object>();
				}
				return _properties;
			}
		}
	}
}
