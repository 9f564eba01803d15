/*
 * Fronts a StateMachine that it creates itself, forwarding queries and subscriptions to it and
 * wrapping the two Process calls. Both Process overloads catch every exception and wrap it in a
 * StateMachineClientException. The wrapped exception goes to the logger when one was given, and
 * with a null logger the failure is dropped. Either way the caller never sees the exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Logging;

namespace Cyravex.State
{
    public class StateMachineClient : IStateMachineClient
    {
        protected readonly StateMachine StateMachine;
        private readonly ILogger _logger;

        public StateMachineClient(ILogger logger)
        {
            this.StateMachine = new StateMachine();
            this._logger = logger;
        }

        protected string CreateNoValidTransitionMessage<T>()
        {
            // Produces three lines joined by Environment.NewLine, naming T as the trigger and the
            // runtime class of the current state.
            return string.Format("no valid transition found.{0}Trigger = {1},{0}CurrentState = {2}",
                                 Environment.NewLine,
                                 typeof(T),
                                 StateMachine.CurrentState.GetType().Name);
        }

        public bool ExistsTransition(IState sourceState, IState targetState)
        {
           return StateMachine.ExistsDirectedEdge(sourceState, targetState);
        }

        public IState GetCurrentState()
        {
           return StateMachine.CurrentState;
        }

        public T GetCurrentState<T>() where T : IState
        {
           var state = this.GetCurrentState();

           // A null current state also takes this branch, because null never passes an is test.
           if (!(state is T))
           {
              throw new StateMachineClientException(CreateNoValidTransitionMessage<T>());
           }

           return (T)state;
        }

        public T GetState<T>() where T : IState
        {
            return StateMachine.GetState<T>();
        }

        public IEnumerable<ITransitionBase> GetTransitionsFromState(IState state)
        {
            return StateMachine.GetTransitionsFromState(state);
        }

        public void Process()
        {
           try
           {
              this.StateMachine.Process();
           }
           catch (Exception ex)
           {
              // The exception is not rethrown, so apart from the log the caller gets no sign that
              // the state did not change.
              if (this._logger != null)
              {
                 this._logger.Error(new StateMachineClientException("State machine client could not change state.", ex), this);
              }
           }
        }

        public void Process<TTrigger>(TTrigger trigger)
        {
           try
           {
              // Transitions are looked up by the trigger's runtime type instead of TTrigger. A
              // null trigger throws here and is logged like any other failure.
              var transitions = StateMachine.GetTransitions(trigger.GetType()).ToList();

              // There are two pre-checks: no transitions exist for this type, or none is valid
              // from the current state. Either one throws into the catch below, so the machine is
              // never asked to process the trigger.
              if (!transitions.Any())
                 throw new StateMachineClientException(this.CreateNoValidTransitionMessage<TTrigger>());

              if (!this.StateMachine.HasValidTransitionAtCurrentState(transitions))
              {
                 throw new StateMachineClientException(this.CreateNoValidTransitionMessage<TTrigger>());
              }

              this.StateMachine.Process(trigger);
           }
           catch (Exception ex)
           {
              if (this._logger != null)
              {
                 this._logger.Error(new StateMachineClientException("State machine client could not change state.", ex), this);
              }
           }
        }

        public void Subscribe<TState>(Action<TState> action) where TState : IState
        {
            StateMachine.Subscribe(action);
        }

        public void Subscribe<TState>(Action<TState> action, Predicate<TState> filter) where TState : IState
        {
            StateMachine.Subscribe(action, filter);
        }
 
        public void Unsubscribe<TState>(Action<TState> action) where TState : IState
        {
            StateMachine.Unsubscribe(action);
        }
    }

   [Serializable]
   public class StateMachineClientException : Exception
   {
      public StateMachineClientException() { }

      public StateMachineClientException(string message) : base(message) { }

      public StateMachineClientException(string message, Exception inner) : base(message, inner) { }

      protected StateMachineClientException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
   }
}
