/*
 * Fact holding an object, a property name and a new value, all set only by the constructor.
 */
namespace Cyravex.Rule.Fact
{
	public class PropertyUniqueFact<TObject> : IPropertyUniqueFact<TObject>
	{
		public PropertyUniqueFact( TObject obj, string propName, object newValue )
		{
			Object = obj;
			PropertyName = propName;
			NewValue = newValue;
		}


		public TObject Object
		{
			get;
			private set;
		}

		public string	PropertyName
		{
			get;
			private set;
		}

		public object NewValue
		{
			get;
			private set;
		}
	}
}
