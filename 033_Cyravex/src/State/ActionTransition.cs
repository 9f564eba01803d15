/*
 * Pairs a trigger transition with an Action that is stored but never invoked by code in this
 * class. Both constructors reject a null action. Each one overwrites the Type that the Transition
 * base constructor set, so the final Type is "ActionTransition".
 */
using System;
using System.Diagnostics;
using Cyravex.Collections.Specialized;

namespace Cyravex.State
{
	/// <summary>
	/// define a transition which triggers an action at the time the transition is valid
	/// </summary>
	[DebuggerDisplay("Source={Source}, Target={Target}, Predicate={Predicate}, TriggerType={TriggerType}, Action={Action}")]
	public class ActionTransition<TTrigger> : Transition<TTrigger>, IActionTransition
	{
		public ActionTransition(IState source, IState target, Action action)
			: base(source, target)
		{
			// The check runs only after the base constructor has accepted source and target, and
			// with them the predicate in the overload that takes one.
			if(action == null)
			{
				throw new ArgumentNullException("action");
			}

			Action = action;
			Type = "ActionTransition";
		}

		public ActionTransition(IState source, IState target, System.Linq.Expressions.Expression<System.Predicate<TTrigger>> predicate, Action action)
			: base(source, target, predicate)
		{
			if(action == null)
			{
				throw new ArgumentNullException("action");
			}

			Action = action;
			Type = "ActionTransition";
		}


		public Action Action
		{
			get;
			protected set;
		}

	}
}
