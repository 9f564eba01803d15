/*
 * Hosts an AS-Interface system configurator as a catalog filter and copies its result into the
 * shared solution graph. InitFilter builds a UserSelectionConfiguratorCore over a new
 * AsiConfiguratorHost and a persistence manager that does not persist. It wraps the first root
 * node of the core's model in an AsiSystemViewModel and subscribes to the core's popup requests. A
 * requested popup is exposed through AsiSlavesCatalog until it closes; then the core's callback
 * runs and the popup is disposed. CreateAsiCommand picks a target project and hands CreateDevices
 * to RaiseFilterSuccess. InitFilter and CreateDevices rely on the service fields that
 * DefineServices fills from the current service locator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.ServiceLocation;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.ViewModels;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Network = Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Filters
{
    internal class AsiSystemAssistantViewModel : FilterPresenterViewModel
    {
        private IAccessoryTypeService _accessoryTypeService;
        /// <summary>
        /// The same host instance goes to the factory in InitFilter and to the result calculator in
        /// CreateDevices.
        /// </summary>
        private AsiConfiguratorHost _asiHost;
        private BasePopupViewModel _asiSlavesCatalog;
        private IStateMachineClientBusiness _businessStateClient;
        private IChangeTrackingService _changeTrackingService;
        private ICommercialService _commercialService;
        private IConfigurationWizardService _configurationWizardService;
        private UserSelectionConfiguratorCore _core;
        private IDeviceFactoryService _deviceFactoryService;
        private IDialogService _dialogService;
        private ILogger _logger;
        private IMlfbSearchService _mlfbSearchService;
        private IUserSelectionPersistenceManager _persistenceManager;
        private IProductService _productService;
        /// <summary>
        /// Callback that came with the current popup request from the core; OnSlavesCatalogClosed
        /// invokes it with the popup and its close state.
        /// </summary>
        private Action<BasePopupViewModel, PopupCloseStates> _slavesCatalogClosedAction;
        private ISolutionGraph _solutionGraph;
        private ITextAppComponent _textAppComponent;
        private IUserSelectionService _userSelectionService;
        private IInfoWaitingPopUpService _waitingPopUpService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="AsiSystemAssistantViewModel"></see> class.
        /// </summary>
        /// <param name="catalogItem">The catalog item.</param>
        public AsiSystemAssistantViewModel(CatalogItem catalogItem) : base(catalogItem)
        {
        }


        /// <summary>
        ///     Gets or sets the AS-i slaves catalog.
        /// </summary>
        /// <value>
        ///     The AS-i slaves catalog.
        /// </value>
        public BasePopupViewModel AsiSlavesCatalog
        {
            get { return _asiSlavesCatalog; }

            set
            {
                // Setting the same popup again raises no PropertyChanged.
                if (Equals(value, _asiSlavesCatalog))
                {
                    return;
                }

                _asiSlavesCatalog = value;
                RaisePropertyChanged(() => AsiSlavesCatalog);
            }
        }


        public AsiSystemViewModel AsiSystemAssistant { get; private set; }

        /// <summary>
        ///     Gets the create AS-i command.
        /// </summary>
        /// <value>
        ///     The create AS-i command.
        /// </value>
        public DelegateCommand CreateAsiCommand { get; private set; }

        /// <summary>
        /// Builds the AS-i result in a throwaway graph and then moves it into the shared graph with
        /// one command. Devices of the temporary project are targeted at targetProject, and
        /// networks of the temporary solution at the real solution. The logical connections between
        /// them are carried over in the same command.
        /// </summary>
        public void CreateDevices(IUserSelectionConfiguratorCore core, Project targetProject)
        {
            ISolutionGraph tempGraph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", "tempProject");
            Solution tempSolution = tempGraph.GetSolution();
            Project tempProject = tempGraph.GetProjects(tempSolution).First();

            var resultCalculator = new AsiResultCalculator(_productService, LocaleAppComponent, _deviceFactoryService);
            // Fills only tempGraph from core.Model; the shared _solutionGraph is untouched until
            // the command executes.
            resultCalculator.CreateDevicesAndNetworks(core.Model, _asiHost, tempGraph);

            Solution solution = _solutionGraph.GetSolution();

            var subGraphCommand = new AddConnectedSubGraphsCommand();
            // Devices and networks get different targets, so each SubGraphMetaInfo carries its own
            // target.
            subGraphCommand.SubGraphMetaInfos.AddRange(CreateMetaInfos(ProjectHelper.GetDevices(tempGraph, tempProject, false), tempGraph, targetProject));
            subGraphCommand.SubGraphMetaInfos.AddRange(CreateMetaInfos(SolutionHelper.GetNetworks(tempGraph, tempSolution), tempGraph, solution));
            subGraphCommand.Connections.AddRange(tempGraph.GetIdentifiableAssociations<Network.LogicalConnection>());

            // The command runs only when at least one subgraph was found; connections alone never
            // trigger it.
            if (subGraphCommand.SubGraphMetaInfos.Any())
            {
                subGraphCommand.Execute(null);
            }
        }

        /// <summary>
        /// Wraps each subgraph that ResultCalculationHelper returns for the given items in a
        /// SubGraphMetaInfo. Each one is aimed at the given target: a project for devices, the
        /// solution for networks.
        /// </summary>
        private static IEnumerable<SubGraphMetaInfo> CreateMetaInfos(IEnumerable<Identifiable> identifiables, ISolutionGraph asiGraph, Identifiable targetProject)
        {
            return ResultCalculationHelper.GetSubGraphs(identifiables, asiGraph, targetProject).Select(s => new SubGraphMetaInfo {SubGraph = s, Target = targetProject});
        }

        internal override void DefineServices()
        {
            base.DefineServices();

            IServiceLocator serviceLocator = ServiceLocator.Current;
            // With no current locator the method returns early and every service field stays null.
            if (serviceLocator == null)
            {
                return;
            }

            _userSelectionService = serviceLocator.GetInstance<IUserSelectionService>();
            _logger = serviceLocator.GetInstance<ILogger>();
            _productService = serviceLocator.GetInstance<IProductService>();
            _accessoryTypeService = serviceLocator.GetInstance<IAccessoryTypeService>();
            _configurationWizardService = serviceLocator.GetInstance<IConfigurationWizardService>();
            _deviceFactoryService = serviceLocator.GetInstance<IDeviceFactoryService>();
            _mlfbSearchService = serviceLocator.GetInstance<IMlfbSearchService>();
            _changeTrackingService = serviceLocator.GetInstance<IChangeTrackingService>();
            _commercialService = serviceLocator.GetInstance<ICommercialService>();
            _waitingPopUpService = serviceLocator.GetInstance<IInfoWaitingPopUpService>();
            _dialogService = serviceLocator.GetInstance<IDialogService>();
            _textAppComponent = serviceLocator.GetInstance<ITextAppComponent>();
            _solutionGraph = serviceLocator.GetInstance<ISolutionGraph>();
            _businessStateClient = serviceLocator.GetInstance<IStateMachineClientBusiness>();
        }

        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // The core exists only if InitFilter got as far as creating it, so the unsubscription
            // is guarded.
            if (_core != null)
            {
                _core.OpenPopupRequested -= OnShowSlavesCatalog;
            }

            AsiSystemAssistant?.Dispose();
            AsiSystemAssistant = null;
        }


        /// <summary>
        ///     Inits the filter.
        /// </summary>
        protected override void InitFilter()
        {
            try
            {
                this._asiHost = new AsiConfiguratorHost();
                // The configurator's user selection is not persisted by this manager.
                _persistenceManager = UserSelectionPersistenceManager.CreateManagerWithoutPersistence(_logger, _userSelectionService);
                var factory = new AsiSystemConfiguratorFactory(_productService, this._asiHost);
                this._core = new UserSelectionConfiguratorCore(_persistenceManager, this._changeTrackingService, factory, factory, _textAppComponent, _commercialService, _waitingPopUpService, LocaleAppComponent, _dialogService, this._userSelectionService);

                // The handler is subscribed before the view model is built and refreshed, so popup
                // requests raised from then on reach OnShowSlavesCatalog.
                this._core.OpenPopupRequested += this.OnShowSlavesCatalog;

                // First throws when the model has no root nodes. If the first node is not a
                // UserSelectionConfiguratorComposition, the as-cast yields null, and that null is
                // passed on as is.
                var composition = _core.Model.RootNodes.First() as UserSelectionConfiguratorComposition;

                AsiSystemAssistant = new AsiSystemViewModel(this._core, composition);
                AsiSystemAssistant.Refresh();
            }
            catch (Exception ex)
            {
                // Every setup failure, including the throws above, is rethrown as a
                // CatalogPresenterException. The original is kept as the inner exception, and its
                // full text is put in the message.
                throw new CatalogPresenterException($"AS-Interface assistant could not load. Look at inner exception: {ex}", ex);
            }
        }

        /// <summary>
        /// Publishes the popup through AsiSlavesCatalog, whose setter notifies the view, and keeps
        /// the close callback for OnSlavesCatalogClosed.
        /// </summary>
        private void OnShowSlavesCatalog(BasePopupViewModel popupContent, Action<BasePopupViewModel, PopupCloseStates> popupClosed)
        {
            AsiSlavesCatalog = popupContent;
            AsiSlavesCatalog.PopupClosed += this.OnSlavesCatalogClosed;
            _slavesCatalogClosedAction = popupClosed;
        }

        private void OnSlavesCatalogClosed(PopupCloseStates state, object args)
        {
            // The callback runs first, while AsiSlavesCatalog still refers to the popup. Only then
            // is the handler detached, the popup disposed and the property cleared for the view.
            _slavesCatalogClosedAction?.Invoke(AsiSlavesCatalog, state);

            if (AsiSlavesCatalog != null)
            {
                AsiSlavesCatalog.PopupClosed -= this.OnSlavesCatalogClosed;
                AsiSlavesCatalog.Dispose();
            }

            AsiSlavesCatalog = null;
        }

        /// <summary>
        ///     Called when the create AS-i command is executed.
        /// </summary>
        private void OnCreateAsiCommandExecute()
        {
            // Uses the selected project, or the solution's default project when none is selected.
            Project targetProject = _businessStateClient.GetSelectedProject() ?? SolutionHelper.GetDefaultProject(_solutionGraph);

            // Device creation is passed to the base class as a delegate; _core and targetProject
            // are captured at this point.
            RaiseFilterSuccess(
                    () => this.CreateDevices(_core, targetProject));
        }

        /// <summary>
        /// Should be used to reset a single filter category besides clearing the full filter state. Currently,
        /// delivered as an empty call.
        /// </summary>
        /// <param name="category">The category.</param>
        protected override void OnResetCategoryCommandExecute(SelectionCategory category)
        {
        }

        /// <summary>
        ///     Refreshes the commands.
        /// </summary>
        internal override void RefreshCommands()
        {
            base.RefreshCommands();

            CreateAsiCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        ///     Registers the commands.
        /// </summary>
        internal override void RegistCommands()
        {
            base.RegistCommands();

            // The can-execute delegate always returns true, so RaiseCanExecuteChanged never
            // changes this command's state.
            CreateAsiCommand = new DelegateCommand(OnCreateAsiCommandExecute, () => true);
        }

        public override void ResetFilter()
        {
        }

        /// <summary>
        ///     Releases the commands.
        /// </summary>
        internal override void UnregistCommands()
        {
            base.UnregistCommands();

            // Once the command is null, the null-conditional call in RefreshCommands skips it.
            CreateAsiCommand = null;
        }
    }
}
