/*
 * Builds and drives the application-level state machine of the selection tool: it registers twelve
 * state instances, wires the triggered transitions between them, then hooks messenger messages and
 * its own state changes before the first Process call. Messenger handlers turn outside events into
 * trigger messages for this machine, and every state change is logged. Transitions from the portal
 * or wizard state into the project state also run an action. That action reads the business-level
 * state machine through the service locator and may push a project selection into it.
 */
using System;
using System.Linq;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;
using Cyravex.State;

namespace Cyravex.SelectionTool.Program.State.App {
    public class StateMachineClientApplication : StateMachineClient, IStateMachineClientApplication {
        private readonly ILogger _logger;
        /// <summary>
        /// Only OnSwitchViewToProjectView uses this, to find the parent Project of the first
        /// selected object when none of the selected objects is itself a Project.
        /// </summary>
        private readonly ISolutionGraph _solutionGraph;

        public StateMachineClientApplication(ILogger logger, ISolutionGraph solutionGraph, IMessenger messenger)
            : base(logger) {
            _logger = logger;
            _solutionGraph = solutionGraph;

            // SetStates must run before SetTransitions, because each transition looks up its
            // states through GetStateInternal, which throws for a state type not registered yet.
            this.SetStates();
            this.SetTransitions();

            // Subscribing only after states and transitions exist means a handler's Process call
            // always finds the full transition table.
            messenger.Subscribe<FileOpenTechMessage>(OnFileOpen);
            messenger.Subscribe<SolutionClosedMessage>(OnSolutionClosed);
            // The predicate accepts every state, so every change reaches OnStateChanged and is
            // logged.
            Subscribe<IState>(OnStateChanged, s => true);
            // Called with no trigger message; of the transitions set here, only the NullTransition
            // from InitialState to ApplicationLoadingState is defined without a trigger type.
            Process();
        }

        /// <summary>
        /// Removes only the state-change handler added in the constructor.
        /// </summary>
        public void Dispose() {
            Unsubscribe<IState>(OnStateChanged);
        }


        /// <summary>
        /// Looks up the registered instance for TState and compares it with default(TState), which
        /// is null for a reference-type state. A state missing from SetStates fails here with a
        /// message such as "invalid state FinalState".
        /// </summary>
        private IState GetStateInternal<TState>() where TState : IState {
            var state = GetState<TState>();
            if (Equals(default(TState), state)) {
                var type = typeof(TState);
                throw new StateAppComponentException(string.Format("invalid state {0}", type.Name));
            }
            return state;
        }


        private void OnFileOpen(FileOpenTechMessage message) {
            var currentState = GetCurrentState();

            // Reacts only while a portal module is selected; the portal trigger's table maps
            // ModuleInPortalSelectedState back onto itself, so the machine re-enters that state.
            // In every other state the file-open message is ignored.
            if (currentState is ModuleInPortalSelectedState)
                Process(new PortalModuleSelectedTechMessage(this, "Projects"));
        }


        private void OnSolutionClosed(SolutionClosedMessage message) {
            // This trigger has sources only in the waiting, loaded, project, dialog, portal and
            // wizard states. In loading, closing or final states no transition for it is defined
            // here.
            Process(new ApplicationWaitingForInputMessage(this));
        }


        private void OnStateChanged(IState state) {
            var additionalInfo = string.Empty;

            // ApplicationModuleSelectedState is not among the states registered in SetStates; the
            // extra text is added only when such a state is reported. In that case it appends ": "
            // plus the module, giving a line like "StateChanged (Application) to
            // ApplicationModuleSelectedState: X".
            if (state is ApplicationModuleSelectedState)
                additionalInfo += string.Format(": {0}", (((ApplicationModuleSelectedState) state).AppModule));

            // The null-conditional keeps a null state from throwing; it is logged with an empty
            // type name.
            _logger.Info(string.Format("StateChanged (Application) to {0}{1}", state?.GetType().Name, additionalInfo), this);
        }


        /// <summary>
        /// Runs as the action of the portal-to-project and wizard-to-project transitions. It acts
        /// on the business-level machine, not on this one.
        /// </summary>
        private void OnSwitchViewToProjectView() {
            var mainStateMachineClient = ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>();

            if(mainStateMachineClient == null)
                return;

            var currentState = mainStateMachineClient.GetCurrentState();

            // Only a business state of device family or device type selected leads to a project
            // selection; any other state leaves the business machine untouched.
            if (currentState is DeviceFamilySelectedState ||
                currentState is DeviceTypeSelectedState) {
                var state = currentState as SelectionState;

                // Prefers a Project among the selected objects, else asks the solution graph for
                // the parent Project of the first selected object. If the selection is empty and
                // holds no Project, First() throws InvalidOperationException.
                var project = state.SelectedObjects.OfType<Project>().FirstOrDefault()
                              ?? _solutionGraph.GetParent<Project>(state.SelectedObjects.First());

                // No message is sent when neither lookup yields a project.
                if (null != project)
                    mainStateMachineClient.Process(new ProjectsSelectedMessage(this, project));
            }
        }


        private void SetActionTransition<TTrigger>(IState sourceState, IState targetState, Action action) {
            var transition = new ActionTransition<TTrigger>(sourceState, targetState, action);
            StateMachine.AddTransition(transition);
        }


        private void SetNullTransition(IState sourceState, IState targetState) {
            var transition = new NullTransition(sourceState, targetState);
            StateMachine.AddTransition(transition);
        }


        /// <summary>
        /// Each call creates a fresh state instance through the parameterless constructor;
        /// GetStateInternal later returns that same instance for use in transitions.
        /// </summary>
        private void SetState<TState>() where TState : IState, new() {
            var state = new TState();
            StateMachine.AddState(state);
        }


        private void SetStates() {
            SetState<ApplicationClosingOnErrorState>();
            SetState<ApplicationClosingState>();
            SetState<ApplicationLoadedState>();
            SetState<ApplicationLoadingState>();
            SetState<ApplicationModulesLoadedState>();
            SetState<ApplicationWaitingForInputState>();
            SetState<FinalState>();
            SetState<InitialState>();
            SetState<ModuleInDialogSelectedState>();
            SetState<ModuleInPortalSelectedState>();
            SetState<ModuleInPortalWizardSelectedState>();
            SetState<ModuleInProjectSelectedState>();
        }


        private void SetTransitions() {

            // The entry transition, fired without a trigger message, leaves InitialState for
            // ApplicationLoadingState.
            SetNullTransition(GetStateInternal<InitialState>(),
                              GetStateInternal<ApplicationLoadingState>());

            // The same trigger is registered below for other sources without an action. Only
            // leaving the portal or wizard states runs OnSwitchViewToProjectView.
            SetActionTransition<ProjectModuleSelectedTechMessage>(GetStateInternal<ModuleInPortalSelectedState>(),
                                                                  GetStateInternal<ModuleInProjectSelectedState>(),
                                                                  OnSwitchViewToProjectView);

            SetActionTransition<ProjectModuleSelectedTechMessage>(GetStateInternal<ModuleInPortalWizardSelectedState>(),
                                                                  GetStateInternal<ModuleInProjectSelectedState>(),
                                                                  OnSwitchViewToProjectView);

            // Startup chain: this message moves loading to modules-loaded, and
            // ApplicationLoadedTechMessage then moves modules-loaded to loaded.
            SetTransitions<ApplicationModulesLoadedTechMessage>(GetStateInternal<ApplicationModulesLoadedState>(),
                                                                GetStateInternal<ApplicationLoadingState>());

            SetTransitions<ApplicationLoadedTechMessage>(GetStateInternal<ApplicationLoadedState>(),
                                                         GetStateInternal<ApplicationModulesLoadedState>());

            // Normal closing starts only from the waiting-for-input and module-selected states,
            // not from loading or loaded.
            SetTransitions<ApplicationClosingTechMessage>(GetStateInternal<ApplicationClosingState>(),
                                                          GetStateInternal<ModuleInDialogSelectedState>(),
                                                          GetStateInternal<ApplicationWaitingForInputState>(),
                                                          GetStateInternal<ModuleInPortalSelectedState>(),
                                                          GetStateInternal<ModuleInProjectSelectedState>(),
                                                          GetStateInternal<ModuleInPortalWizardSelectedState>());

            // Error closing is reachable from every loading, loaded, module-selected and closing
            // state. The exceptions are waiting-for-input, initial, final and the error state
            // itself.
            SetTransitions<ApplicationClosingOnErrorTechMessage>(GetStateInternal<ApplicationClosingOnErrorState>(),
                                                                 GetStateInternal<ApplicationModulesLoadedState>(),
                                                                 GetStateInternal<ApplicationLoadingState>(),
                                                                 GetStateInternal<ApplicationLoadedState>(),
                                                                 GetStateInternal<ModuleInDialogSelectedState>(),
                                                                 GetStateInternal<ModuleInPortalSelectedState>(),
                                                                 GetStateInternal<ModuleInProjectSelectedState>(),
                                                                 GetStateInternal<ModuleInPortalWizardSelectedState>(),
                                                                 GetStateInternal<ApplicationClosingState>());

            // Includes waiting-for-input as its own source, so the message is accepted again while
            // already waiting.
            SetTransitions<ApplicationWaitingForInputMessage>(GetStateInternal<ApplicationWaitingForInputState>(),
                                                              GetStateInternal<ApplicationWaitingForInputState>(),
                                                              GetStateInternal<ApplicationLoadedState>(),
                                                              GetStateInternal<ModuleInProjectSelectedState>(),
                                                              GetStateInternal<ModuleInDialogSelectedState>(),
                                                              GetStateInternal<ModuleInPortalSelectedState>(),
                                                              GetStateInternal<ModuleInPortalWizardSelectedState>());

            // Lists ApplicationClosingState as a source, so a dialog selection during normal
            // closing moves the machine back to the dialog state.
            SetTransitions<DialogModuleSelectedTechMessage>(GetStateInternal<ModuleInDialogSelectedState>(),
                                                            GetStateInternal<ModuleInDialogSelectedState>(),
                                                            GetStateInternal<ModuleInPortalSelectedState>(),
                                                            GetStateInternal<ModuleInProjectSelectedState>(),
                                                            GetStateInternal<ApplicationLoadedState>(),
                                                            GetStateInternal<ApplicationWaitingForInputState>(),
                                                            GetStateInternal<ApplicationClosingState>(),
                                                            GetStateInternal<ModuleInPortalWizardSelectedState>());

            SetTransitions<PortalModuleSelectedTechMessage>(GetStateInternal<ModuleInPortalSelectedState>(),
                                                            GetStateInternal<ModuleInDialogSelectedState>(),
                                                            GetStateInternal<ModuleInPortalSelectedState>(),
                                                            GetStateInternal<ModuleInProjectSelectedState>(),
                                                            GetStateInternal<ModuleInPortalWizardSelectedState>(),
                                                            GetStateInternal<ApplicationLoadedState>(),
                                                            GetStateInternal<ApplicationClosingState>(),
                                                            GetStateInternal<ApplicationWaitingForInputState>());

            // The portal and wizard sources are left out here because the action transitions above
            // already cover them for this trigger.
            SetTransitions<ProjectModuleSelectedTechMessage>(GetStateInternal<ModuleInProjectSelectedState>(),
                                                             GetStateInternal<ModuleInProjectSelectedState>(),
                                                             GetStateInternal<ModuleInDialogSelectedState>(),
                                                             GetStateInternal<ApplicationLoadedState>(),
                                                             GetStateInternal<ApplicationClosingState>(),
                                                             GetStateInternal<ApplicationWaitingForInputState>());

            // The wizard state is not reachable directly from the project or loaded states.
            SetTransitions<WizardModuleSelectedTechMessage>(GetStateInternal<ModuleInPortalWizardSelectedState>(),
                                                            GetStateInternal<ModuleInPortalWizardSelectedState>(),
                                                            GetStateInternal<ModuleInDialogSelectedState>(),
                                                            GetStateInternal<ModuleInPortalSelectedState>(),
                                                            GetStateInternal<ApplicationWaitingForInputState>(),
                                                            GetStateInternal<ApplicationClosingState>());

            // FinalState is entered only from the two closing states.
            SetTransitions<ApplicationClosedTechMessage>(GetStateInternal<FinalState>(),
                                                         GetStateInternal<ApplicationClosingState>(),
                                                         GetStateInternal<ApplicationClosingOnErrorState>());
        }


        /// <summary>
        /// Target comes first, then any number of source states, each getting its own transition
        /// with the same trigger. An empty source list adds nothing.
        /// </summary>
        private void SetTransitions<TTrigger>(IState targetState, params IState[] sourceStates) {
            foreach (var sourceState in sourceStates) {
                var transition = new Transition<TTrigger>(sourceState, targetState);
                StateMachine.AddTransition(transition);
            }
        }
    }
}
