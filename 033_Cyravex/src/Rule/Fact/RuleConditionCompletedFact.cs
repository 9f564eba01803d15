/*
 * Fact with no members, distinguished only by its rule type.
 */
namespace Cyravex.Rule.Fact
{
	public class RuleConditionCompletedFact<T> : IRuleConditionCompletedFact<T> where T : IRule
	{
	}
}
