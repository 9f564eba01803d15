/*
 * Fact wrapping a single object, set once in the constructor.
 */
namespace Cyravex.Rule.Fact
{
	public class ObjectFact<T> : IObjectFact<T>
	{
		public ObjectFact(T obj)
		{
			Object = obj;
		}

		public T Object { get; private set; }

	}
}
