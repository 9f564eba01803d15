/*
 * Fact typed by a rule. Its internal list starts empty and is exposed only as an IEnumerable.
 */
using System.Collections.Generic;

namespace Cyravex.Rule.Fact
{
	public class RulePassedObjectsFact<TRule, T> : IRulePassedObjectsFact<TRule, T>
		where TRule : IRule
	{
		public IEnumerable<T> Objects 
		{
			get { return _objects; }
		}

		private readonly IList<T>		_objects	= new List<T>();
	}
}
