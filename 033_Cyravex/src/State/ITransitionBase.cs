using Cyravex.Collections.Specialized;
using Cyravex.ComponentModel;
using Cyravex.Graph;

namespace Cyravex.State
{
	/// <summary>
	/// Represents an edge which is a transition between two states.
	/// </summary>
	public interface ITransitionBase : IEdge<IState>, IEdge
	{
		#region Properties

		/// <summary>
		/// Gets the source state.
		/// </summary>
		IState Source { get; set; }

		/// <summary>
		/// Gets the target state.
		/// </summary>
		IState Target { get; set; }

		#endregion
	}
}
