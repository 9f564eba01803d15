namespace Cyravex.Rule.Fact
{
	/// <summary>
	/// Fact is generated when the rule is justified.
	/// </summary>
	public class RuleJustifiedFact<T> : IRuleJustifiedFact<T> where T : IRule
	{
	}
}
