/*
 * Builds a state machine with initial, open, input and final states and checks how Process follows
 * transitions. A null transition fires without a trigger. A typed transition fires only for a
 * trigger of its type whose predicate holds. An input state copies named values from the trigger
 * that led into it. Further tests cover structural checks, state removal, subscriptions on entered
 * states, normalized delegates of static methods, event-driven transitions and KeyValuesState
 * reset. Callbacks append to a list so the order of events can be compared.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.State;
using Xunit;

namespace Cyravex.Tests
{
    public class StateMachineTests
    {
        public class Order
        {
            public int Weight { get; set; }
        }

        // initial -> (null) -> open -> (Order, Weight > 3) -> input -> ("done", action) -> final
        static StateMachine Build(out State.State open, out InputKeyValuesState input, List<string> log)
        {
            var machine = new StateMachine();
            var initial = new InitialState();
            open = new State.State();
            input = new InputKeyValuesState();
            var final = new FinalState();
            foreach (var state in new IState[] { initial, open, input, final }) machine.AddState(state);
            // The key matches the Order property whose value the input state copies on entry.
            input.InputKeys.Add("Weight");

            machine.AddTransition(new NullTransition(initial, open));
            machine.AddTransition(new Transition<Order>(open, input, o => o.Weight > 3));
            machine.AddTransition(new ActionTransition<string>(input, final, s => s == "done", () => log.Add("action")));
            // StateChanged logs the type name of the state just entered.
            machine.StateChanged += t => log.Add(t.Target.Type);
            return machine;
        }

        [Fact]
        public void Process_FollowsMatchingTriggersAndCopiesTheirValues()
        {
            var log = new List<string>();
            var machine = Build(out var open, out var input, log);

            machine.Process();
            Assert.Same(open, machine.CurrentState);

            machine.Process(new Order { Weight = 1 });
            // A weight of 1 fails the predicate, and open has no string transition, so both
            // triggers leave the machine in open.
            machine.Process("done");
            Assert.Same(open, machine.CurrentState);

            machine.Process(new Order { Weight = 5 });
            Assert.Same(input, machine.CurrentState);
            // Entering the input state copied Weight from the Order trigger.
            Assert.Equal(5, input.GetValue("Weight"));

            machine.Process("done");
            // The first done moves to final and runs the action; the second finds no transition
            // out of final and changes nothing.
            machine.Process("done");
            Assert.IsType<FinalState>(machine.CurrentState);
            // The move from initial to open leaves no entry, and StateChanged for FinalState comes
            // before the transition's action.
            Assert.Equal(new[] { "InputKeyValuesState", "FinalState", "action" }, log);
        }

        [Fact]
        public void Structure_RejectsMissingStatesDuplicatesAndMissingStart()
        {
            var machine = Build(out var open, out var input, new List<string>());
            var stranger = new State.State();

            // Adding a state twice throws.
            Assert.Throws<StateMachineException>(() => machine.AddState(open));
            // A transition into a state the machine does not hold is rejected.
            Assert.Throws<StateMachineException>(() => machine.AddTransition(new NullTransition(open, stranger)));
            // open and input are already joined by the Order transition, so a second transition
            // between them is rejected even though it is of another kind.
            Assert.Throws<StateMachineException>(() => machine.AddTransition(new NullTransition(open, input)));

            var empty = new StateMachine();
            empty.AddState(new FinalState());
            // A machine with no InitialState cannot start.
            Assert.Throws<StateMachineException>(() => empty.Process());
            var initial = new InitialState();
            empty.AddState(initial);
            // Even with an InitialState present, Process still throws here, where that state has
            // no outgoing transition.
            Assert.Throws<StateMachineException>(() => empty.Process());
        }

        [Fact]
        public void RemoveState_DropsItsTransitions()
        {
            var machine = Build(out var open, out var input, new List<string>());

            // Removing open also drops the null transition into it and the Order transition out of
            // it.
            machine.RemoveState(open);

            Assert.Equal(3, machine.States.Count());
            // Only input -> final is left.
            Assert.Single(machine.Transitions);
            Assert.Empty(machine.GetTransitionsFromState(machine.GetState<InitialState>()));
            Assert.Same(input, machine.GetState<InputKeyValuesState>());
        }

        [Fact]
        public void Subscriptions_RunForExactStateTypesAndFilters()
        {
            var log = new List<string>();
            var machine = Build(out var open, out var input, new List<string>());
            machine.Subscribe<IState>(s => log.Add("any " + s.Type));
            // This subscription runs only when the entered input state already holds copied
            // values.
            machine.Subscribe<InputKeyValuesState>(s => log.Add("input"), s => s.KeyValues.Count > 0);
            machine.Subscribe<State.State>(s => log.Add("open"));

            machine.Process();
            machine.Process(new Order { Weight = 4 });

            // Subscriptions run for the initial state as well; the State subscription fires for
            // open but not for the input state, and the filtered one fires after Weight was
            // copied.
            Assert.Equal(new[] { "any InitialState", "any State", "open", "any InputKeyValuesState", "input" }, log);
        }

        /// <summary>
        /// This counter is static and outlives a single test, so the test resets it before it
        /// subscribes.
        /// </summary>
        static int _staticCalls;

        static void CountStatic(State.State state)
        {
            _staticCalls++;
        }

        [Fact]
        public void Subscriptions_OfAStaticMethod_AreMatchedAgain()
        {
            var machine = Build(out var open, out var input, new List<string>());
            _staticCalls = 0;

            machine.Subscribe<State.State>(CountStatic);
            // The same static method is subscribed twice.
            machine.Subscribe<State.State>(CountStatic);
            machine.Process();
            machine.Unsubscribe<State.State>(CountStatic);
            machine.Process(new Order { Weight = 4 });

            // Entering open counts once, so the second subscription of the same static method was
            // matched to the first instead of being added.
            Assert.Equal(1, _staticCalls);
        }

        static bool IsHeavy(Order order)
        {
            return order.Weight > 3;
        }

        [Fact]
        public void NormalizedPredicate_OfAStaticMethod_IsOfTheSameStaticPredicate()
        {
            // A predicate built from the static IsHeavy is recognised as an instance of that same
            // method group.
            Assert.True(new NormalizedPredicate<Order>(IsHeavy).IsOfInstance<Order>(IsHeavy));
        }

        [Fact]
        public void NormalizedFunc_OfAStaticMethod_IsOfTheSameStaticFunc()
        {
            Assert.True(new NormalizedFunc<Order>(IsHeavy).IsOfInstance<Order>(IsHeavy));
        }

        [Fact]
        public void EventBasedTransition_MovesOnlyFromItsSource()
        {
            var machine = new StateMachine();
            var initial = new InitialState();
            var open = new State.State();
            var done = new FinalState();
            foreach (var state in new IState[] { initial, open, done }) machine.AddState(state);
            machine.AddTransition(new NullTransition(initial, open));
            // This transition runs from done back to open, so firing it while the machine is in
            // open must not move the machine.
            var fired = new EventBasedTransition<int>(done, open, i => i > 0);
            var transition = new EventBasedTransition<int>(open, done, i => i > 0);
            machine.AddTransition(transition);
            machine.AddTransition(fired);
            machine.Process();

            fired.FireTrigger(1);
            // Firing the wrong-source transition and then the right one with 0, which fails i > 0,
            // both leave the machine in open.
            transition.FireTrigger(0);
            Assert.Same(open, machine.CurrentState);

            // A positive value from the transition whose source is open moves the machine to done.
            transition.FireTrigger(2);
            Assert.Same(done, machine.CurrentState);
        }

        [Fact]
        public void KeyValuesState_ResetDropsTheKeysNamedByTheObject()
        {
            var state = new KeyValuesState();
            state.AddKeyValue("Weight", 1);
            state.AddKeyValue(new KeyValuePair<string, object>("Color", "red"));

            // Reset drops only keys that name a property of the given object, here Weight, so
            // Color stays.
            state.Reset(new Order());

            Assert.False(state.HasKey("Weight"));
            Assert.Equal("red", state.GetValue("Color"));
            // A key that was never added gives null.
            Assert.Null(state.GetValue(3));
        }
    }
}
