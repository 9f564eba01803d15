using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Cyravex.Messaging;

namespace Cyravex.State
{
	/// <summary>
	/// Represents an expandable graph structure to trigger events between states or conversion of an input into an output.
	/// </summary>
	public interface IStateMachine
	{
		#region Events

		/// <summary>
		/// Handlers receive an ITransitionBase rather than the state, so read its Source and Target
		/// to get both ends.
		/// </summary>
		event Action<ITransitionBase> StateChanged;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the current state.
		/// </summary>
		IState CurrentState { get; }

		/// <summary>
		/// Gets the <see cref="IState"/>s of this instance.
		/// </summary>
		IEnumerable<IState> States { get; }

		/// <summary>
		/// Gets the <see cref="ITransitionBase"/>s of this instance.
		/// </summary>
		IEnumerable<ITransitionBase> Transitions { get; }

		#endregion

		#region Methods

		/// <summary>
		/// Adds the specified <see cref="IState"/> to this instance.
		/// </summary>
		/// <param name="state"></param>
		void AddState(IState state);

		/// <summary>
		/// Adds the specified <see cref="ITransitionBase"/> to this instance.
		/// Source and Target must be already in context with <see cref="IStateMachine"/> as <see cref="IState"/>s.
		/// </summary>
		/// <param name="transition"></param>
		void AddTransition(ITransitionBase transition);

		/// <summary>
		/// Returns a new instance of <see cref="IStateMachine" /> which is a shallow copy.
		/// </summary>
		/// <returns></returns>
		object Clone();

		/// <summary>
		/// Determines weather a transition exists regarding the specified parameters.
		/// </summary>
		/// <param name="sourceState"></param>
		/// <param name="targetState"></param>
		/// <returns></returns>
		bool ExistsTransition(IState sourceState, IState targetState);

		/// <summary>
		///		Gets the <see cref="IState"/> of passed type <paramref name="type"/> if exists; otherwise returns null.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		IState GetState(Type type);

		/// <summary>
		///		Gets the <see cref="IState"/> of type <typeparamref name="T"/> if exists; otherwise returns null.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		T GetState<T>()
			where T : IState;

		/// <summary>
		/// Gets all transitions of the specified <see cref="IState"/>.
		/// </summary>
		/// <param name="state"></param>
		/// <returns></returns>
		IEnumerable<ITransitionBase> GetTransitionsFromState(IState state);

		/// <summary>
		/// Removes the specified <paramref name="state"/> if exists.
		/// </summary>
		/// <param name="state"></param>
		void RemoveState(IState state);

		/// <summary>
		/// Removes the <see cref="ITransitionBase"/> with the specified type if exists.
		/// </summary>
		/// <param name="transition"></param>
		void RemoveTransition(ITransitionBase transition);

		/// <summary>
		/// Sets the current state.
		/// Do nothing if the type of the specified state is the same type as current state.
		/// </summary>
		/// <param name="state"></param>
		void SetCurrentState(IState state);

		/// <summary>
		/// Subscribes action to states of type TState; with no filter, every such state reaches it.
		/// </summary>
		void Subscribe<TState>(Action<TState> action) where TState : IState;

		/// <summary>
		/// The filter is a predicate on the state, and only states that pass it reach action.
		/// </summary>
		void Subscribe<TState>(Action<TState> action, Predicate<TState> filter) where TState : IState;

		/// <summary>
		/// Removal is keyed by action alone, with no filter argument, even for filtered
		/// subscriptions.
		/// </summary>
		void Unsubscribe<TState>(Action<TState> action) where TState : IState;

		#endregion
	}
}
