/*
 * Keeps the navigation view models in step with the application and business state machines,
 * messenger messages and model change notifications. The constructor subscribes to the state
 * machines and messages and attaches to change tracking, then creates the module navigation,
 * solution navigation and portal view models and publishes them. State changes set which modules
 * the module navigation lists, refresh the solution tree and remember the current device. View
 * activation messages switch between portal and project view through _portalActive. Switching to
 * project view selects the partner of the last portal module from _modules, which
 * ModuleExistsTechMessage fills.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.ComponentModel;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.AppComponent;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.Messages;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Program.Navigation.ModuleNavigation.ViewModel;
using Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels;
using Cyravex.SelectionTool.Program.Navigation.SolutionNavigation.Model;
using Cyravex.SelectionTool.Program.Navigation.SolutionNavigation.ViewModel;
using Cyravex.Windows.Prism;
using Cyravex.State;
using Cyravex.Transaction;
using Cyravex.DesignPatterns;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Program.Navigation
{
    /// <summary>
    /// Handles the navigation of the application.
    /// </summary>
    public class NavigationManager : INavigationManager, IObserver
    {
        #region Constructors

        /// <exclude/>
        public NavigationManager(IMessenger messenger, ILogger logger, ISolutionGraph solutionGraph, IProductApplicationService productApplicationService, IChangeTrackingService changeTracking, IAppComponent appComponent)
        {
            _messenger = messenger;
            _logger = logger;
            _solutionGraph = solutionGraph;
            _productApplicationService = productApplicationService;
            _appComponent = appComponent;

            // Attaches as observer so ObserverSubjectUpdated receives model change notifications;
            // the change tracking service itself is not kept in a field.
            changeTracking.Manager.Attach(this);

            // The view model fields used by every state and message handler are assigned only by
            // InitNavigationModules at the end of this sequence, and the handlers dereference them
            // without null checks.
            this.RegistStateMachines();
            this.RegisterMessages();
            this.InitNavigationModules();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Get the module name of a module.
        /// </summary>
        /// <param name="appModule">Module view model with his view attached.</param>
        /// <returns>Module name as string.</returns>
        /// <exception cref="ArgumentException" >appModule does not exist.</exception>
        /// <exception cref="ArgumentNullException" >appModule is null.</exception>
        public string GetModuleName(ViewModelBase appModule)
        {
            if (appModule == null)
            {
                throw new ArgumentNullException("appModule");
            }

            // Searches by reference identity, not equality, and returns the first key whose
            // registered view model is this exact instance, or null when none matches.
            var result = _modules.Where(module => ReferenceEquals(module.Value, appModule)).Select(module => module.Key).FirstOrDefault();
            return result;
        }

        /// <summary>
        /// Get list of module names.
        /// </summary>
        /// <returns>List of module names.</returns>
        public List<string> GetModuleNames()
        {
            // Returns a new list, so modules registered later do not show up in a list already
            // handed out.
            return _modules.Keys.ToList();
        }

        /// <summary>
        /// Gets a module by its name.
        /// </summary>
        /// <param name="appName">The module name.</param>
        /// <returns>The module which is registered by its name.</returns>
        /// <returns>Null if appName is not registered and unknown.</returns>
        /// <exception cref="ArgumentNullException" >appName is null or empty.</exception>
        public ViewModelBase GetViewModelForModule(string appName)
        {
            // An empty name is rejected with the same ArgumentNullException as a null one.
            if (string.IsNullOrEmpty(appName))
            {
                throw new ArgumentNullException("appName");
            }

            // Keys are compared with ordinal string equality; dictionary keys are unique, so at
            // most one key matches and the loop returns on its first pass; no match falls through
            // to null.
            foreach (var key in _modules.Keys.ToList().Where(key => key.Equals(appName)))
            {
                _modules.TryGetValue(key, out ViewModelBase module);
                return module;
            }

            return null;
        }

        /// <summary>
        /// Registers a module for a special type.
        /// </summary>
        /// <param name="appName">The name of the module type.</param>
        /// <param name="appModule">The active module view model.</param>
        /// <exception cref="ArgumentNullException" >appName or appModule is null.</exception>
        public void RegisterModule(string appName, ViewModelBase appModule)
        {
            if (string.IsNullOrEmpty(appName))
            {
                throw new ArgumentNullException("appName");
            }

            if (appModule == null)
            {
                throw new ArgumentNullException("appModule");
            }

            // Dictionary.Add throws ArgumentException when the name is already registered, so a
            // second ModuleExistsTechMessage with the same ModuleId fails instead of replacing the
            // entry.
            _modules.Add(appName, appModule);
        }

        /// <summary>
        /// Checks if the portal is active.
        /// </summary>
        /// <returns/>
        public bool IsPortalActive()
        {
            // The flag is set by OnViewActivatedTechMessage: true after a portal activation, false
            // after a project activation.
            return _portalActive;
        }

        /// <summary>
        /// Initializes all state machines for this component.
        /// </summary>
        private void RegistStateMachines()
        {
            // Both clients come from the service locator, so their registrations must exist before
            // this class is constructed.
            var sl = ServiceLocator.Current;
            this._businessStateClient = sl.GetInstance<IStateMachineClientBusiness>();
            // BusinessStateFilter lets through only the five state types that
            // OnBusinessStateChanged dispatches on.
            this._businessStateClient.Subscribe<IState>(state => OnBusinessStateChanged(state), BusinessStateFilter);

            this._stateMachineClientApplication = sl.GetInstance<IStateMachineClientApplication>();
            // ApplicationStateFilter drops loading, loaded, modules-loaded, closing-on-error and
            // dialog states, so OnApplicationStateChanged sees only the other application states.
            this._stateMachineClientApplication.Subscribe(state => OnApplicationStateChanged(state), ApplicationStateFilter);

            // Only nine module names pass this filter. "WlanDistanceCalculator" passes but matches
            // no case in OnModuleInProjectSelectedState, so it causes no change there.
            this._stateMachineClientApplication.Subscribe((ModuleInProjectSelectedState state) => this.OnModuleInProjectSelectedState(state), (ModuleInProjectSelectedState state) => state.AppModule == "OrderList" || state.AppModule == "ProductSearch" || state.AppModule == "NewDevice" || state.AppModule == "Assistent" || state.AppModule == "Options" || state.AppModule == "LogicalNetworkConfigurator" || state.AppModule == "PhysicalNetworkConfigurator" || state.AppModule == "Dc24VoltConfigurator" || state.AppModule == "WlanDistanceCalculator");

            // No filter here; ApplicationModulesLoadedState is excluded from the general
            // subscription above, so this is the only path that reacts to it.
            this._stateMachineClientApplication.Subscribe((ApplicationModulesLoadedState state) => this.OnApplicationModulesLoadedState(state));
        }

        /// <summary>
        /// Navigates to the application module named in the message.
        /// </summary>
        /// <param name="message">Not changeable event argument.</param>
        private static void OnGotoApplicationModuleMessage(GotoApplicationModuleMessage message)
        {
            // A new command is created for each message and runs with the module name the message
            // carries.
            new NavigateToModuleCommand().Execute(message.ModuleName);
        }

        private void CreateNetworkModuleNamesList(ModuleInProjectSelectedState state)
        {
            // Both network configurators share one module list; when those modules are already
            // available the list is left as is, so switching between the two does not rebuild it.
            var moduleNames = new List<string> { "LogicalNetworkConfigurator", "PhysicalNetworkConfigurator" };
            if (_moduleNavigationProjectViewModel.ModulesAvailable(moduleNames))
            {
                return;
            }

            // Passes the selected configurator name along with the shared two-name list.
            _moduleNavigationProjectViewModel.CreateNewModuleNamesList(moduleNames, null, true, state.AppModule);
        }

        private void CreateNewModules(Device device)
        {
            // Remembers both the device and its type id at the time of the build;
            // IsCurrentDeviceTypeIdChanged checks later changes against this device.
            _currentDevice = device;
            _currentDeviceTypeId = device.DeviceTypeId;

            // The module list is computed from the device and the solution graph by the product
            // application service.
            var modules = _productApplicationService.GetModules(_currentDevice, _solutionGraph);
            _moduleNavigationProjectViewModel.CreateNewModuleNamesList(modules, _currentDevice);
        }

        private bool DoesSelectedObjectInSelectedStateExist()
        {
            // Only rack and slot selections are checked against the graph; any other current state
            // counts as existing.
            IState selectedState = _businessStateClient.GetCurrentState();

            if (selectedState is RackSelectedState)
            {
                var rackSelectedState = selectedState as RackSelectedState;
                return _solutionGraph.ExistsIdentifiable(rackSelectedState.Rack);
            }

            if (selectedState is SlotsSelectedState)
            {
                Slot slotInSelectedState = (selectedState as SlotsSelectedState).Slot;
                // A slot counts as existing when it or its Source is still in the solution graph.
                return _solutionGraph.ExistsIdentifiable(slotInSelectedState) || (slotInSelectedState.Source != null && _solutionGraph.ExistsIdentifiable(slotInSelectedState.Source));
            }

            return true;
        }

        private string GetPartnerProjectApplicationModule(string portalModule)
        {
            // Maps a portal module to the project module shown when switching to project view. For
            // example "DeviceOverview" maps to "ProjectDeviceProperties", while "OrderList" maps
            // to itself. The table is rebuilt on each call.
            string partnerModule = new Dictionary<string, string>
            {
                {PortalModuleNavigationDefaultAppModule, ProjectModuleNavigationDefaultAppModule},
                {"DeviceFamilySelector", ProjectModuleNavigationDefaultAppModule},
                {"DeviceTypeSelector", ProjectModuleNavigationDefaultAppModule},
                {"DeviceCreator", ProjectModuleNavigationDefaultAppModule},
                {"DeviceOverview", ProjectModuleNavigationDefaultAppModule},
                {ProjectModuleNavigationDefaultAppModule, ProjectModuleNavigationDefaultAppModule},
                {"ModularDeviceConfigurator", "ModularDeviceConfigurator"},
                {"OtherDeviceConfigurator", "OtherDeviceConfigurator"},
                {"OrderList", "OrderList"},
                {"ProductSearch", "ProductSearch"},
                {"Help", ProjectModuleNavigationDefaultAppModule},
                {"SolutionLoadSave", ProjectModuleNavigationDefaultAppModule},
                {"WlanDistanceCalculator", ProjectModuleNavigationDefaultAppModule},
                {"NewDevice", ProjectModuleNavigationDefaultAppModule},
                {"Options", ProjectModuleNavigationDefaultAppModule}
            }.GetKeyValue(portalModule);

            // A null lookup result is logged as a warning rather than thrown, and navigation falls
            // back to ProjectDeviceProperties.
            if (partnerModule == null)
            {
                _logger.Warning(new NavigationManagerException("There is no suitable mapping between portal modules and project modules."), this);
                return ProjectModuleNavigationDefaultAppModule;
            }

            return partnerModule;
        }

        private static bool IsConnectionChanged(object sender)
        {
            // The sender is read as a list of change entries, each a sequence whose first element
            // is the changed object; any other sender type yields false.
            var changes = sender as List<IEnumerable<object>>;

            return changes != null && changes.Select(change => change.ToList()).Any(list => list[0] is Connection);
        }

        private bool IsCurrentDeviceSelected()
        {
            // True only when the business state is a device selection whose Device equals the
            // remembered device under the == operator.
            var deviceSelectionState = _businessStateClient.GetCurrentState() as DevicesSelectedState;
            if (deviceSelectionState == null)
            {
                return false;
            }

            return deviceSelectionState.Device == _currentDevice;
        }

        private bool IsCurrentDeviceTypeIdChanged(object sender)
        {
            // Without a remembered device that has a type id, there is no type change to detect.
            if (_currentDevice == null || string.IsNullOrEmpty(_currentDeviceTypeId))
            {
                return false;
            }

            var changes = sender as List<IEnumerable<object>>;
            if (changes == null)
            {
                return false;
            }

            // Each entry is materialized so its elements can be read by index: 0 is the changed
            // object, 1 the collection change arguments.
            foreach (var list in changes.Select(change => change.ToList()))
            {
                var device = list[0] as Device;
                // Entries for any object other than the remembered device instance are skipped.
                if (device == null || device != _currentDevice)
                {
                    continue;
                }

                var notifyCollectionChangedEventArgs = list[1] as NotifyCollectionChangedEventArgs;
                if (notifyCollectionChangedEventArgs != null && notifyCollectionChangedEventArgs.NewItems != null)
                {
                    // NewItems is assumed to hold KeyValuePair<string, object> entries, so any
                    // other item type makes the cast throw. NewItems is null for Reset and Remove
                    // actions, which are skipped.
                    foreach (var pair in notifyCollectionChangedEventArgs.NewItems)
                    {
                        var keyValuePair = (KeyValuePair<string, object>) pair;
                        // Both conditions must hold: adding a "DeviceType" entry, or replacing any
                        // other key, does not count as a type change.
                        if (keyValuePair.Key == "DeviceType" && notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Replace)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets notified, when a subject of an observer was updated.
        /// </summary>
        /// <param name="sender">The sender of the event.  The provided argument can be <b>null</b> or can be passed on.</param>
        /// <param name="arg">The event argument. Can be anything the subject has created, or <b>null</b>.</param>
        public void ObserverSubjectUpdated(object sender, object arg)
        {
            // The three checks run in order and only the first that matches acts. A type change of
            // the current device selects it again when needed, then rebuilds its module list from
            // the new type.
            if (IsCurrentDeviceTypeIdChanged(sender))
            {
                if (!IsCurrentDeviceSelected())
                {
                    _businessStateClient.Process(new DevicesSelectedMessage(this, _currentDevice));
                }
                CreateNewModules(_currentDevice);
                return;
            }

            // When the selected rack or slot has left the graph, the selection falls back to the
            // remembered device.
            if (!DoesSelectedObjectInSelectedStateExist())
            {
                _businessStateClient.Process(new DevicesSelectedMessage(this, _currentDevice));
                return;
            }

            // A connection change refreshes the connection tab of whichever view is showing:
            // module navigation when it is active, otherwise the portal view. Nothing happens
            // while no device is selected.
            if (IsConnectionChanged(sender))
            {
                Device device = _businessStateClient.GetSelectedDevice();
                if (null == device)
                {
                    return;
                }
                if (_moduleNavigationProjectViewModel.IsActive)
                {
                    _moduleNavigationProjectViewModel.UpdateConnectionTab();
                }
                else
                {
                    _portalAppsView.UpdateConnectionTab();
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// An application state is set to application modules loaded.
        /// </summary>
        /// <param name="state">Not changeable event argument.</param>
        private void OnApplicationModulesLoadedState(ApplicationModulesLoadedState state)
        {
            // Portal view initialization waits until the application modules are loaded.
            _portalAppsView.Initialize();
        }

        /// <summary>
        /// An application state is set to application state changed.
        /// </summary>
        /// <param name="state">Not changeable event argument.</param>
        private void OnApplicationStateChanged(IState state)
        {
            // The previous module is announced as unselected on every state that passes
            // ApplicationStateFilter, before the new state is examined.
            if (_previousApplicationModule != null)
            {
                _messenger.Publish(new AppModuleUnselectedTechMessage(this, _previousApplicationModule));
            }

            var moduleSelectedstate = state as ApplicationModuleSelectedState;
            if (null != moduleSelectedstate)
            {
                // Stored so that the next accepted state change can announce this module as
                // unselected.
                _previousApplicationModule = ((ApplicationModuleSelectedState) state).AppModule;

                // Module names without a case only update _previousApplicationModule.
                switch (moduleSelectedstate.AppModule)
                {
                    case "OrderList":
                        // Moves the business state to waiting for input unless it is already
                        // there. Clearing _currentDevice makes the next single device selection
                        // rebuild modules, because OnChangedToDevicesSelectedState compares
                        // against it.
                        if (!(_businessStateClient.GetCurrentState() is BusinessWaitingForInputState))
                        {
                            _businessStateClient.Process(new BusinessWaitingForInputMessage(this));
                        }

                        _currentDevice = null;
                        _solutionNavigationProjectViewModel.IsOrderListSelected = true;
                        break;

                    case "ProductSearch":
                    case "NewDevice":
                    case "Assistent":
                    case "Options":
                        // Clearing the device means any device selected afterwards gets a fresh
                        // module list.
                        _currentDevice = null;
                        break;

                    case "LogicalNetworkConfigurator":
                    case "PhysicalNetworkConfigurator":
                    case "Dc24VoltConfigurator":
                        _currentDevice = null;
                        _solutionNavigationProjectViewModel.IsNetworkConfiguratorSelected = true;
                        break;
                }
            }
        }

        /// <summary>
        /// A business state is set to another state.
        /// </summary>
        /// <param name="state">Not changeable event argument.</param>
        private void OnBusinessStateChanged(IState state)
        {
            // Dispatches on the state's runtime type; the five branches match the types
            // BusinessStateFilter admits.
            if (state is ProjectsSelectedState)
            {
                this.OnChangedToProjectsSelectedState(state as ProjectsSelectedState);
            }
            else if (state is DevicesSelectedState)
            {
                this.OnChangedToDevicesSelectedState(state as DevicesSelectedState);
            }
            else if (state is SolutionCreatedState)
            {
                this.OnChangedToSolutionCreatedState();
            }
            else if (state is BusinessWaitingForInputState)
            {
                this.OnChangedToBusinessWaitingForInputState();
            }
            else if (state is SolutionClosedState)
            {
                this.OnChangedToSolutionClosedState();
            }
        }

        private void OnChangedToBusinessWaitingForInputState()
        {
            // The module list is reset on every entry into the waiting state, whether or not a
            // selection follows.
            _moduleNavigationProjectViewModel.Reset();

            // Auto-selection runs only right after a solution was created, while project module
            // navigation is active and the selection command exists.
            if (_solutionNavigationProjectViewModel.ItemSelectedCommand != null && _solutionWasJustCreated && _moduleNavigationProjectViewModel.IsActive)
            {
                _solutionNavigationProjectViewModel.RefreshNavigationTree();

                // Picks the project with the smallest SortName among the children of all top-level
                // items. For example, with children projects "B" and "A" under one solution, "A"
                // is selected. Without a project, the first top-level SolutionViewModel is
                // selected.
                var level0 = _solutionNavigationProjectViewModel.NavigationItemViewModels.OrderBy(item => item.SortName);
                var level1 = level0.SelectMany(item => item.Children).OrderBy(item => item.SortName);
                var project = level1.OfType<ProjectViewModel>().OrderBy(item => item.SortName).FirstOrDefault();
                var solution = level0.OfType<SolutionViewModel>().FirstOrDefault();

                if (project != null)
                {
                    // Execute returns a task and Wait blocks until the selection has been applied.
                    _solutionNavigationProjectViewModel.ItemSelectedCommand.Execute(project).Wait();
                }
                else if (solution != null)
                {
                    _solutionNavigationProjectViewModel.ItemSelectedCommand.Execute(solution).Wait();
                }
            }

            // The flag is cleared on every path, so auto-selection happens at most once per
            // created solution.
            _solutionWasJustCreated = false;
        }

        private void OnChangedToDevicesSelectedState(DevicesSelectedState deviceSelected)
        {
            // A multi-selection leaves the current module list unchanged.
            if (!deviceSelected.IsSingleSelection)
            {
                return;
            }

            // Compares by Id, not by reference, unlike IsCurrentDeviceSelected. Reselecting the
            // same device keeps its modules and only clears the solution-created flag.
            if (null == _currentDevice || deviceSelected.Device.Id != _currentDevice.Id)
            {
                CreateNewModules(deviceSelected.Device);
            }
            else
            {
                _solutionWasJustCreated = false;
            }
        }

        private void OnChangedToProjectsSelectedState(ProjectsSelectedState projectSelected)
        {
            if (!projectSelected.IsSingleSelection)
            {
                return;
            }

            // A project selection shows only the default ProjectDeviceProperties module, built for
            // that project.
            _currentDevice = null;
            _moduleNavigationProjectViewModel.CreateNewModuleNamesList(new List<string> { ProjectModuleNavigationDefaultAppModule }, projectSelected.Project);

            _solutionNavigationProjectViewModel.SelectItemsFromBusinessState();

            // In portal view the application state machine is also moved to the "Projects" portal
            // module.
            if (!this._portalActive)
                return;

            this._stateMachineClientApplication.Process(new PortalModuleSelectedTechMessage(this, "Projects"));
        }

        private void OnChangedToSolutionClosedState()
        {
            // Closing the solution forgets the device, empties the module list, refreshes the tree
            // and drops the solution-created flag.
            _currentDevice = null;
            _moduleNavigationProjectViewModel.Reset();
            _solutionNavigationProjectViewModel.RefreshNavigationTree();
            _solutionWasJustCreated = false;
        }

        private void OnChangedToSolutionCreatedState()
        {
            _solutionNavigationProjectViewModel.RefreshNavigationTree();
            // The flag is consumed by the next BusinessWaitingForInputState, which then
            // auto-selects a project or the solution.
            _solutionWasJustCreated = true;
        }

        /// <summary>
        /// A device has been created.
        /// </summary>
        /// <param name="message">Not changeable event argument.</param>
        private void OnDeviceCreatedMessage(IdentifiableMessage message)
        {
            // The subscription filter already limits this handler to DevicesCreatedMessage, so the
            // guard only returns for any other message.
            var created = message as DevicesCreatedMessage;
            if (null == created)
            {
                return;
            }

            // The default choice is the first module item; only the first created device's type is
            // examined.
            var module = _moduleNavigationProjectViewModel.ModuleItems.FirstOrDefault();

            var deviceType = created.Devices.FirstOrDefault()?.DeviceTypeId;

            // For a type id in DeviceTypes.Sirius.All, a module with ModuleNameId
            // "SiriusConfigurator" is preferred when one is listed.
            if (DeviceTypes.Sirius.All.Contains(deviceType))
            {
                var siriusConfigurator = _moduleNavigationProjectViewModel.ModuleItems.OfType<ModuleViewModelBase>().FirstOrDefault(m => m.ModuleNameId == "SiriusConfigurator");
                if (siriusConfigurator != null)
                {
                    module = siriusConfigurator;
                }
            }

            // With no module items at all, the current selection stays as it is.
            if (module != null)
            {
                _moduleNavigationProjectViewModel.SelectedModule = module;
            }
        }

        private void OnModuleExistsTechMessage(ModuleExistsTechMessage message)
        {
            // Messages without a module are ignored. The view model must derive from
            // ViewModelBase, otherwise the as-cast yields null and RegisterModule throws
            // ArgumentNullException.
            if (null == message?.Module)
            {
                return;
            }

            this.RegisterModule(message.Module.ModuleId, message.Module.ViewModel as ViewModelBase);
        }

        private void OnModuleInProjectSelectedState(ModuleInProjectSelectedState state)
        {
            if (null == state)
            {
                return;
            }

            // Each case lists a single module. ProductSearch, OrderList, the network configurators
            // and Dc24VoltConfigurator first move the business state to waiting for input;
            // NewDevice, Assistent and Options do not.
            switch (state.AppModule)
            {
                case "ProductSearch":
                    if (!(_businessStateClient.GetCurrentState() is BusinessWaitingForInputState))
                    {
                        _businessStateClient.Process(new BusinessWaitingForInputMessage(this));
                    }

                    _moduleNavigationProjectViewModel.CreateNewModuleNamesList(new[] { "ProductSearch" }, null, true, null);
                    break;

                case "NewDevice":
                    _moduleNavigationProjectViewModel.CreateNewModuleNamesList(new[] { "NewDevice" }, null, true, null);
                    break;

                case "Assistent":
                    _moduleNavigationProjectViewModel.CreateNewModuleNamesList(new[] { "Assistent" }, null, true, null);
                    break;

                case "Options":
                    _moduleNavigationProjectViewModel.CreateNewModuleNamesList(new[] { "Options" }, null, true, null);
                    break;

                case "OrderList":
                    if (!(_businessStateClient.GetCurrentState() is BusinessWaitingForInputState))
                    {
                        _businessStateClient.Process(new BusinessWaitingForInputMessage(this));
                    }

                    _moduleNavigationProjectViewModel.CreateNewModuleNamesList(new[] { "OrderList" }, null, true, null);
                    break;

                case "LogicalNetworkConfigurator":
                case "PhysicalNetworkConfigurator":
                    if (!(_businessStateClient.GetCurrentState() is BusinessWaitingForInputState))
                    {
                        _businessStateClient.Process(new BusinessWaitingForInputMessage(this));
                    }

                    CreateNetworkModuleNamesList(state);
                    break;
                case "Dc24VoltConfigurator":
                    if (!(_businessStateClient.GetCurrentState() is BusinessWaitingForInputState))
                    {
                        _businessStateClient.Process(new BusinessWaitingForInputMessage(this));
                    }

                    _moduleNavigationProjectViewModel.CreateNewModuleNamesList(new[] { "Dc24VoltConfigurator" }, null, true, state.AppModule);
                    break;
            }
        }

        /// <summary>
        /// A solution has been created.
        /// </summary>
        /// <param name="message">Not changeable event argument.</param>
        private void OnSolutionCreatedMessage(IdentifiableMessage message)
        {
            // Unlike the other handlers, invalid input here throws NavigationManagerException
            // instead of being ignored.
            if (null == message)
            {
                throw new NavigationManagerException("message is null");
            }

            var created = message as SolutionCreatedMessage;

            if (null == created)
            {
                throw new NavigationManagerException("message has not the type SolutionCreatedMessage.");
            }

            if (null == created.Solution)
            {
                throw new NavigationManagerException("solution in message is null.");
            }

            // Only refreshes the tree; the solution-created flag is set by
            // OnChangedToSolutionCreatedState.
            _solutionNavigationProjectViewModel.RefreshNavigationTree();
        }

        private void OnSwitchViewTechMessage(SwitchViewTechMessage message)
        {
            // Toggles the view: a portal module state publishes a project activation and a project
            // module state a portal activation. Both messages come back to
            // OnViewActivatedTechMessage; any other state does nothing.
            var currentState = this._stateMachineClientApplication.GetCurrentState();

            if (currentState is ModuleInPortalSelectedState)
            {
                _messenger.Publish(new ProjectViewActivatedTechMessage(this));
            }
            else if (currentState is ModuleInProjectSelectedState)
            {
                _messenger.Publish(new PortalViewActivatedTechMessage(this));
            }
        }

        /// <summary>
        /// An event has signaled a changed view.
        /// </summary>
        /// <param name="message">Not changeable event argument.</param>
        private void OnViewActivatedTechMessage(ViewActivatedTechMessage message)
        {
            if (null == message)
            {
                throw new ArgumentNullException("message");
            }

            // Portal activation deactivates module navigation and sets the portal flag without
            // checking any state.
            if (message is PortalViewActivatedTechMessage)
            {
                _moduleNavigationProjectViewModel.Deactivate();
                _portalActive = true;
            }
            else
            {
                // Project activation requires the current application state to be an
                // ApplicationState; otherwise it throws.
                var currentState = _stateMachineClientApplication.GetCurrentState() as ApplicationState;
                if (null == currentState)
                {
                    throw new NavigationManagerException("Current application state is null.");
                }

                string currentAppModuleName = null;

                var applicationState = currentState as ApplicationModuleSelectedState;

                if (null != applicationState)
                {
                    currentAppModuleName = applicationState.AppModule;
                }

                // The flag and module navigation are switched before the FinalState check, so they
                // change even when the method returns early.
                _portalActive = false;
                _moduleNavigationProjectViewModel.Activate();

                // While the business state is final, no file command runs and the tree selection
                // is not synced.
                if (_businessStateClient.GetCurrentState() is FinalState)
                {
                    return;
                }

                // On the first activation after loading, a new file is created, then the path from
                // _appComponent.StartArgTiaPath is opened as the current file when given.
                if (currentState is ApplicationLoadedState)
                {
                    new FileNewCommand().Execute(null);

                    var openFileName = this._appComponent.StartArgTiaPath;

                    if (!string.IsNullOrEmpty(openFileName))
                    {
                        new FileOpenCommand() { FilePath = openFileName, ApplyAsCurrentFile = true }.Execute(null);
                    }
                }
                else
                {
                    // Otherwise the project module paired with the last portal module is selected.
                    // An unregistered partner makes GetViewModelForModule return null, and that
                    // null is assigned as the selected module.
                    if (currentAppModuleName != null)
                    {
                        var partnerModuleName = GetPartnerProjectApplicationModule(currentAppModuleName);
                        _moduleNavigationProjectViewModel.SelectedModule = GetViewModelForModule(partnerModuleName);
                    }
                }

                // Brings the solution tree selection in line with the business state after the
                // switch.
                _solutionNavigationProjectViewModel.SelectItemsFromBusinessState();
            }
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Registers for observing messages from other components.
        /// </summary>
        private void RegisterMessages()
        {
            // Both activation messages go to one handler, which tells them apart by runtime type.
            _messenger.Subscribe<ProjectViewActivatedTechMessage>(OnViewActivatedTechMessage);
            _messenger.Subscribe<PortalViewActivatedTechMessage>(OnViewActivatedTechMessage);
            _messenger.Subscribe<SwitchViewTechMessage>(OnSwitchViewTechMessage);
            // IdentifiableMessage is subscribed twice, each with a filter, so each handler
            // receives only its own message subtype.
            _messenger.Subscribe<IdentifiableMessage>(OnSolutionCreatedMessage, message => message is SolutionCreatedMessage);
            _messenger.Subscribe<ModuleExistsTechMessage>(OnModuleExistsTechMessage);
            _messenger.Subscribe<IdentifiableMessage>(OnDeviceCreatedMessage, message => message is DevicesCreatedMessage);
            _messenger.Subscribe<GotoApplicationModuleMessage>(OnGotoApplicationModuleMessage);
        }

        /// <summary>
        /// Creates the navigation view models and announces them to other components.
        /// </summary>
        private void InitNavigationModules()
        {
            // The model is only handed to the solution navigation view model and not kept here.
            var solutionNavigationModel = new SolutionNavigationModel();

            _moduleNavigationProjectViewModel = new ModuleNavigationProjectViewModel(this);
            // Each view model is published with a fixed string key so other components can pick it
            // up.
            _messenger.Publish(new NavigationTechMessage(this, _moduleNavigationProjectViewModel, "ModuleNavigationViewModel"));

            _solutionNavigationProjectViewModel = new SolutionNavigationProjectViewModel(solutionNavigationModel);
            _messenger.Publish(new NavigationTechMessage(this, _solutionNavigationProjectViewModel, "SolutionNavigationViewModel"));

            _portalAppsView = new MasterViewModel();
            _messenger.Publish(new NavigationTechMessage(this, _portalAppsView, "PortalView"));
        }

        #endregion
        #region Attributes

        public const string PortalModuleNavigationDefaultAppModule = "PortalStartModule";
        public const string ProjectModuleNavigationDefaultAppModule = "ProjectDeviceProperties";
        /// <summary>
        /// Module view models keyed by module id, filled through RegisterModule, mainly from
        /// ModuleExistsTechMessage.
        /// </summary>
        private readonly Dictionary<string, ViewModelBase> _modules = new Dictionary<string, ViewModelBase>();
        private readonly IAppComponent _appComponent;
        private readonly ILogger _logger;
        private readonly IMessenger _messenger;
        private readonly IProductApplicationService _productApplicationService;
        private readonly ISolutionGraph _solutionGraph;
        private IStateMachineClientBusiness _businessStateClient;
        /// <summary>
        /// Device whose modules are listed; null after a project selection, a solution close or
        /// selecting one of several application modules.
        /// </summary>
        private Device _currentDevice;

        /// <summary>
        /// Type id captured when the module list was built for _currentDevice.
        /// </summary>
        private string _currentDeviceTypeId;
        private ModuleNavigationProjectViewModel _moduleNavigationProjectViewModel;
        private MasterViewModel _portalAppsView;
        /// <summary>
        /// Last module name from an ApplicationModuleSelectedState; never cleared.
        /// </summary>
        private string _previousApplicationModule;
        private SolutionNavigationProjectViewModel _solutionNavigationProjectViewModel;
        /// <summary>
        /// Set when a solution is created; cleared by the next waiting-for-input state, a solution
        /// close or reselecting the same device.
        /// </summary>
        private bool _solutionWasJustCreated;
        private IStateMachineClientApplication _stateMachineClientApplication;
        /// <summary>
        /// True between a portal activation and the next project activation.
        /// </summary>
        private bool _portalActive;
        #endregion
        /// <summary>
        /// Each access returns a new delegate; it rejects the loading and closing states handled
        /// elsewhere or not at all.
        /// </summary>
        private static Predicate<IState> ApplicationStateFilter => state => (!(state is ApplicationModulesLoadedState) && !(state is ApplicationLoadingState) && !(state is ApplicationLoadedState) && !(state is ApplicationClosingOnErrorState) && !(state is ModuleInDialogSelectedState));

        /// <summary>
        /// Admits exactly the states that OnBusinessStateChanged dispatches on.
        /// </summary>
        private static Predicate<IState> BusinessStateFilter => state => (state is ProjectsSelectedState || state is DevicesSelectedState || state is BusinessWaitingForInputState || state is SolutionClosedState || state is SolutionCreatedState);
    }
}
