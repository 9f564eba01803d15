using System;
using System.Diagnostics;

namespace Cyravex.State
{
	/// <summary>
	/// define a transition which triggers an action at the time the transition is valid
	/// </summary>
	[DebuggerDisplay("Source={Source}, Target={Target}, Action={Action}")]
	public class ActionNullTransition : TransitionBase, IActionTransition
	{
		/// <summary>
		/// Type is set to "NullTransition" like a plain NullTransition, so code keyed on Type
		/// cannot tell the two apart.
		/// </summary>
		public ActionNullTransition(IState source, IState target, Action action)
			: base(source, target)
		{
			if(action == null)
			{
				throw new ArgumentNullException("action");
			}

				Type = "NullTransition";
			Action = action;
		}

		public Action Action
		{
			get;
			protected set;
		}
	}
}
