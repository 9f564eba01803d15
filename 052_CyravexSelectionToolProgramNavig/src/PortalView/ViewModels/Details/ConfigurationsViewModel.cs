/*
 * Portal item that lists the configurator modules for the device selected in the business state
 * and keeps the chosen configurator in step with the application state. The base constructor calls
 * DefineServices, which fetches the navigation manager, product application service and business
 * state client, before this constructor subscribes to business state changes. On each change the
 * item is disabled unless a device is selected; otherwise the rules presenter is refreshed and
 * Configurators is rebuilt in the order given by the product application service. Refresh and
 * SelectedConfigurator pass the selection between Configurators and the AppModule of
 * ModuleInPortalSelectedState in both directions.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.ValueObjects;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.ObjectModel;
using Cyravex.ServiceLocation;
using Cyravex.State;

namespace Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details
{
    /// <summary>
    /// View model for general connections and configurations.
    /// </summary>
    internal class ConfigurationsViewModel : AppItemViewModel
    {
        #region Fields

        /// <summary>
        /// Text id handed to the base, and the only id the base GetAppItemInstance matches.
        /// </summary>
        private const string ConfigurationAppId = "PortalConfigurations";

        private IStateMachineClientBusiness _businessStateClient;
        private ObservableCollection<ModuleViewModelBase> _configurators;
        private INavigationManager _navigationManager;
        private IProductApplicationService _productApplicationService;
        private IRulesPresenter _rulesPresenter;
        private ModuleViewModelBase _selectedConfigurator;

        #endregion

        #region Construction and Finalization

        /// <summary>
        /// Constructor.
        /// </summary>
        public ConfigurationsViewModel()
            : base(ConfigurationAppId)
        {
            ShowSave = true;
            BreadCrumb = new BreadCrumbs.ProjectNavigationViewModel();

            // Relies on DefineServices having run inside the base constructor. The filter accepts
            // every state, so any business state change reaches OnBusinessStateChanged.
            _businessStateClient.Subscribe<IState>(OnBusinessStateChanged, state => true);
        }

        #endregion

        #region Properties

        /// <summary>
        /// All configurators for selected device.
        /// </summary>
        public ObservableCollection<ModuleViewModelBase> Configurators => _configurators ?? (_configurators = new ObservableCollection<ModuleViewModelBase>());

        /// <summary>
        /// The rules presenters.
        /// </summary>
        public IRulesPresenter RulesPresenter
        {
            get
            {
                // Created on first access in device-rules mode and reused from then on.
                if (_rulesPresenter != null)
                {
                    return _rulesPresenter;
                }

                var rulesMetaInfos = new RulesMetaInfos
                                     {
                                         Mode = VisualizationMode.DeviceRules
                                     };
                _rulesPresenter = RulesPresenterFactory.GetPresenter(rulesMetaInfos);

                return _rulesPresenter;
            }
        }

        /// <summary>
        /// Selected configurator.
        /// </summary>
        public ModuleViewModelBase SelectedConfigurator
        {
            get { return _selectedConfigurator; }
            set
            {
                _selectedConfigurator = value;
                // Tells the application state which module is shown, but only for a non-null
                // configurator while the portal is active. Setting null just clears the selection.
                if (_selectedConfigurator != null && _navigationManager.IsPortalActive())
                {
                    ApplicationStateClient.Process(new PortalModuleSelectedTechMessage(this, _selectedConfigurator.ModuleNameId));
                }

                RaisePropertyChanged(() => SelectedConfigurator);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Add general connection tab.
        /// </summary>
        public void AddConnectionTab()
        {
            // The general connections module is added at most once, and a repeated call does
            // nothing.
            if (Configurators.Any(config => config.ModuleNameId == "GeneralConnections"))
            {
                return;
            }

            var general = _navigationManager.GetViewModelForModule("GeneralConnections") as ModuleViewModelBase;
            if (general == null)
            {
                throw new NavigationManagerException("No general connection module found.");
            }

            Configurators.Add(general);
        }

        /// <summary>
        /// Remove all general connection tab.
        /// </summary>
        public void RemoveConnectionTab()
        {
            // ToList copies the matches first, so removing from Configurators does not disturb the
            // enumeration.
            foreach (var configurator in Configurators.Where(config => config.ModuleNameId == "GeneralConnections").ToList())
            {
                Configurators.Remove(configurator);
            }
        }

        /// <summary>
        /// Defines the services.
        /// </summary>
        protected override void DefineServices()
        {
            // The base fills the text provider, state client and solution graph first. The
            // repeated null check means that without a locator neither level fetches anything.
            base.DefineServices();

            var serviceLocator = ServiceLocator.Current;

            if (serviceLocator == null)
            {
                return;
            }

            _navigationManager = serviceLocator.GetInstance<INavigationManager>();
            _productApplicationService = serviceLocator.GetInstance<IProductApplicationService>();
            _businessStateClient = serviceLocator.GetInstance<IStateMachineClientBusiness>();
        }

        /// <summary>
        /// Gets an instance of this class if value passed is name of application.
        /// </summary>
        /// <param name="appModule">The name of the app module.</param>
        /// <returns>Instance of this class if app module is connection this view.</returns>
        public override AppItemViewModel GetAppItemInstance(string appModule)
        {
            // Any module id present among the configurators resolves to this item. Other ids fall
            // back to the base, which matches only this item's own text id and throws on null or
            // empty input.
            if (!Configurators.Select(item => item.ModuleNameId).Contains(appModule))
            {
                return base.GetAppItemInstance(appModule);
            }

            return this;
        }

        /// <summary>
        /// Handles the state changed event from business.
        /// </summary>
        /// <param name="state">The new state.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if 'state' is null.</exception>
        private void OnBusinessStateChanged(IState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException(nameof(state));
            }

            // While no device is selected the item stays disabled, and the rules and configurators
            // are left as they were.
            IsEnabled = false;

            var device = _businessStateClient.GetSelectedDevice();
            if (null == device)
            {
                return;
            }

            IsEnabled = true;

            RulesPresenter.Refresh(device);

            RefreshConfigurators(device);
        }

        /// <summary>
        /// Refreshes content with given project.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            if (!Configurators.Any())
            {
                return;
            }

            // The cast yields null unless the application state is a module selected in the
            // portal.
            var currentState = ApplicationStateClient.GetCurrentState() as ModuleInPortalSelectedState;
            // The first selection prefers the configurator that the application state names, and
            // otherwise takes the first one.
            if (SelectedConfigurator == null)
            {
                SelectedConfigurator = Configurators.FirstOrDefault(config => config.ModuleNameId == currentState?.AppModule) ?? Configurators.FirstOrDefault();
                return;
            }

            // An existing selection is kept when there is no portal module state or when it
            // already matches. Otherwise it follows the state, falling back to the first
            // configurator if the named module is not in the list.
            if (null == currentState || currentState.AppModule == SelectedConfigurator.ModuleNameId)
            {
                return;
            }
            SelectedConfigurator = Configurators.FirstOrDefault(config => config.ModuleNameId == currentState.AppModule) ?? Configurators.FirstOrDefault();
        }

        /// <summary>
        /// Refreshes all configurators to be correct for given device.
        /// </summary>
        /// <param name="device">The device for which refresh should be done.</param>
        internal void RefreshConfigurators(Device device)
        {
            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // Module ids arrive in display order, and an empty list is treated as an error for the
            // device.
            var appModules = _productApplicationService.GetModules(device, SolutionGraph).ToList();

            if (!appModules.Any())
            {
                throw new NavigationManagerException(string.Format("no app module defined for device '{0} | {1}'", device.Name, device.ProductType));
            }

            // appModulesIdx is the last filled slot in Configurators. Each id first advances it,
            // and a hidden module steps it back so that the slot is reused.
            var appModulesIdx = -1;

            for (int i = 0; i < appModules.Count; i++)
            {
                appModulesIdx += 1;
                var viewModel = Configurators.TryGet(appModulesIdx);

                // A slot that already holds the right module is kept without touching the
                // collection.
                if (viewModel != null && viewModel.ModuleNameId == appModules[i])
                {
                    continue;
                }

                // An entry already in the collection with this id is reused before a new view
                // model is requested from the navigation manager.
                viewModel = Configurators.FirstOrDefault(item => item.ModuleNameId == appModules[i]) ??
                    _navigationManager.GetViewModelForModule(appModules[i]) as ModuleViewModelBase;

                var hideableModule = viewModel as IHideableModule;

                // Example: for ids [A, B, C] with B hidden on this device, A fills slot 0, B steps
                // the index back to 0, C fills slot 1, and the index ends at 1.
                if (hideableModule != null && !hideableModule.IsModuleVisible(device))
                {
                    appModulesIdx -= 1;
                }
                else if (viewModel != null)
                {
                    Configurators.Insert(appModulesIdx, viewModel);
                }
            }

            // Entries after the last filled slot are stale. They are removed from the end
            // backwards so that the remaining indexes stay valid.
            for (int i = Configurators.Count; i > appModulesIdx + 1; i--)
            {
                Configurators.RemoveAt(i - 1);
            }
        }

        public override bool IsSelected
        {
            get { return base.IsSelected; }
            set
            {
                // When the application state names one of these configurators, the flag and
                // breadcrumb are set directly. This skips the base setter, which would otherwise
                // send a PortalModuleSelectedTechMessage with this item's own id and replace the
                // configurator's state.
                var currentState = ApplicationStateClient.GetCurrentState() as ModuleInPortalSelectedState;
                var selectedConfigurator = Configurators.FirstOrDefault(config => config.ModuleNameId == currentState?.AppModule);
                if (selectedConfigurator != null)
                {
                    IsSelectedInternal = value;
                    RaisePropertyChanged(() => IsSelected);

                    if (BreadCrumb != null)
                    {
                        BreadCrumb.IsActive = IsSelectedInternal;
                    }

                    return;
                }

                base.IsSelected = value;
            }
        }

        #endregion
    }
}
