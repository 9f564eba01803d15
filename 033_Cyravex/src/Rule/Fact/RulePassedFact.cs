namespace Cyravex.Rule.Fact
{
	/// <summary>
	/// Informs about rule pass event.
	/// </summary>
	public class RulePassedFact<T> : IRulePassedFact<T> where T : IRule
	{
	}
}
