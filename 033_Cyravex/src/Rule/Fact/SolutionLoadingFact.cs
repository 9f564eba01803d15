namespace Cyravex.Rule.Fact
{
	/// <summary>
	/// Present while a solution is being loaded; rules that must not change a loaded solution check
	/// for it.
	/// </summary>
	public class SolutionLoadingFact : IFact
	{
	}
}
