/*
 * Builds and runs the business-side selection state machine. The constructor registers one
 * instance of each state type, wires message-triggered transitions between them, and then
 * subscribes to every state change so that each change is logged with its selected graph elements.
 * Registration must come before wiring, because transitions look states up by type and an
 * unregistered type throws. The query methods read the current state and, when it is a selection
 * state, return the selected device, project or slot. They take it straight from the state or walk
 * up the solution graph from a slot, module, rack or accessory. Dispose drops the state-change
 * subscription.
 */
using System;
using System.Linq;
using System.Text;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.State;

namespace Cyravex.SelectionTool.Program.State.Business
{
    /// <summary>
    /// Business-level client over the inherited state machine; the solution graph is used only to
    /// resolve the parent or slot of the selected element.
    /// </summary>
    public class StateMachineClientBusiness : StateMachineClient, IStateMachineClientBusiness
    {
        private readonly ILogger _logger;
        private readonly ISolutionGraph  _solutionGraph;

        public StateMachineClientBusiness(ILogger logger, ISolutionGraph solutionGraph) : base(logger)
        {
            _logger = logger;
            _solutionGraph = solutionGraph;
            // States must exist before SetTransitions runs, since every transition endpoint is
            // fetched through GetStateInternal, which throws for a missing state.
            SetStates();
            SetTransitions();

            // The predicate accepts every state, so each change reaches OnStateChanged; Dispose
            // removes this subscription.
            Subscribe<IState>(OnStateChanged, s => true);
        }

        /// <summary>
        /// Gives each remaining state a SolutionClosedMessage transition to SolutionClosedState. It
        /// skips SolutionCreatedState, the final state itself and any state already wired to it.
        /// For example, BusinessWaitingForInputState and ApplicationLoadedState both get their
        /// closing transition here.
        /// </summary>
        private void CreateTransitionsToFinalState()
        {
            var finalState = GetStateInternal<SolutionClosedState>();
            foreach (var state in StateMachine.States)
            {
                if (state is SolutionCreatedState ||
                    state is SolutionClosedState ||
                    ExistsTransition(state, finalState))
                    continue;
                StateMachine.AddTransition(new Transition<SolutionClosedMessage>(state, finalState));
            }
        }

        public void Dispose()
        {
            Unsubscribe<IState>(OnStateChanged);
        }

        /// <summary>
        /// The casts are tried in order and the first match decides. A device selection returns its
        /// device directly, while slot, module and rack selections walk the solution graph up to
        /// the owning Device. A non-selection state, or a selection state matching none of the four
        /// casts, yields null.
        /// </summary>
        public Device GetSelectedDevice()
        {
            var selectionState = GetCurrentState() as SelectionState;
            if (null == selectionState)
                return null;

            var deviceSelectedState = selectionState as DevicesSelectedState;
            if (deviceSelectedState != null)
                    return deviceSelectedState.Device;

            var slotsSelectedState = selectionState as SlotsSelectedState;
            if (slotsSelectedState != null)
                return SolutionGraphExtension.GetParent<Device>(_solutionGraph, slotsSelectedState.Slot);

            var moduleSelectedState = selectionState as ModuleSelectedState;
            if (moduleSelectedState != null)
                return SolutionGraphExtension.GetParent<Device>(_solutionGraph, moduleSelectedState.Module);

            var rackSelectedState = selectionState as RackSelectedState;
            if (rackSelectedState != null)
                return SolutionGraphExtension.GetParent<Device>(_solutionGraph, rackSelectedState.Rack);

            return null;
        }

        /// <summary>
        /// Same pattern as GetSelectedDevice, one level higher. A project selection returns its
        /// project, and device, slot, module and rack selections resolve the parent Project through
        /// the graph. Any other state yields null.
        /// </summary>
        public Project GetSelectedProject()
        {
            var selectionState = GetCurrentState() as SelectionState;
            if (null == selectionState)
                return null;

            var projectsSelectedState = selectionState as ProjectsSelectedState;
            if (projectsSelectedState != null)
                return projectsSelectedState.Project;

            var devicesSelectedState = selectionState as DevicesSelectedState;
            if (devicesSelectedState != null)
                return SolutionGraphExtension.GetParent<Project>(_solutionGraph, devicesSelectedState.Device);

            var slotsSelectedState = selectionState as SlotsSelectedState;
            if (slotsSelectedState != null)
                return SolutionGraphExtension.GetParent<Project>(_solutionGraph, slotsSelectedState.Slot);

            var moduleSelectedState = selectionState as ModuleSelectedState;
            if (moduleSelectedState != null)
                return SolutionGraphExtension.GetParent<Project>(_solutionGraph, moduleSelectedState.Module);

            var rackSelectedState = selectionState as RackSelectedState;
            if (rackSelectedState != null)
                return SolutionGraphExtension.GetParent<Project>(_solutionGraph, rackSelectedState.Rack);

            return null;
        }

        /// <summary>
        /// A slot selection returns its slot directly, and module and accessory selections ask
        /// ArticleHelper for the slot holding that article. Any state matching none of these casts
        /// yields null.
        /// </summary>
        public Slot GetSelectedSlot()
        {
            var selectionState = GetCurrentState() as SelectionState;
            if (null == selectionState)
                return null;

            var slotsSelectedState = selectionState as SlotsSelectedState;
            if (slotsSelectedState != null)
                return slotsSelectedState.Slot;

            var moduleSelectedState = selectionState as ModuleSelectedState;
            if (moduleSelectedState != null)
                return ArticleHelper.GetSlot(_solutionGraph, moduleSelectedState.Module);

            var accessorySelectedState = selectionState as AccessorySelectedState;
            if (accessorySelectedState != null)
                return ArticleHelper.GetSlot(_solutionGraph, accessorySelectedState.Accessory);

            return null;
        }

        /// <summary>
        /// Looks up the registered instance of TState and turns a missing one into a
        /// StateAppComponentException that names the type. For example, an unregistered
        /// RackSelectedState throws "invalid state RackSelectedState" rather than letting a
        /// transition be wired to null.
        /// </summary>
        private IState GetStateInternal<TState>() where TState : IState
        {
            var state = GetState<TState>();
            if (Equals(default(TState), state))
            {
                Type stateType = typeof(TState);
                throw new StateAppComponentException($"invalid state {stateType.Name}");
            }
            return state;
        }

        /// <summary>
        /// Logs each state change. For a selection state it appends every selected object that is a
        /// GraphElement, and OfType skips any other objects. A ProjectsSelectedState holding one
        /// element logs "StateChanged (Business) to ProjectsSelectedState: {Type: '…'; Name: '…';
        /// Id: '…'}; ". Non-selection states log only the type name, and a null state logs an empty
        /// name.
        /// </summary>
        private void OnStateChanged(IState state)
        {
            var objectsList = new StringBuilder();

            if (state is SelectionState)
            {
                objectsList.Append(": ");
                foreach (var o in ((SelectionState)state).SelectedObjects.OfType<GraphElement>())
                {
                    objectsList.Append("{" + $"Type: '{o.Type}'; Name: '{o.Name}'; Id: '{o.Id}'"+"}; ");
                }
            }
            _logger.Info($"StateChanged (Business) to {state?.GetType().Name}{objectsList}", this);
        }

        /// <summary>
        /// Adds a transition between two states that is not tied to a message type, unlike the
        /// Transition&lt;T&gt; instances added elsewhere.
        /// </summary>
        private void SetNullTransition(IState sourceState, IState targetState)
        {
            var transition = new NullTransition(sourceState, targetState);
            StateMachine.AddTransition(transition);
        }

        /// <summary>
        /// Requires a parameterless constructor, and each call registers a fresh instance, so
        /// SetStates must list each type only once.
        /// </summary>
        private void SetState<TState>() where TState : IState, new()
        {
            var state = new TState();
            StateMachine.AddState(state);
        }

        /// <summary>
        /// Registers the thirteen state types; a state left out here makes the matching
        /// GetStateInternal call in SetTransitions throw during construction.
        /// </summary>
        private void SetStates()
        {
            SetState<AccessorySelectedState>();
            SetState<ApplicationLoadedState>();
            SetState<CatalogItemSelectedState>();
            SetState<DeviceFamilySelectedState>();
            SetState<DevicesSelectedState>();
            SetState<DeviceTypeSelectedState>();
            SetState<ModuleSelectedState>();
            SetState<ProjectsSelectedState>();
            SetState<RackSelectedState>();
            SetState<SolutionClosedState>();
            SetState<SolutionCreatedState>();
            SetState<SlotsSelectedState>();
            SetState<BusinessWaitingForInputState>();
        }

        /// <summary>
        /// Each SetTransitions call names the target state first and then every state from which
        /// that message type leads there. Every target also lists itself as a source, so a repeated
        /// selection is accepted as a self-transition. SolutionCreatedState never appears as a
        /// source, so the null transition below is its only way out.
        /// </summary>
        private void SetTransitions()
        {
            // initial state
            SetNullTransition(
                GetStateInternal<SolutionCreatedState>(),
                GetStateInternal<BusinessWaitingForInputState>()
            );

            // AccessorySelectedMessage moves to AccessorySelectedState from seven states,
            // including itself; BusinessWaitingForInputState and the device family and device type
            // states are not among them.
            SetTransitions<AccessorySelectedMessage>(
                GetStateInternal<AccessorySelectedState>(),
                GetStateInternal<AccessorySelectedState>(),
                GetStateInternal<ModuleSelectedState>(),
                GetStateInternal<ProjectsSelectedState>(),
                GetStateInternal<DevicesSelectedState>(),
                GetStateInternal<CatalogItemSelectedState>(),
                GetStateInternal<RackSelectedState>(),
                GetStateInternal<SlotsSelectedState>()
            );

            // The trigger that reaches CatalogItemSelectedState is
            // CatalogIdentifiableSelectedMessage.
            SetTransitions<CatalogIdentifiableSelectedMessage>(
                GetStateInternal<CatalogItemSelectedState>(),
                GetStateInternal<CatalogItemSelectedState>(),
                GetStateInternal<DevicesSelectedState>(),
                GetStateInternal<RackSelectedState>(),
                GetStateInternal<SlotsSelectedState>(),
                GetStateInternal<ModuleSelectedState>(),
                GetStateInternal<AccessorySelectedState>()
            );

            SetTransitions<DeviceFamilySelectedMessage>(
                GetStateInternal<DeviceFamilySelectedState>(),
                GetStateInternal<DeviceFamilySelectedState>(),
                GetStateInternal<CatalogItemSelectedState>(),
                GetStateInternal<DeviceTypeSelectedState>(),
                GetStateInternal<DevicesSelectedState>(),
                GetStateInternal<ProjectsSelectedState>(),
                GetStateInternal<SlotsSelectedState>(),
                GetStateInternal<RackSelectedState>(),
                GetStateInternal<ModuleSelectedState>(),
                GetStateInternal<BusinessWaitingForInputState>(),
                GetStateInternal<AccessorySelectedState>()
            );

            SetTransitions<DevicesSelectedMessage>(
                GetStateInternal<DevicesSelectedState>(),
                GetStateInternal<CatalogItemSelectedState>(),
                GetStateInternal<DeviceFamilySelectedState>(),
                GetStateInternal<DeviceTypeSelectedState>(),
                GetStateInternal<DevicesSelectedState>(),
                GetStateInternal<ProjectsSelectedState>(),
                GetStateInternal<RackSelectedState>(),
                GetStateInternal<SlotsSelectedState>(),
                GetStateInternal<BusinessWaitingForInputState>(),
                GetStateInternal<ModuleSelectedState>(),
                GetStateInternal<AccessorySelectedState>()
            );

            SetTransitions<DeviceTypeSelectedMessage>(
                GetStateInternal<DeviceTypeSelectedState>(),
                GetStateInternal<DeviceTypeSelectedState>(),
                GetStateInternal<DeviceFamilySelectedState>(),
                GetStateInternal<DevicesSelectedState>(),
                GetStateInternal<ProjectsSelectedState>(),
                GetStateInternal<SlotsSelectedState>(),
                GetStateInternal<RackSelectedState>()
            );

            SetTransitions<ModuleSelectedMessage>(
                GetStateInternal<ModuleSelectedState>(),
                GetStateInternal<AccessorySelectedState>(),
                GetStateInternal<ModuleSelectedState>(),
                GetStateInternal<ProjectsSelectedState>(),
                GetStateInternal<DevicesSelectedState>(),
                GetStateInternal<CatalogItemSelectedState>(),
                GetStateInternal<RackSelectedState>(),
                GetStateInternal<SlotsSelectedState>(),
                GetStateInternal<BusinessWaitingForInputState>()
            );

            // ProjectsSelectedMessage has the widest source list, covering all eleven states other
            // than SolutionCreatedState and SolutionClosedState. Apart from closing, it is the
            // only way out of ApplicationLoadedState.
            SetTransitions<ProjectsSelectedMessage>(
                GetStateInternal<ProjectsSelectedState>(),
                GetStateInternal<AccessorySelectedState>(),
                GetStateInternal<ApplicationLoadedState>(),
                GetStateInternal<BusinessWaitingForInputState>(),
                GetStateInternal<CatalogItemSelectedState>(),
                GetStateInternal<DeviceFamilySelectedState>(),
                GetStateInternal<DevicesSelectedState>(),
                GetStateInternal<DeviceTypeSelectedState>(),
                GetStateInternal<ModuleSelectedState>(),
                GetStateInternal<ProjectsSelectedState>(),
                GetStateInternal<RackSelectedState>(),
                GetStateInternal<SlotsSelectedState>()
            );

            SetTransitions<RackSelectedMessage>(
                GetStateInternal<RackSelectedState>(),
                GetStateInternal<RackSelectedState>(),
                GetStateInternal<CatalogItemSelectedState>(),
                GetStateInternal<DevicesSelectedState>(),
                GetStateInternal<SlotsSelectedState>(),
                GetStateInternal<ModuleSelectedState>(),
                GetStateInternal<AccessorySelectedState>()
            );

            SetTransitions<SlotsSelectedMessage>(
                GetStateInternal<SlotsSelectedState>(),
                GetStateInternal<AccessorySelectedState>(),
                GetStateInternal<CatalogItemSelectedState>(),
                GetStateInternal<DeviceFamilySelectedState>(),
                GetStateInternal<DevicesSelectedState>(),
                GetStateInternal<ModuleSelectedState>(),
                GetStateInternal<ProjectsSelectedState>(),
                GetStateInternal<RackSelectedState>(),
                GetStateInternal<SlotsSelectedState>()
            );

            SetTransitions<BusinessWaitingForInputMessage>(
                GetStateInternal<BusinessWaitingForInputState>(),
                GetStateInternal<BusinessWaitingForInputState>(),
                GetStateInternal<AccessorySelectedState>(),
                GetStateInternal<CatalogItemSelectedState>(),
                GetStateInternal<DevicesSelectedState>(),
                GetStateInternal<ProjectsSelectedState>(),
                GetStateInternal<SlotsSelectedState>(),
                GetStateInternal<RackSelectedState>(),
                GetStateInternal<ModuleSelectedState>(),
                GetStateInternal<DeviceFamilySelectedState>(),
                GetStateInternal<DeviceTypeSelectedState>()
            );

            // Runs last, after every state is registered and wired, so its loop covers them all.
            // No call above targets SolutionClosedState, so each eligible state gets its closing
            // transition here.
            CreateTransitionsToFinalState();
        }

        /// <summary>
        /// Adds one Transition&lt;TTrigger&gt; per source state, all ending at targetState; an
        /// empty source list adds nothing.
        /// </summary>
        private void SetTransitions<TTrigger>(IState targetState, params IState[] sourceStates)
        {
            foreach (var sourceState in sourceStates)
            {
                var transition = new Transition<TTrigger>(sourceState, targetState);
                StateMachine.AddTransition(transition);
            }
        }
    }
}
