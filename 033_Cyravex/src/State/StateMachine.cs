/*
 * Runs a state machine stored as a graph: states are the graph's nodes and transitions are its
 * edges, and AddState and AddTransition check membership and duplicates before adding. Process
 * first initializes by clearing key-value states, entering InitialState and following its
 * NullTransitions. On each trigger it then walks the transitions leaving the current state, copies
 * state and trigger values into the target, moves there, raises StateChanged and runs any
 * transition action. Event-based transitions move the machine through their EventTriggered event
 * instead. Every assignment to CurrentState runs the Subscribe callbacks whose type matches the
 * new state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Messaging;

namespace Cyravex.State
{
    public class StateMachine: Graph.Graph, IStateMachine
    {
        #region Fields

        /// <summary>
        /// Null until Initialize has run. Process&lt;TTrigger&gt; and SetCurrentState initialize on
        /// null, while OnActiveTransitionEventTriggered throws.
        /// </summary>
        private IState _currentState;
        /// <summary>
        /// Filled by Subscribe and emptied by Unsubscribe; entries whose NormalizedAction is null
        /// are dropped during the next ExecuteSubscriptions.
        /// </summary>
        private readonly IList<NormalizedActionSubscription> _subscriptions;

        #endregion // Fields

        #region Constructors

        public StateMachine()
        {
            _subscriptions = new List<NormalizedActionSubscription>();
        }

        #endregion // Constructors

        #region Events

        /// <summary>
        /// Raised only by Process&lt;TTrigger&gt; and SetCurrentState, after CurrentState has
        /// changed; Initialize and OnActiveTransitionEventTriggered change the state without
        /// raising it.
        /// </summary>
        public event Action<ITransitionBase> StateChanged;

        #endregion // Events

        #region Public Members

        /// <summary>
        /// Adds a state to the state machine.
        /// </summary>
        /// <exception cref="StateMachineException">The state already exists.</exception>
        /// <param name="state">The state to add.</param>
        public void AddState(IState state)
        {
            if (null == state)
                throw new ArgumentNullException("state");

            var node = state as INode;
            // Duplicates are found through Nodes.Contains, so adding the same state twice throws
            // instead of creating a second node.
            if(Nodes.Contains(node))
                throw new StateMachineException("state exists");

            AddNode(state);
        }

        /// <summary>
        /// Adds a transition to the state machine.
        /// </summary>
        /// <exception cref="StateMachineException">The transition or its source/target state is missing or the transition already exists.</exception>
        /// <param name="transition">The transition to add.</param>
        public void AddTransition(ITransitionBase transition)
        {
            if (null == transition)
                throw new ArgumentNullException("transition");

            if (null == transition.Source)
                throw new StateMachineException("transition source not set");

            if (null == transition.Target)
                throw new StateMachineException("transition target not set");

            // Both endpoints must already be added as states, so states go in before the
            // transitions between them.
            if (!States.Contains(transition.Source))
                throw new StateMachineException(string.Format("state {0} does not exist", transition.Source.GetType().Name));

            if (!States.Contains(transition.Target))
                throw new StateMachineException(string.Format("state {0} does not exist", transition.Target.GetType().Name));

            // Only one transition is allowed per source and target pair, whatever its trigger; a
            // second transition from A to B throws.
            if (ExistsTransition(transition.Source, transition.Target))
                throw new StateMachineException("transition exists");

            AddEdge(transition);

            // Hooked up only after AddEdge succeeded, so a transition rejected by the checks above
            // never feeds events into the machine.
            var eventBasedTransitionBase = transition as IEventBasedTransition;
            if (null != eventBasedTransitionBase)
                eventBasedTransitionBase.EventTriggered += OnActiveTransitionEventTriggered;
        }

        public IState CurrentState
        {
            get
            {
                return _currentState;
            }
            // Every assignment runs the subscriptions for the new value, including the passing one
            // to InitialState in Initialize. Assigning null throws ArgumentNullException from
            // ExecuteSubscriptions.
            private set
            {
                _currentState = value;
                ExecuteSubscriptions(_currentState);
            }
        }

        private void ExecuteSubscriptions(IState state)
        {
            if (null == state)
                throw new ArgumentNullException("state");

            var iStateType = typeof (IState);
            var stateType = state.GetType();
            var unmatchableSubscriptions = new List<NormalizedActionSubscription>();
            // The loop runs over a copy, so an action that calls Subscribe or Unsubscribe does not
            // break the enumeration; such changes take effect on the next assignment.
            foreach (var subscription in _subscriptions.ToList())
            {
                // Matching is by exact Type equality: a subscription fires for the state's own
                // class or for IState, never for a base class or another interface of the state.
                // For a state of class Idle, Action<Idle> and Action<IState> run, while
                // Action<Busy> does not.
                var execute = false;

                // remember for later
                if (null == subscription.NormalizedAction)
                {
                    // Collected here and removed from _subscriptions in one pass after the loop.
                    unmatchableSubscriptions.Add(subscription);
                    continue;
                }

                //  if subscription action argument type is the same as state type
                if (subscription.NormalizedAction.ArgumentType == stateType)
                {
                    // and a predicate is in place
                    if (null != subscription.NormalizedPredicate && subscription.NormalizedPredicate.ArgumentType == stateType)
                    {
                        // run state through predicate. if filter matches state then execute action
                        if (subscription.NormalizedPredicate.Execute(state))
                            execute = true;
                    }
                    else // no predicate in place so execute action
                    {
                        // A predicate whose argument type differs from the action's is ignored, so
                        // the action then runs unfiltered.
                        execute = true;
                    }
                }
                else if (subscription.NormalizedAction.ArgumentType == iStateType)
                {
                    // and a predicate is in place
                    if (null != subscription.NormalizedPredicate && subscription.NormalizedPredicate.ArgumentType == iStateType)
                    {
                        // run state through predicate. if filter matches state then execute action
                        if (subscription.NormalizedPredicate.Execute(state))
                            execute = true;
                    }
                    else // no predicate in place so execute action
                    {
                        execute = true;
                    }
                }

                // Each matching subscription runs at most once per state change, in the order it
                // was subscribed.
                if (execute)
                    subscription.NormalizedAction.Execute(state);
            }

            // remove unmatchable subscriptions once
            if (unmatchableSubscriptions.Any())
            {
                foreach (var subscription in unmatchableSubscriptions)
                    _subscriptions.Remove(subscription);
            }
        }

        /// <summary>
        /// Returns true if a transition exists between the specified states.
        /// </summary>
        /// <param name="sourceState">The source state of the transition.</param>
        /// <param name="targetState">The target state of the transition.</param>
        /// <returns>Returns true if a transition exists between the two states.</returns>
        public bool ExistsTransition(IState sourceState, IState targetState)
        {
            if (null == sourceState)
                throw new ArgumentNullException("sourceState");

            if (null == targetState)
                throw new ArgumentNullException("targetState");

            return ExistsDirectedEdge(sourceState, targetState);
        }

        public IEnumerable<MessageTransition<TMessage>> GetMessageTransitions<TMessage>()
            where TMessage : IMessage
        {
            // Yields lazily, so Transitions is read when the result is enumerated, not when this
            // method is called.
            foreach (var transitionBase in
                Transitions.Where(t => t is IEventBasedTransition))
            {
                if (transitionBase is MessageTransition<TMessage>)
                    yield return transitionBase as MessageTransition<TMessage>;
            }
        }

        /// <summary>
        /// Gets the state with the specified type.
        /// </summary>
        /// <exception cref="ArgumentNullException">The specified type was null.</exception>
        /// <param name="type">The type of the state machine to get.</param>
        /// <returns>Returns the state with the specified type, or null if there is none.</returns>
        public IState GetState(Type type)
        {
            //  Check parameters.
            if (null == type)
                throw new ArgumentNullException("type");

            //  Find state and return it.
            return
                States.FirstOrDefault(s => (s.GetType() == type));
        }

        /// <summary>
        /// Gets the state with the specified type.
        /// </summary>
        /// <typeparam name="T">The type of the state to get.</typeparam>
        /// <returns>Returns the state with the specified type, or the default value if there is none.</returns>
        public T GetState<T>()
            where T: IState
        {
            var type = typeof(T);
            // GetState matches the exact runtime type, and a null result fails the is T test, so
            // default(T) comes back when no state has class T. Asking for an interface such as
            // IState always gives default, because no object's runtime type is an interface.
            return (GetState(type) is T)
                       ? (T) GetState(type) 
                       : default(T);
        }

        /// <summary>
        /// OfType matches by assignability to ITransition&lt;TTrigger&gt;, unlike the Type overload
        /// below, which needs TriggerType to equal the given type exactly.
        /// </summary>
        public IEnumerable<ITransition<TTrigger>> GetTransitions<TTrigger>()
        {
            return Transitions.OfType<ITransition<TTrigger>>();
        }

        public IEnumerable<ITransitionBase> GetTransitions(Type triggerType)
        {
            if (null == triggerType)
                throw new ArgumentNullException("triggerType");

            foreach (var transitionBase in Transitions)
            {
                // Transitions that are not ITransition carry no TriggerType and are skipped.
                ITransition transition = transitionBase as ITransition;

                if ((transition != null) && (transition.TriggerType == triggerType))
                    yield return transition;
            }
        }

        public IEnumerable<ITransitionBase> GetTransitionsFromState(IState state)
        {
            if (state == null)
                throw new ArgumentNullException("state");

            // Process and SetCurrentState walk this list. Each edge is cast with as, so an edge
            // that is not an ITransitionBase appears as null.
            return
                GetOutgoingEdges(state, AggregationType.Composite)
                    .Select(edge => edge as ITransitionBase);
        }

        public IEnumerable<ITransitionBase> GetTransitionsThatTriggerOnMessage<TMessage>(TMessage message)
            where TMessage : IMessage
        {
            // Tests each transition's Trigger against the message without looking at the current
            // state; HasValidTransitionAtCurrentState narrows the result to transitions leaving
            // it.
            return from transition in this.GetMessageTransitions<TMessage>()
                   where transition.Trigger.Execute(message)
                   select transition;
        }

        public bool HasValidTransitionAtCurrentState(IEnumerable<ITransitionBase> transitions)
        {
            if (null == transitions)
                throw new ArgumentNullException("transitions");

            // Any stops at the first transition whose source is the current state; a checked
            // transition whose states were removed throws StateMachineException.
            return transitions.Any(IsValidTransitionAtCurrentState);
        }

        /// <summary>
        /// Clears earlier key-values first, so data from a previous run is not copied into a fresh
        /// one. The checks for InitialState, its NullTransitions and FinalState all run before
        /// CurrentState changes, so a malformed machine throws without moving. Subscribers then see
        /// InitialState followed by each NullTransition target in turn; with null transitions to A
        /// and then B, CurrentState ends on B.
        /// </summary>
        protected void Initialize()
        {
            //  Reset all dictionaries.
            foreach (var state in States)
            {
                var keyValuesState = state as IKeyValuesState;
                if (null != keyValuesState)
                    keyValuesState.ClearKeyValues();
            }

            // Get the single initial state.
            var initialState = States.FirstOrDefault(s => s is InitialState);
            // FirstOrDefault takes the first InitialState in node order if there are several.
            if(null == initialState)
                throw new StateMachineException("missing InitialState");

            // InitialState MUST have a NullTransition to some state.
            var initial = GetOutgoingEdges(initialState, AggregationType.Composite).Where(n => n.Type == "NullTransition").ToList();
            if (!initial.Any())
                throw new StateMachineException("missing NullTransition from InitialState");

            // Get the single final state.
            var finalState = States.FirstOrDefault(s => s is FinalState);
            if (null == finalState)
                throw new StateMachineException("missing FinalState");

            // Initialize state
            CurrentState = initialState;

            foreach (var edge in initial)
            {
                var transition = edge as NullTransition;
                if (null == transition)
                    throw new StateMachineException("missing NullTransition from InitialState");
                CurrentState = transition.Target;
            }
        }

        /// <summary>
        /// Copies only keys that the target lists as input keys and that the source holds. With
        /// target inputs {Name, Id} and a source holding only Name, only Name is copied. Returns
        /// without copying when the source lacks key-values or the target lacks either the
        /// input-key or the key-value interface.
        /// </summary>
        protected void CopyStateValues(ITransitionBase transition)
        {
            if (null == transition)
                throw new ArgumentNullException("transition");

            var sourceState = transition.Source as IKeyValuesState;
            if (null == sourceState)
                return;

            var targetStateInputKeys = transition.Target as IInputKeyValuesState;
            if (null == targetStateInputKeys)
                return;

            var targetStateKeyValues = transition.Target as IKeyValuesState;
            if (null == targetStateKeyValues)
                return;

            var inputKeysEnumerator = targetStateInputKeys.GetInputKeysEnumerator();
            while (inputKeysEnumerator.MoveNext())
            {
                var key = inputKeysEnumerator.Current;
                if (sourceState.HasKey(key))
                {
                    var value = sourceState.GetValue(key);
                    targetStateKeyValues.AddKeyValue(key, value);
                }
            }
        }

        /// <summary>
        /// Each input key is looked up, via key.ToString(), as a public instance property on the
        /// trigger's runtime type. A trigger with property Id = 5 and input key Id gives the target
        /// Id = 5; keys without a property are skipped.
        /// </summary>
        protected void CopyTriggerValues<TTrigger>(TTrigger trigger, IState state)
        {
            if (state == null)
                throw new ArgumentNullException("state");

            var targetStateInputKeys = state as IInputKeyValuesState;
            if (null == targetStateInputKeys)
                return;

            var targetStateKeyValues = state as IKeyValuesState;
            if (null == targetStateKeyValues)
                return;

            // In Process this runs after CopyStateValues, so it acts on a target that already
            // holds values copied from the source state.
            targetStateKeyValues.Reset(trigger);

            var triggerType = trigger.GetType();

            var inputKeysEnumerator = targetStateInputKeys.GetInputKeysEnumerator();
            while (inputKeysEnumerator.MoveNext())
            {
                var key = inputKeysEnumerator.Current;

                // trigger MUST have a property with the same
                // name as the incomming key.
                var propertyInfo = triggerType.GetProperty(key.ToString(), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.FlattenHierarchy);
                if (null != propertyInfo)
                {
                    // get value of property from trigger.
                    var value = propertyInfo.GetValue(trigger, null);

                    // add key-value pair to targetted state.
                    targetStateKeyValues.AddKeyValue(key, value);
                }
            }
        }

        /// <summary>
        /// Handles EventTriggered from transitions added through AddTransition, and ignores a
        /// transition whose source is not the current state. Unlike Process, it copies no trigger
        /// values, raises no StateChanged and runs no transition action.
        /// </summary>
        protected void OnActiveTransitionEventTriggered(ITransitionBase transition)
        {
            if (transition == null)
                throw new ArgumentNullException("transition");

            if (null == CurrentState)
                throw new StateMachineException("state machine was not initialized");

            if (IsValidTransitionAtCurrentState(transition))
            {
                //  Check if current target state is resetable.
                var state = transition.Target as IResetable;
                if (null != state)
                    state.Reset();

                // check if we need to copy state values for uber state
                // --> must be after reset in case they use each other at once
                CopyStateValues(transition);

                // Assigned last, so subscribers run with the reset and copied values already in
                // the target.
                CurrentState = transition.Target;
            }
        }

        public void Process()
        {
            // Always reinitializes, so calling it mid-run restarts the machine from InitialState
            // with cleared key-values.
            Initialize();
        }

        /// <summary>
        /// Initializes on first use, then tries each transition leaving the state that was current
        /// when the loop began. After one fires, CurrentState no longer equals the other
        /// transitions' source, so they fail the validity check. Only a self-loop, whose target is
        /// its source, lets a later transition fire too.
        /// </summary>
        public void Process<TTrigger>(TTrigger trigger)
        {
            // perform initialization, if not happened yet.
            if (null == CurrentState)
                Initialize();

            // Once FinalState is reached, every trigger is ignored until Process() reinitializes.
            if (CurrentState is FinalState)
                return;

            // handle epsilon transitions
            foreach (var transition in GetTransitionsFromState(CurrentState))
            {
                // A NullTransition leaves the current state without consulting the trigger.
                if (transition is NullTransition)
                {
                    if (IsValidTransitionAtCurrentState(transition))
                    {
                        CurrentState = transition.Target;
                        if (null != StateChanged)
                            StateChanged(transition);
                    }
                    continue;
                }

                var t = transition as ITransition;
                if (null != t)
                {
                    // The trigger's runtime type must equal TriggerType exactly, so a trigger of a
                    // derived class does not match a transition declared for its base.
                    // Trigger.Execute then decides on the trigger's content.
                    if ((t.TriggerType == trigger.GetType()) && t.Trigger.Execute(trigger) 
                        && IsValidTransitionAtCurrentState(t))
                    {
                        // data
                        CopyStateValues(t);
                        CopyTriggerValues(trigger, transition.Target);

                        CurrentState = t.Target;

                        if (null != StateChanged)
                            StateChanged(transition);

                        //  Logic
                        var actionTransition = transition as IActionTransition;
                        if (null != actionTransition)
                            actionTransition.Action();
                    }
                }
            }
        }   

        /// <summary>
        /// Removes a state from the state machine. Also removes all connected transitions.
        /// </summary>
        /// <param name="state">The state to remove.</param>
        public void RemoveState(IState state)
        {
            if (null == state)
                throw new ArgumentNullException("state");

            RemoveNode(state);
        }

        /// <summary>
        /// Removes a transition from the state machine.
        /// </summary>
        /// <param name="transition">The transition to remove.</param>
        public void RemoveTransition(ITransitionBase transition)
        {
            if (null == transition)
                throw new ArgumentNullException("transition");

            RemoveEdges(new IEdge[] { transition });
        }

        /// <summary>
        /// Walks the transitions leaving the given state rather than the current one. A
        /// NullTransition among them fires only if the given state is already current, because
        /// validity is checked against CurrentState. Every other transition sets CurrentState to
        /// the given state, raises StateChanged and runs its action, once per transition, so a
        /// state with two such transitions is entered twice. A state with no outgoing transitions
        /// is not entered at all.
        /// </summary>
        public void SetCurrentState(IState state)
        {
            if (null == state)
                throw new ArgumentNullException("state");

            // perform initialization, if not happened yet.
            if (null == CurrentState)
                Initialize();

            // handle epsilon transitions
            foreach (var transition in GetTransitionsFromState(state))
            {
                if (transition is NullTransition)
                {
                    if (IsValidTransitionAtCurrentState(transition))
                    {
                        CurrentState = transition.Target;
                        if (null != StateChanged)
                            StateChanged(transition);
                    }
                    continue;
                }

                CurrentState = state;

                if (null != StateChanged)
                    StateChanged(transition);

                var actionTransition = transition as IActionTransition;
                if (null != actionTransition)
                    actionTransition.Action();
            }
        }

        /// <summary>
        /// Gets the states of the state machine.
        /// </summary>
        public IEnumerable<IState> States
        {
            // Lazy projection of the graph's nodes, so each enumeration reflects the current
            // graph; a node that is not an IState comes out as null.
            get { return Nodes.Select(n => n as IState); }
        }

        /// <summary>
        /// Gets the transitions of the state machine.
        /// </summary>
        public IEnumerable<ITransitionBase> Transitions
        {
            // The same lazy projection as States, applied to the edges.
            get { return Edges.Select(e => e as ITransitionBase); }
        }

        #endregion // Public Members

        #region Protected/Private Members

        //  Private member functions

        private bool IsValidTransitionAtCurrentState(ITransitionBase transition)
        {
            // Throws for transitions whose states have been removed. Otherwise a transition is
            // valid exactly when its source is the current state, compared by reference since both
            // sides are typed IState.
            if (null == transition)
                throw new ArgumentNullException("transition");

            // check if states exist.
            if (!States.Contains(transition.Source))
                throw new StateMachineException(string.Format("state {0} does not exist", transition.Source.GetType().Name));
            if (!States.Contains(transition.Target))
                throw new StateMachineException(string.Format("state {0} does not exist", transition.Target.GetType().Name));

            // if so, check if current state is source state.
            return (transition.Source == CurrentState);
        }

        #endregion // Protected/Private Members

        #region Overrides

        public override object Clone()
        {
            var factory = new GraphFactory();

            // The factory's graph is cast to StateMachine, which throws InvalidCastException if
            // the factory makes another graph type.
            var graph = (StateMachine) factory.CreateGraph();
            factory.CloneGraph(this, graph);

            return graph;
        }

        public void Subscribe<TState>(Action<TState> action)
            where TState : IState
        {
            this.Subscribe<TState>(action, null);
        }

        public void Subscribe<TState>(Action<TState> action, Predicate<TState> filter)
            where TState : IState
        {
            if (null == action)
                throw new ArgumentNullException("action");

            // If a subscription already exists whose NormalizedAction IsOfInstance(action) for the
            // same TState, this call does nothing, even with a different filter; the first filter
            // stays.
            var subscription = _subscriptions.FirstOrDefault(
                                    s => s.NormalizedAction.IsOfInstance(action) &&
                                         s.NormalizedAction.ArgumentType == typeof (TState));
            if (subscription != null)
                return;

            if (null == filter)
            {
                _subscriptions.Add(new NormalizedActionSubscription(new NormalizedAction<TState>(action)));
            }
            else
            {
                _subscriptions.Add(
                    new NormalizedActionSubscription(new NormalizedAction<TState>(action),
                                                     new NormalizedPredicate<TState>(filter)));
            }
        }

        public void Unsubscribe<TState>(Action<TState> action)
            where TState : IState
        {
            if (null == action)
                throw new ArgumentNullException("action");

            // Matches on IsOfInstance alone, without the state type, and removes and disposes only
            // the first match.
            var subscription = _subscriptions.FirstOrDefault(
                                    s => s.NormalizedAction.IsOfInstance(action));
            if (subscription != null)
            {
                _subscriptions.Remove(subscription);
                subscription.Dispose();
            }
        }

        /// <summary>
        /// Replaces the whole graph: after Clear, nodes are cloned from the given graph and edges
        /// are rebuilt against the clones. Edges go in through AddEdge, not AddTransition, so
        /// AddTransition's checks and the EventTriggered hookup are not applied.
        /// </summary>
        public void Update(object obj)
        {
            if (null == obj)
                throw new ArgumentNullException("obj");

            var graph = obj as IGraph;
            if (null == graph)
                throw new ArgumentException("obj is not of type IGraph");

            Clear();

            var factory = new GraphFactory();
            // Materialized once, so the nodes added below are the same objects passed to
            // CreateEdgesFromPrototype.
            var prototypeNodesAndClonedNodes = factory.CreateNodesFromPrototype(graph.Nodes).ToList();

            foreach (var node in prototypeNodesAndClonedNodes.Select(n => n.Value))
                AddNode(node);

            foreach (var edge in factory.CreateEdgesFromPrototype(graph, prototypeNodesAndClonedNodes))
                AddEdge(edge);
        }

        #endregion // Overrides
    }
}
