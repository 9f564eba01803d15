/*
 * Generic fact that holds a set of objects and passes them to ObjectsFact.
 */
using System.Collections.Generic;

namespace Cyravex.Rule.Fact
{
	public class FindUseagesFact<T> : ObjectsFact<T>
	{
		public FindUseagesFact(IEnumerable<T> objects) : base(objects)
		{
		}
	}
}
