/*
 * Backs the portal navigation view, which is a list of application items plus the module shown for
 * the selected item. Initialize must run first: it resolves the services from the service locator,
 * subscribes to the mall-connection, module-state, portal-activation and update-progress events,
 * and fills AppItems in a fixed order with the start item first. When the portal is activated, the
 * current application module is mapped to its portal counterpart and a project is created if none
 * exists. The state machine then answers with a module-selected state, which picks the matching
 * item and sets CurrentAppModule. Dispose detaches the handlers and disposes the owned children.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.Models;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections.Generic;
using Cyravex.DesignPatterns;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Platform.Siemens.Update;
using Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels
{
    public class MasterViewModel : ViewModelBase
    {
        #region fields

        /// <summary>
        /// Created lazily by AppItems; Dispose disposes every item and sets this back to null, so a
        /// later read of AppItems yields a new empty collection.
        /// </summary>
        private ObservableCollection<AppItemViewModel> _appItems;
        private IStateMachineClientApplication _applicationStateClient;
        private IAppSettings _appSettings;
        private IStateMachineClientBusiness _businessStateClient;
        private ICommercialService _commercialService;
        private ViewModelBase _currentAppModule;
        private IEditionsService _editionsService;
        private IMallLoginPresenter _loginPresenter;
        private IMessenger _messenger;
        private INavigationManager _navigationManager;
        private PortalCommandsViewModel _portalCommands;
        private string _searchInput;
        private IShareProjectPresenter _shareProjectPresenter;
        private ISolutionGraph _solutionGraph;

        /// <summary>
        /// Update progress events are the only source for _isUpdateAvailable.
        /// </summary>
        private IUpdateService _updateService;
        /// <summary>
        /// Only OnUpdateProgress sets this, and only to true; nothing in this class sets it back to
        /// false.
        /// </summary>
        private  bool _isUpdateAvailable;

        #endregion fields

        #region properties

        public bool IsUpdateAvailable
        {
            get
            {
                return _isUpdateAvailable;
            }
            set
            {
                // Skipping equal values avoids raising PropertyChanged when repeated progress
                // events report the same result.
                if (_isUpdateAvailable == value)
                {
                    return;
                }

                _isUpdateAvailable = value;
                RaisePropertyChanged(() => IsUpdateAvailable);
            }
        }

        public ObservableCollection<AppItemViewModel> AppItems
        {
            get
            {
                return _appItems ?? (_appItems = new ObservableCollection<AppItemViewModel>());
            }
        }

        /// <summary>
        /// Gets or sets the current application module.
        /// </summary>
        /// <value>
        /// The current application module.
        /// </value>
        public ViewModelBase CurrentAppModule
        {
            get { return _currentAppModule; }
            // Unlike IsUpdateAvailable, this setter has no equality check, so assigning the same
            // module still raises PropertyChanged and rebinds the view.
            set
            {
                // Important: Don't create a new instance of the view model.
                // Otherwise it can be a memory leak.
                _currentAppModule = value;
                RaisePropertyChanged(() => CurrentAppModule);
            }
        }

        /// <summary>
        /// Reads _editionsService, which DefineServices assigns, so it can only be evaluated after
        /// Initialize has resolved the services.
        /// </summary>
        public bool IsShareProjectPresenterVisible => !_editionsService.IsEghEdition;

        /// <summary>
        /// Gets the presenter of mall login.
        /// </summary>
        /// <value>
        /// The presenter of mall login.
        /// </value>
        public IMallLoginPresenter LoginPresenter =>
                _loginPresenter ?? (_loginPresenter = MallLoginFactory.GetMallLoginPresenter());

        /// <summary>
        /// Gets or sets a value indicating whether the portal application navigation is closed.
        /// </summary>
        /// <value>
        /// <c>true</c> if [portal application navigation is closed]; otherwise, <c>false</c>.
        /// </value>
        public bool PortalAppNavigationClosed
        {
            // The value lives in the application settings rather than a field, so it is shared
            // with anything else reading those settings. A change made elsewhere is seen on the
            // next read but raises no notification here.
            get { return _appSettings.PortalAppNavigationClosed; }
            set
            {
                _appSettings.PortalAppNavigationClosed = value;
                RaisePropertyChanged(() => PortalAppNavigationClosed);
            }
        }

        /// <summary>
        /// Gets or sets the portal commands.
        /// </summary>
        /// <value>
        /// The portal commands.
        /// </value>
        public PortalCommandsViewModel PortalCommands
        {
            get { return _portalCommands; }
            set
            {
                _portalCommands = value;
                RaisePropertyChanged(() => PortalCommands);
            }
        }

        public string SearchInput
        {
            get { return _searchInput; }
            // The text is stored before the command runs, so the command reads the new value
            // through SearchInput.
            set
            {
                _searchInput = value;

                // Null or empty text only clears the field; any other text opens the global search
                // prefilled with it, and the change notification is raised in both cases.
                if (!string.IsNullOrEmpty(_searchInput))
                {
                    new ShowGlobalSearchCommand() { PreSearchInput = SearchInput }.Execute();
                }

                RaisePropertyChanged(() => SearchInput);
            }
        }

        public IShareProjectPresenter ShareProjectPresenter
        {
            get
            {
                if (_shareProjectPresenter != null)
                {
                    return _shareProjectPresenter;
                }

                // The presenter is built once in send mode and then cached for the life of this
                // view model.
                var info = new ShareProjectMetaInfos(ShareProjectConstants.VisualizationMode.WithSend);

                _shareProjectPresenter = ShareProjectFactory.GetShareProjectPresenter(info);
                return _shareProjectPresenter;
            }
        }

        #endregion properties

        #region private methods

        private void DefineServices()
        {
            var container = ServiceLocator.Current;

            // With no locator every service field stays null and no handlers are attached;
            // Initialize still goes on to build the commands and items.
            if (container == null)
            {
                return;
            }

            _solutionGraph = container.GetInstance<ISolutionGraph>();
            _appSettings = container.GetInstance<IAppSettings>();
            _navigationManager = container.GetInstance<INavigationManager>();
            _commercialService = container.GetInstance<ICommercialService>();
            _businessStateClient = container.GetInstance<IStateMachineClientBusiness>();
            _editionsService = container.GetInstance<IEditionsService>();

            // Mall connection changes only refresh the portal commands, so their availability
            // follows the connection.
            _commercialService.MallConnectionChanged += OnMallConnectionChanged;

            _applicationStateClient = container.GetInstance<IStateMachineClientApplication>();
            // The application state machine drives module selection: each
            // ModuleInPortalSelectedState it publishes picks the item and module shown here.
            _applicationStateClient.Subscribe<ModuleInPortalSelectedState>(OnPortalStartModuleSelectedState);

            _messenger = container.GetInstance<IMessenger>();
            _messenger.Subscribe<PortalViewActivatedTechMessage>(OnViewActivatedTechMessage);

            _updateService = container.GetInstance<IUpdateService>();
            _updateService.UpdateProgress += OnUpdateProgress;
        }

        #endregion private methods

        #region public methods

        /// <summary>
        /// Undoes what DefineServices and Initialize set up: detaches the commercial, update and
        /// messenger handlers, disposes the login presenter, every app item and the portal
        /// commands.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            _loginPresenter?.Dispose();
            // Clearing the field means a later read of LoginPresenter creates a fresh presenter
            // rather than returning the disposed one.
            _loginPresenter = null;

            if (_commercialService != null)
            {
                _commercialService.MallConnectionChanged -= OnMallConnectionChanged;
            }

            if (_updateService != null)
                _updateService.UpdateProgress -= OnUpdateProgress;

            _messenger?.Unsubscribe<PortalViewActivatedTechMessage>(OnViewActivatedTechMessage);

            if (_appItems != null)
            {
                foreach (var appItem in _appItems)
                {
                    appItem.Dispose();
                }
            }

            _appItems = null;

            _portalCommands?.Dispose();
        }

        private ModuleViewModelBase GetAppModule(string moduleName)
        {
            // An empty name is rejected the same way as null, with ArgumentNullException.
            if (string.IsNullOrEmpty(moduleName))
            {
                throw new ArgumentNullException(nameof(moduleName));
            }

            var appModule = _navigationManager.GetViewModelForModule(moduleName);

            if (appModule == null)
            {
                throw new NavigationManagerException($"No application module found with name '{moduleName}'");
            }

            // The manager may return any view model; only one derived from ModuleViewModelBase can
            // be shown as the current module, so any other type is an error.
            if (!(appModule is ModuleViewModelBase))
            {
                throw new NavigationManagerException($"The instance of '{moduleName}' must be derived from the class '{nameof(ModuleViewModelBase)}'.");
            }

            return appModule as ModuleViewModelBase;
        }

        /// <summary>
        /// Gets the matching partner portal application module view model name for the specified view model.
        /// </summary>
        /// <param name="projectModule">The project module.</param>
        private string GetPartnerPortalApplicationModule(string projectModule)
        {
            // No current module, for example when the state is not an
            // ApplicationModuleSelectedState, means the portal opens on its start module.
            if (string.IsNullOrEmpty(projectModule))
            {
                return "PortalStartModule";
            }

            // The device properties view is kept only while a device is selected; with no selected
            // device it falls back to "Projects".
            if ("ProjectDeviceProperties" == projectModule)
            {
                var device = this._businessStateClient.GetSelectedDevice();

                if (null != device)
                {
                    return "ProjectDeviceProperties";
                }

                return "Projects";
            }

            // The three configurator modules have no portal counterpart and map to the start
            // module, e.g. "Dc24VoltConfigurator" gives "PortalStartModule".
            var matchingViewsByNames = new Dictionary<string, string>
            {
                { "LogicalNetworkConfigurator", "PortalStartModule" },
                { "PhysicalNetworkConfigurator", "PortalStartModule" },
                { "Dc24VoltConfigurator", "PortalStartModule" }
            };

            // A name missing from the table is returned unchanged when the lookup gives null, e.g.
            // "Projects" stays "Projects".
            return matchingViewsByNames.GetKeyValue(projectModule) ?? projectModule;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            DefineServices();

            // The commands are created after the services because their refresh is triggered by
            // the mall connection handler.
            PortalCommands = new PortalCommandsViewModel();
            // The start item must stay first: OnPortalStartModuleSelectedState falls back to the
            // first item and casts it to PortalStartViewModel.
            AppItems.Add(new PortalStartViewModel());
            AppItems.Add(new NewDeviceViewModel());
            AppItems.Add(new ProjectsViewModel());
            AppItems.Add(new ConfigurationsViewModel());
            AppItems.Add(new OrderListViewModel());
            AppItems.Add(new OptionsViewModel());
            AppItems.Add(new GlobalSearchViewModel());
        }

        private void OnMallConnectionChanged()
        {
            PortalCommands?.RefreshCommands();
        }

        private void OnPortalStartModuleSelectedState(ModuleInPortalSelectedState state)
        {
            // A state without a module name is rejected, reported under the state parameter.
            if (string.IsNullOrEmpty(state?.AppModule))
            {
                throw new ArgumentNullException(nameof(state));
            }

            // Picks the first item that recognises the module name; if none does, it falls back to
            // the first item, which Initialize adds as the start item. It is null only when
            // AppItems is empty.
            var appItem =
                AppItems.FirstOrDefault(item => item.GetAppItemInstance(state.AppModule) != null) ??
                AppItems.Cast<PortalStartViewModel>().FirstOrDefault();

            if (appItem == null)
            {
                throw new NavigationManagerException(
                    string.Format("The matching element with the name '{0}' was not found in portal view.",
                        state.AppModule));
            }

            // The configurations item is itself the shown module and is refreshed in place. Every
            // other item is resolved to a module by its AppNameId through the navigation manager.
            if (appItem is ConfigurationsViewModel)
            {
                appItem.Refresh();
                CurrentAppModule = appItem;
            }
            else
            {
                CurrentAppModule = GetAppModule(appItem.AppNameId);
            }

            // The check avoids setting IsSelected again on an item that is already selected.
            if (!appItem.IsSelected)
            {
                appItem.IsSelected = true;
            }
        }

        private void OnUpdateProgress(ProgressEventArgs args)
        {
            // Only the raw update check counts, and only once it reaches at least 98 percent; e.g.
            // 97.5 leaves the flag unchanged and 98.0 sets it.
            if (args.CurrentUpdateStep == UpdateSteps.CheckForUpdateOnRaw && args.Percent >= 98.0 )
            {
                IsUpdateAvailable = true;
            }
           
        }

        private void OnViewActivatedTechMessage(PortalViewActivatedTechMessage message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            // Refreshing the login first lets the portal show the current mall login on each
            // activation.
            LoginPresenter?.Refresh();

            // The target name is taken from the module active before activation, and is computed
            // before PreparePortalView may create a new project.
            var appModuleState = _applicationStateClient.GetCurrentState() as ApplicationModuleSelectedState;
            var viewModelName = GetPartnerPortalApplicationModule(appModuleState?.AppModule);
            PreparePortalView();
            // The state machine is expected to answer with a ModuleInPortalSelectedState, which
            // OnPortalStartModuleSelectedState handles to set CurrentAppModule.
            _applicationStateClient.Process(new PortalModuleSelectedTechMessage(this, viewModelName));

            // Every item is refreshed after the selection has been processed, so they reflect the
            // new state.
            foreach (var appItem in AppItems)
            {
                appItem.Refresh();
            }
        }

        private void PreparePortalView()
        {
            // A new project is created only when both checks fail: the business state is not the
            // projects state and the solution graph holds no solution.
            var state = _businessStateClient.GetCurrentState() as ProjectsSelectedState;

            if (state != null)
            {
                return;
            }

            var solution = _solutionGraph.GetSolution();

            if (solution != null)
            {
                return;
            }

            new FileNewCommand().Execute();
        }

        /// <summary>
        /// For the configurations module the configurator list is rebuilt for the selected device.
        /// The previous selection is put back afterwards, and then the module's own Refresh also
        /// runs.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            if (CurrentAppModule is ConfigurationsViewModel)
            {
                var configuratorsViewModel = (ConfigurationsViewModel)CurrentAppModule;
                // Kept before Clear so that clearing the list does not lose the user's choice.
                var currentSelectedConfigurator = configuratorsViewModel.SelectedConfigurator;
                configuratorsViewModel.Configurators.Clear();
                ((ConfigurationsViewModel)CurrentAppModule).RefreshConfigurators(_businessStateClient.GetSelectedDevice());
                configuratorsViewModel.SelectedConfigurator = currentSelectedConfigurator;
            }

            CurrentAppModule?.Refresh();
        }

        public void UpdateConnectionTab()
        {
            // The connection lookups run whatever the current module is, but only the
            // configurations module acts on the result.
            var selectedDevice = _businessStateClient.GetSelectedDevice();
            // Any direct incoming or outgoing connection on the selected device is enough to show
            // the connection tab; with neither, the tab is removed.
            if (ConnectionHelper.GetDirectIncomingConnections(_solutionGraph, selectedDevice, null).Any() || ConnectionHelper.GetDirectOutgoingConnections(_solutionGraph, selectedDevice, null).Any())
            {
                if (CurrentAppModule is ConfigurationsViewModel)
                {
                    ((ConfigurationsViewModel)CurrentAppModule).AddConnectionTab();
                }
            }
            else
            {
                if (CurrentAppModule is ConfigurationsViewModel)
                {
                    ((ConfigurationsViewModel)CurrentAppModule).RemoveConnectionTab();
                }
            }
        }

        #endregion public methods
    }
}
