/*
 * Fact typed by a rule that holds a single object settable at any time.
 */
namespace Cyravex.Rule.Fact
{
	public class RulePassedObjectFact<TRule, T> : IRulePassedObjectFact<TRule, T>
		where TRule : IRule
	{
		public T	Object
		{
			get;
			set;
		}
	}
}
