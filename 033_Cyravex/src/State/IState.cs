using Cyravex.Graph;

namespace Cyravex.State
{
	/// <summary>
	/// A state of an <see cref="IStateMachine"/>: a node its transitions connect.
	/// </summary>
	public interface IState : INode
	{
	}
}
