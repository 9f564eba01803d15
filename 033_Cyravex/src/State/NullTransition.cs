using System;
using Cyravex.State;

namespace Cyravex.State
{
	/// <summary>
	/// transition to an other state without trigger condition
	/// </summary>
	public class NullTransition : TransitionBase
	{
		/// <summary>
		/// Has no trigger condition, and no trigger is stored here.
		/// </summary>
		public NullTransition(IState source, IState target)
			: base(source, target)
		{
          this.Type = "NullTransition";
		}
	}
}
