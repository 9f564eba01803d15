/*
 * Builds the plant configurator's main view model from five chooser view models, one per device
 * type, and a configurator core tied to the device currently selected in the business state
 * machine. Refresh and RefreshFromExternal both resolve that device, cancel any earlier refresh
 * through a shared CancellationTokenSource, build the choosers, then create the core and hand it
 * to the base class. Refresh does the building on a background task and finishes on the calling
 * thread's synchronization context, while RefreshFromExternal runs it all synchronously. GetPages
 * reads the chooser fields, so those must be set before the pages are enumerated. Reset clears the
 * base state, each chooser and the core.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.ResultCalculation;
using Cyravex.Windows.Prism.Popup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SiriusMasterViewModel = Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels.MasterViewModel;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.ViewModels
{
    /// <summary>
    /// Main view model of the plant configurator.
    /// </summary>
    public class MasterViewModel : UserSelectionConfiguratorMainViewModel
    {
        #region Fields

        /// <summary>
        /// The name of the application for module.
        /// </summary>
        public const string ApplicationModuleName = "SiriusPlantConfigurator";
        /// <summary>
        /// Read by GetSelectedDevice, which asks it for the current state or a stored
        /// DevicesSelectedState.
        /// </summary>
        private IStateMachineClientBusiness _businessStateMachineClient;
        private IChangeTrackingService _changeTracking;
        /// <summary>
        /// Each chooser field stays null until InitChooser first builds it, which is why Reset
        /// reaches them through null-conditional calls.
        /// </summary>
        private ChooseMainModuleViewModel _combinationChooser;
        private ICommercialService _commercialService;
        private IConfigurationWizardService _configurationWizardService;
        private ChooseMainModuleViewModel _contactorChooser;
        private IDeviceFactoryService _deviceFactoryService;
        private IDialogService _dialogService;
        private ChooseMainModuleViewModel _electronicOverloadRelayChooser;
        private IInfoWaitingPopUpService _infoWaitingPopupService;
        private ILocaleAppComponent _localAppComponent;
        private ILogger _logger;
        private ChooseMainModuleViewModel _motorStarterProtectorChooser;
        private IPopupService _popupService;
        private IProductService _productService;
        /// <summary>
        /// Built once in DefineServices from the resolved services and handed to the result page.
        /// </summary>
        private ServiceWrapper _serviceWrapper;
        private ISolutionGraph _solutionGraph;
        private ITextAppComponent _textAppComponent;
        private ChooseMainModuleViewModel _thermalOverloadRelayChooser;
        /// <summary>
        /// Belongs to the latest refresh; starting a new refresh cancels the token of the previous
        /// one before replacing it.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Cyravex.Tst.Product.SiriusPlantConfigurator.Configurator.ViewModels.MasterViewModel" /> class.
        /// </summary>
        /// <param name="userSelectionService">The user selection service.</param>
        public MasterViewModel(IUserSelectionService userSelectionService)
            : base(ApplicationModuleName, userSelectionService)
        {
            // Services are resolved once here; every later refresh reuses the same instances.
            this.DefineServices();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Core
        /// </summary>
        public IUserSelectionConfiguratorCore Core { get; private set; }
        #endregion
        #region Methods

        private MainPageViewModel CreateSiriusMainPageViewModel(string deviceType)
        {
            // The cast with as gives null when the selected page is not a MainPageViewModel.
            return GetSiriusContriguratorMainViewModel(deviceType)?.SelectedPage as MainPageViewModel;
        }

        /// <summary>
        /// Defines the services.
        /// </summary>
        private void DefineServices()
        {
            var locator = ServiceLocator.Current;

            // Without a locator the method returns early and every service field, including the
            // service wrapper, stays null.
            if (locator == null)
            {
                return;
            }

            this._businessStateMachineClient = locator.GetInstance<IStateMachineClientBusiness>();
            this._solutionGraph = locator.GetInstance<ISolutionGraph>();
            this._changeTracking = locator.GetInstance<IChangeTrackingService>();
            this._logger = locator.GetInstance<ILogger>();
            this._textAppComponent = locator.GetInstance<ITextAppComponent>();
            this._commercialService = locator.GetInstance<ICommercialService>();
            this._infoWaitingPopupService = locator.GetInstance<IInfoWaitingPopUpService>();
            this._localAppComponent = locator.GetInstance<ILocaleAppComponent>();
            this._dialogService = locator.GetInstance<IDialogService>();
            this._productService = locator.GetInstance<IProductService>();
            this._popupService = locator.GetInstance<IPopupService>();
            this._configurationWizardService = locator.GetInstance<IConfigurationWizardService>();
            this._deviceFactoryService = locator.GetInstance<IDeviceFactoryService>();
            // Created last because it takes the services resolved just above.
            this._serviceWrapper = new ServiceWrapper(this._solutionGraph, this._localAppComponent, this._logger, this._productService, this._textAppComponent, this._popupService, this._deviceFactoryService, this._configurationWizardService);
        }

        /// <summary>
        /// Gets the pages of the view model.
        /// </summary>
        /// <param name="core">The core.</param>
        /// <returns>
        /// The pages.
        /// </returns>
        protected override IEnumerable<PageViewModel> GetPages(IUserSelectionConfiguratorCore core)
        {
            // Because this is an iterator, the chooser fields are read only when the sequence is
            // enumerated, not when GetPages is called. The yield order sets the page order, and
            // each page looks up its structure by its StructureNames constant.
            yield return new GlobalSettingsPageViewModel(core, core.GetPage(StructureNames.GlobalSettings.Name));
            yield return new ContactorPageViewModel(core, core.GetPage(StructureNames.Contactor.Name), this._contactorChooser);
            yield return new CombinationPageViewModel(core, core.GetPage(StructureNames.Combination.Name), this._combinationChooser);
            yield return new MotorCircuitBreakerPageViewModel(core, core.GetPage(StructureNames.MotorCircuitBreaker.Name), this._motorStarterProtectorChooser);
            yield return new ElectronicOverloadRelayPageViewModel(core, core.GetPage(StructureNames.ElectronicOverloadRelay.Name), this._electronicOverloadRelayChooser);
            yield return new ThermalOverloadRelayPageViewModel(core, core.GetPage(StructureNames.ThermalOverloadRelay.Name), this._thermalOverloadRelayChooser);
            // The value object receives the choosers in the order contactor, motor starter
            // protector, electronic relay, thermal relay, combination, which differs from the
            // field order above.
            yield return new ResultPageViewModel(core, core.GetPage(StructureNames.ResultPage.Name), this._serviceWrapper, new SiriusPlantValueObject(this._contactorChooser, this._motorStarterProtectorChooser, this._electronicOverloadRelayChooser, this._thermalOverloadRelayChooser, this._combinationChooser));
        }

        /// <summary>
        /// Gets the selected device.
        /// </summary>
        /// <returns></returns>
        private Device GetSelectedDevice()
        {
            // A current state of type DevicesSelectedState wins and its device is returned without
            // checking the solution graph.
            var state = this._businessStateMachineClient.GetCurrentState() as DevicesSelectedState;

            if (null != state)
            {
                return state.Device;
            }

            // Otherwise a stored DevicesSelectedState is used only if its device still exists in
            // the solution graph; a device removed from the graph yields null.
            var devicesSelectedState = this._businessStateMachineClient.GetState<DevicesSelectedState>();

            if (null != devicesSelectedState && this._solutionGraph.ExistsIdentifiable(devicesSelectedState.Device))
            {
                return devicesSelectedState.Device;
            }

            return null;
        }

        private SiriusMasterViewModel GetSiriusContriguratorMainViewModel(string deviceType)
        {
            // A fresh Sirius configurator view model is created for every call, sharing this
            // instance's services; the null argument and the false flag are passed as they stand.
            var viewModel = new SiriusMasterViewModel("SiriusConfigurator", this._changeTracking, this._dialogService, this._localAppComponent, this._logger, this._textAppComponent, null,
              this._commercialService, this.UserSelectionService, this._configurationWizardService, this._productService, this._popupService, false);
            // First throws InvalidOperationException when no device type in the family has exactly
            // this name, since string == compares case-sensitively.
            var deviceTypeObj = this._productService.GetDeviceTypes(new DeviceFamily("IndustrialControls"), EditionsFilterMode.NoFilter).First(dT => dT.Name == deviceType);
            // The device takes the type name for both constructor arguments.
            var deviceObj = new Device(deviceTypeObj.Name, deviceTypeObj.Name);
            // The view model is refreshed with this device before it is returned, and the caller
            // then reads its selected page.
            viewModel.Refresh(deviceObj);
            return viewModel;
        }

        private void InitChooser(CancellationToken cancellationToken)
        {
            // The choosers are built one after another. After a cancellation, the remaining fields
            // keep the choosers they hold, so a superseded refresh does not clear those of a newer one.
            this._contactorChooser = InitChooser("Contactor", cancellationToken) ?? this._contactorChooser;
            // The "LoadFeeder" device type supplies the chooser that GetPages gives to the
            // combination page.
            this._combinationChooser = InitChooser("LoadFeeder", cancellationToken) ?? this._combinationChooser;
            this._motorStarterProtectorChooser = InitChooser("MotorStarterProtector", cancellationToken) ?? this._motorStarterProtectorChooser;
            this._electronicOverloadRelayChooser = InitChooser("ElectronicOverloadRelay", cancellationToken) ?? this._electronicOverloadRelayChooser;
            this._thermalOverloadRelayChooser = InitChooser("ThermalOverloadRelay", cancellationToken) ?? this._thermalOverloadRelayChooser;
        }

        private ChooseMainModuleViewModel InitChooser(string deviceType, CancellationToken cancellationToken)
        {
            // An empty string is rejected with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(deviceType))
            {
                throw new ArgumentNullException(nameof(deviceType));
            }

            // The token is checked before each costly step; a null result tells the caller to keep
            // its previous chooser.
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }

            var siriusMainPageViewModel = this.CreateSiriusMainPageViewModel(deviceType);
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }
            // The chooser works on the core of the Sirius main page built for this device type.
            var refreshedChooserModuleViewModel = new ChooseMainModuleViewModel(siriusMainPageViewModel.Core, this._configurationWizardService, this._productService, this._popupService);
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }
            // Refresh runs only after the final check, so a chooser from a cancelled pass is never
            // refreshed.
            refreshedChooserModuleViewModel.Refresh();
            return refreshedChooserModuleViewModel;
        }

        /// <summary>
        /// Refreshes the view model from external.
        /// </summary>
        public void RefreshFromExternal()
        {
            // We just want to call the lowest level here 
            base.Refresh();
            // Synchronous counterpart of Refresh: everything below runs on the calling thread.
            var selectedDevice = this.GetSelectedDevice();
            if (null == selectedDevice)
            {
                // With no selected device, the flags are set and the existing core and choosers
                // are left as they are.
                this.Loaded = true;
                this.HasNoCurrentIdentifiable = true;
                return;
            }

            // Cancelling the old source stops an in-flight background Refresh at its next token
            // check and keeps its continuation from running.
            this._tokenSource?.Cancel();
            this._tokenSource = new CancellationTokenSource();
            var cancellationToken = this._tokenSource.Token;
            this.InitChooser(cancellationToken);

            // Cancellation here means a newer refresh took over during chooser building, so no
            // core is built and the view shows the no-identifiable state.
            if (cancellationToken.IsCancellationRequested)
            {
                base.Reset();
                this.Loaded = true;
                this.HasNoCurrentIdentifiable = true;
                return;
            }

            // The factory takes the choosers in the same order as the result page's value object.
            var configuratorFactory = new SiriusPlantConfiguratorFactory(this._contactorChooser, this._motorStarterProtectorChooser, this._electronicOverloadRelayChooser, this._thermalOverloadRelayChooser, this._combinationChooser, this._configurationWizardService);
            // Persistence is bound to the device resolved at the start of this refresh.
            var persistenceManager = UserSelectionPersistenceManager.CreateManagerWithPersistence(this._logger, selectedDevice, this.UserSelectionService);
            var modelInitializer = new SiriusPlantModelInitializer();
            this.Core = new UserSelectionConfiguratorCore(persistenceManager, this._changeTracking, configuratorFactory, modelInitializer, this._textAppComponent, this._commercialService, this._infoWaitingPopupService, this._localAppComponent, this._dialogService, this.UserSelectionService);
            // Base state is cleared before Loaded is set and the new core is passed to the base
            // refresh.
            base.Reset();
            this.Loaded = true;
            base.Refresh(this.Core);
        }

        /// <summary>
        ///     Refreshes this instance.
        /// </summary>
        public override void Refresh()
        {
            // We just want to call the lowest level here 
            base.Refresh();
            var selectedDevice = this.GetSelectedDevice();
            if (null == selectedDevice)
            {
                this.Loaded = true;
                this.HasNoCurrentIdentifiable = true;
                return;
            }

            // Same hand-over as in RefreshFromExternal: the previous background build is cancelled
            // before a new token is issued.
            this._tokenSource?.Cancel();
            this._tokenSource = new CancellationTokenSource();

            var cancellationToken = this._tokenSource.Token;

            // Captured on the calling thread so the continuation runs back there; this throws
            // InvalidOperationException when the thread has no synchronization context.
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();

            // The choosers and the core are built on a thread-pool thread, and InitChooser writes
            // the chooser fields from that thread.
            Task.Factory.StartNew(() =>
            {
                this.InitChooser(cancellationToken);

                if (cancellationToken.IsCancellationRequested)
                {
                    // Because the continuation is registered with the same token, a cancelled pass
                    // does not reach it, so this null is not assigned to Core.
                    return null;
                }

                var configuratorFactory = new SiriusPlantConfiguratorFactory(this._contactorChooser, this._motorStarterProtectorChooser, this._electronicOverloadRelayChooser, this._thermalOverloadRelayChooser, this._combinationChooser, this._configurationWizardService);
                var persistenceManager = UserSelectionPersistenceManager.CreateManagerWithPersistence(this._logger, selectedDevice, this.UserSelectionService);
                var modelInitializer = new SiriusPlantModelInitializer();
                return new UserSelectionConfiguratorCore(persistenceManager, this._changeTracking, configuratorFactory, modelInitializer, this._textAppComponent, this._commercialService, this._infoWaitingPopupService, this._localAppComponent, this._dialogService, this.UserSelectionService);
            }, cancellationToken).ContinueWith(taskResult =>
            {
                // A faulted build is logged and the view falls back to the no-identifiable state
                // instead of using a partial core.
                if (null == taskResult || !taskResult.IsCompleted || null != taskResult.Exception)
                {
                    if (null != taskResult?.Exception)
                    {
                        this._logger.Error(taskResult.Exception, this);
                    }
                    base.Reset();
                    this.Loaded = true;
                    this.HasNoCurrentIdentifiable = true;
                    return;
                }

                // Core is replaced only here, on the captured context, after a successful build.
                this.Core = taskResult.Result;
                base.Reset();
                this.Loaded = true;
                base.Refresh(this.Core);
            }, cancellationToken, TaskContinuationOptions.None, scheduler);
        }

        /// <summary>
        ///     Resets this instance.
        /// </summary>
        public override void Reset()
        {
            // The base state is reset first, then the choosers and the core, each skipped when it
            // was never built.
            base.Reset();
            this._contactorChooser?.Reset();
            this._combinationChooser?.Reset();
            this._motorStarterProtectorChooser?.Reset();
            this._electronicOverloadRelayChooser?.Reset();
            this._thermalOverloadRelayChooser?.Reset();
            this.Core?.Reset();
        }

        #endregion
    }
}
