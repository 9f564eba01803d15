/*
 * Extends the creation fact with a context value that is set once in the constructor and exposed
 * through the unique-context fact interface.
 */
using System.Collections.Generic;

namespace Cyravex.Rule.Fact
{
	public class ObjectCreateWithContextFact<TObject, TContext> : ObjectCreateFact<TObject>,IUniqueContextFact<TContext>
	{
		public TContext Context { get; private set; }

		public ObjectCreateWithContextFact(TObject obj, TContext context, Dictionary<string, object> properties) : base(obj, properties)
		{
			Context = context;
		}
	}
}
