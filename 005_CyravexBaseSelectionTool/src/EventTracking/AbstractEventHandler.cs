/*
 * Turns change-tracking notifications about added and removed objects of type T into statistics
 * calls, and leaves what is recorded to subclasses. The constructor subscribes to five
 * application-state types and attaches this handler, with Filter, to the change-tracking manager.
 * Each notification passes from ObserverSubjectUpdated to ExecuteStatisticsRecording. That step
 * reads the current module name as the source and asks the subclass whether to process the
 * notification. A set of ids whose Add was already seen is shared by these steps, so each id's Add
 * reaches ProcessAdd at most once per handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Cyravex.Base.SelectionTool.Helper;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.State;
using Cyravex.Transaction;

namespace Cyravex.Base.SelectionTool.EventTracking
{
    public abstract class AbstractEventHandler<T> : IObserver where T : class, IBusinessObject
    {
        private readonly IChangeTrackingService _changeTracking;
        /// <summary>
        /// Holds the ids whose Add has been seen. Entries are only added, never removed, so a later
        /// Remove does not let the same id's Add be recorded again.
        /// </summary>
        private readonly HashSet<string> _redoIgnoreSet;

        #region Service references
        private readonly ISolutionGraph _solutionGraph;
        private readonly IStateMachineClientApplication _applicationStateClient;
        private readonly IStatisticsService _statisticsService;

        #endregion


        protected AbstractEventHandler(IChangeTrackingService changeTracking, ISolutionGraph solutionGraph, IStateMachineClientApplication applicationStateClient, IStatisticsService statisticsService)
        {

            _changeTracking = changeTracking;
            _solutionGraph = solutionGraph;
            _applicationStateClient = applicationStateClient;
            _statisticsService = statisticsService;
            _redoIgnoreSet = new HashSet<string>();

            IsSubscribedForApplicationState = false;

            RegisterForStateMachineApplication(_applicationStateClient);
            RegisterInChangeTrackingManager();
        }

        private bool IsSubscribedForApplicationState { get; set; }


        /// <summary>
        /// For each object and action pair, an Add of an unseen id marks the id and calls
        /// ProcessAdd only while processing is on. A Remove calls ProcessRemove while processing is
        /// on. Other actions and unusable pairs are skipped.
        /// </summary>
        private void ExecuteStatisticsRecording(IStatisticsService statisticsService, IEnumerable<IEnumerable<object>> updatedSubjects, string source, bool currentApplicationStateShouldBeProcessed)
        {
            foreach (var updatedSubject in updatedSubjects.Where(subject => subject != null))
            {
                var actionToExecute = GetActionToBeExecuted(updatedSubject);
                if (null == actionToExecute || !actionToExecute.Item1.HasValue)
                {
                    continue;
                }

                switch (actionToExecute.Item1.Value)
                {
                    case NotifyCollectionChangedAction.Add:
                        if (!_redoIgnoreSet.Contains(actionToExecute.Item2.Id))
                        {
                            // The id is marked before the processing flag is checked. So an Add
                            // seen while processing is off is never recorded, even after
                            // processing is switched back on.
                            _redoIgnoreSet.Add(actionToExecute.Item2.Id);
                            if (!currentApplicationStateShouldBeProcessed)
                            {
                                // Inside the switch, continue moves straight on to the next pair
                                // of the foreach.
                                continue;
                            }
                            ProcessAdd(statisticsService, actionToExecute.Item2, source);
                        }
                        break;
                    // Removes are not checked against the ignore set, so every Remove of a T is
                    // passed on while processing is on.
                    case NotifyCollectionChangedAction.Remove:
                        if (currentApplicationStateShouldBeProcessed)
                        {
                            ProcessRemove(statisticsService, actionToExecute.Item2, source);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        protected abstract bool CurrentApplicationStateShouldBeProcessed();


        /// <summary>
        /// Filters the specified sender by a specific type.
        /// </summary>
        /// <param name="subject">The notify collection content (type collection if device, type object if net or projects).</param>
        /// <param name="args">The object itself (list with device and a notifycollechtionchangedevents flag).</param>
        /// <returns></returns>
        protected virtual IEnumerable<IEnumerable<object>> Filter(object subject, object args)
        {
            // Each inner sequence must hold exactly two items: the object and its
            // NotifyCollectionChangedAction. Example: with T = Device, [[device, Add], [other,
            // Remove]], where other is not a Device, yields only the first pair.
            var enumerableCollection = subject as IEnumerable<IEnumerable<object>>;
            if (enumerableCollection != null)
            {
                foreach (IEnumerable<object> enumerable in enumerableCollection)
                {
                    var element = enumerable.ToList();
                    if (element.Count != 2)
                    {
                        // A sequence of any other length yields one null and ends the filter, so
                        // all later entries are dropped.
                        yield return null;
                        break;
                    }

                    if (element[0] is T && (element[1] is NotifyCollectionChangedAction))
                    {
                        yield return element;
                    }
                }
            }
            else
            {
                // Input of any other shape yields a single null rather than an empty sequence.
                yield return null;
            }
        }

        private Tuple<NotifyCollectionChangedAction?, T> GetActionToBeExecuted(IEnumerable<object> updatedSubject)
        {
            var asList = updatedSubject as IList<object> ?? updatedSubject.ToList();
            if (asList.Count != 2)
            {
                return null;
            }

            var device = asList[0] as T;
            if (null == device)
            {
                return null;
            }

            // Adds of ids already in the ignore set return null here, so the Add check in the caller is
            // repeated.
            if (_redoIgnoreSet.Contains(device.Id) && (asList[1] as NotifyCollectionChangedAction?) == NotifyCollectionChangedAction.Add)
            {
                return null;
            }

            // If the second item is not a NotifyCollectionChangedAction, Item1 is null and the
            // caller skips the pair.
            return Tuple.Create(asList[1] as NotifyCollectionChangedAction?, device);
        }

        private string GetExecutingAppModule(ApplicationModuleSelectedState currentApplicationState)
        {
            return currentApplicationState?.AppModule;
        }

        /// <summary>
        /// Returns null when the client is null or its current state is not an
        /// ApplicationModuleSelectedState. That null is passed on as the source.
        /// </summary>
        private string GetSource(IStateMachineClient stateClient)
        {
            var applicationState = stateClient?.GetCurrentState() as ApplicationModuleSelectedState;

            return GetExecutingAppModule(applicationState);
        }

        public void ObserverSubjectUpdated(object sender, object arg)
        {
            var senderArg = sender as IEnumerable<IEnumerable<object>>;

            if (senderArg == null)
                return;

            // this way the source can't be deducted from a statechange, but as well it's not possible to do anything with the handled elements when a state is not the application state
            string source = GetSource(_applicationStateClient);

            // This is evaluated once per notification, so all pairs in one update share the same
            // setting.
            bool currentApplicationStateShouldBeProcessed = CurrentApplicationStateShouldBeProcessed();

            ExecuteStatisticsRecording(_statisticsService, senderArg, source, currentApplicationStateShouldBeProcessed);
        }

        protected abstract void OnApplicationStateChangedInternal(ApplicationModuleSelectedState applicationState);

        /// <summary>
        /// States that are not ApplicationModuleSelectedState are dropped, so subclasses only see
        /// states that carry a module.
        /// </summary>
        private void OnApplicationStateChanged(object state)
        {
            var applicationState = state as ApplicationModuleSelectedState;

            if (null == applicationState)
            {
                return;
            }

            OnApplicationStateChangedInternal(applicationState);
        }

        private void RegisterForStateMachineApplication(IStateMachineClientApplication stateMachineClientApplication)
        {
            if (IsSubscribedForApplicationState)
            {
                return;
            }

            if (null == stateMachineClientApplication)
            {
                return;
            }

            stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnApplicationStateChanged);
            stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(OnApplicationStateChanged);
            stateMachineClientApplication.Subscribe<ModuleInPortalWizardSelectedState>(OnApplicationStateChanged);
            stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnApplicationStateChanged);
            // ApplicationState is subscribed as well, but it reaches subclasses only if it is an
            // ApplicationModuleSelectedState.
            stateMachineClientApplication.Subscribe<ApplicationState>(OnApplicationStateChanged);

            IsSubscribedForApplicationState = true;
        }

        private void RegisterInChangeTrackingManager()
        {
            _changeTracking.Manager.Attach(this, Filter);
            _changeTracking.Manager.RegisterSubject(_solutionGraph);
        }

        /// <summary>
        /// For any id, this is called at most once, and only when
        /// CurrentApplicationStateShouldBeProcessed returned true for that notification.
        /// </summary>
        protected abstract void ProcessAdd(IStatisticsService statisticsService, T businessObject, string source);

        protected abstract void ProcessRemove(IStatisticsService statisticsService, T businessObject, string source);
    }
}
