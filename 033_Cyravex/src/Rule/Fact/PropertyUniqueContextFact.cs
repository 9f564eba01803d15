/*
 * Fact describing a new value for a named property of an object within a context. All four values
 * can be set only by the constructor.
 */
namespace Cyravex.Rule.Fact
{
	public class PropertyUniqueContextFact<TContext, TObject> : IPropertyUniqueContextFact<TContext, TObject>
	{
		public PropertyUniqueContextFact( TContext context, TObject obj, string propName, object newValue )
		{
			Context = context;
			Object = obj;
			PropertyName = propName;
			NewValue = newValue;
		}


		public TContext	Context
		{
			get;
			private set;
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
