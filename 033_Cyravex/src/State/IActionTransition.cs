using System;
using Cyravex.ComponentModel;

namespace Cyravex.State
{
	/// <summary>
	/// Represents an action transition.
	/// </summary>
	public interface IActionTransition
	{
		/// <summary>
		/// Parameterless delegate; this interface does not extend ITransitionBase.
		/// </summary>
		Action Action { get; }
	}
}
