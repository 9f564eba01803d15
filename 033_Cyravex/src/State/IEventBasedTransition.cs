using System;

namespace Cyravex.State
{
	/// <summary>
	/// EventTriggered passes an ITransitionBase to its handlers.
	/// </summary>
	public interface IEventBasedTransition : ITransitionBase
	{
		/// <summary>
		/// Occurs if event method will be called.
		/// </summary>
		event Action<ITransitionBase> EventTriggered;
	}
}
