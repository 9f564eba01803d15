using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Cyravex.Graph;
using Cyravex.Messaging;

namespace Cyravex.State
{
	/// <summary>
	/// Represents the contract for a client at a <see cref="IStateMachine"/>.
	/// </summary>
	public interface IStateMachineClient
	{
		#region Methods

		/// <summary>
		/// Determines weather a transition exists regarding the specified parameters.
		/// </summary>
		/// <param name="sourceState"></param>
		/// <param name="targetState"></param>
		/// <returns></returns>
		bool ExistsTransition(IState sourceState, IState targetState);

		/// <summary>
		/// Gets the current state.
		/// </summary>
		/// <returns>Current state.</returns>
		IState GetCurrentState();

		/// <summary>
		/// Gets the current state with type <typeparamref name="T"/> if exists; otherwise returns null.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		T GetCurrentState<T>()
			where T : IState;

		/// <summary>
		/// Gets a the <see cref="IState"/> with type <typeparamref name="T"/> if exists; otherwise returns null.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		T GetState<T>()
			where T : IState;

		/// <summary>
		/// Gets all <see cref="ITransitionBase"/>s of a passed <see cref="IState"/>.
		/// </summary>
		/// <param name="state"></param>
		/// <returns></returns>
		IEnumerable<ITransitionBase> GetTransitionsFromState(IState state);

		/// <summary>
		/// Processes an <see cref="IState"/>.
		/// </summary>
		void Process();

		/// <summary>
		/// Processes the specified <paramref name="trigger"/> of type <typeparamref name="TTrigger"/>.
		/// </summary>
		/// <typeparam name="TTrigger"></typeparam>
		/// <param name="trigger"></param>
		void Process<TTrigger>(TTrigger trigger);

		/// <summary>
		/// Same three subscription members as IStateMachine, with identical signatures and
		/// constraints.
		/// </summary>
		void Subscribe<TState>(Action<TState> action) where TState : IState;

		/// <summary>
		/// The filter narrows which TState instances invoke action.
		/// </summary>
		void Subscribe<TState>(Action<TState> action, Predicate<TState> filter) where TState : IState;

		/// <summary>
		/// Takes only the action; no filter is needed to unsubscribe.
		/// </summary>
		void Unsubscribe<TState>(Action<TState> action) where TState : IState;

		#endregion
	}
}
