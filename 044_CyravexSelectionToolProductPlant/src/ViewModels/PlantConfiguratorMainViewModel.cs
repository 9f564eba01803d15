/*
 * Main view model of the plant configurator. It looks up the device to edit in the business state
 * machine, either the current state or a still-existing one from its history. From that device it
 * builds a UserSelectionConfiguratorCore with a PlantConfigurationFactory and a persistence
 * manager. Once a core exists it resets itself, stores the core, sets Loaded and calls
 * Refresh(Core). RefreshInternal builds the core on a BackgroundWorker and finishes in
 * OnCoreCreated, while RefreshFromExternal does the same work synchronously. GetPages supplies the
 * ten page view models in a fixed order, and Reset resets and drops the current core.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using System.ComponentModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Windows.Prism;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation;
using Cyravex.Business.SelectionTool.States;
using Cyravex.ComponentModel;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
    public class PlantConfiguratorMainViewModel : UserSelectionConfiguratorMainViewModel
    {
        // Anwendungsmodulname
        // Um den Anwendungsmodulnamen aus der Applikation zu bannen wurde eine Konstante angelegt,
        // die auch Z.b. bei Zusatzdaten gebraucht wird.
        public const string ApplikationModuleName = "PlantConfigurator";

        #region Constructor
        private readonly IStateMachineClientBusiness _businessStateMachineClient;

        private readonly IChangeTrackingService _changeTrackingService;

        private readonly ICommercialService _commercialService;

        private readonly IDialogService _dialogService;

        /// <summary>
        /// Created once in the constructor and handed to every factory and to the result page, so
        /// all cores built by this instance share one host.
        /// </summary>
        private readonly AsiConfiguratorHost _host;

        private readonly IInfoWaitingPopUpService _waitingPopUpService;

        private readonly ServiceWrapper _wrapper;

        /// <summary>
        /// Only stores the services and creates the host. No core exists until one of the refresh
        /// paths has run.
        /// </summary>
        public PlantConfiguratorMainViewModel(ServiceWrapper wrapper, IChangeTrackingService changeTrackingService,
                                              ICommercialService commercialService, IInfoWaitingPopUpService waitingPopUpService,
                                              IDialogService dialogService,
                                              IStateMachineClientBusiness businessStateMachineClient,
                                              IUserSelectionService userSelectionService)
            : base(ApplikationModuleName, userSelectionService)
        {
            _wrapper = wrapper;
            _changeTrackingService = changeTrackingService;
            _commercialService = commercialService;
            _waitingPopUpService = waitingPopUpService;
            _dialogService = dialogService;
            _businessStateMachineClient = businessStateMachineClient;
            CompositionToProjectMapping compositionToProjectMapping = new CompositionToProjectMapping();
            _host = new AsiConfiguratorHost(compositionToProjectMapping);
        }
        #endregion

        /// <summary>
        /// Core-Komponente
        /// </summary>
        public IUserSelectionConfiguratorCore Core { get; private set; }

        #region Methods

        /// <summary>
        /// DoWork handler, so it runs on a worker thread. It unsubscribes itself first, and its
        /// result travels through e.Result to OnCoreCreated. An exception thrown here arrives there
        /// as e.Error.
        /// </summary>
        private void CreateCore(object sender, DoWorkEventArgs e)
        {
            ((BackgroundWorker)sender).DoWork -= CreateCore;

            var plantConfiguration = GetSelectedPlantConfiguration();

            // Core erzeugen
            PlantConfigurationFactory factory = new PlantConfigurationFactory(_wrapper, _host);
            // The persistence manager is built from the selected device, which RefreshInternal has
            // already checked for null before starting the worker.
            var persistenceManager = UserSelectionPersistenceManager.CreateManagerWithPersistence(_wrapper.Logger, plantConfiguration, base.UserSelectionService);
            e.Result = new UserSelectionConfiguratorCore(persistenceManager, _changeTrackingService, factory, factory, _wrapper.TextAppComponent,
                _commercialService, _waitingPopUpService, _wrapper.LocaleAppComponent, _dialogService, base.UserSelectionService);
        }

        /// <summary>
        /// Builds the same core as CreateCore but on the caller's thread. There is no null check on
        /// the device here; RefreshFromExternal performs that check before calling.
        /// </summary>
        public UserSelectionConfiguratorCore CreateCoreFromExternal()
        {
            var plantConfiguration = GetSelectedPlantConfiguration();

            // Core erzeugen
            PlantConfigurationFactory factory = new PlantConfigurationFactory(_wrapper, _host);
            return new UserSelectionConfiguratorCore(UserSelectionPersistenceManager.CreateManagerWithPersistence(_wrapper.Logger, plantConfiguration, base.UserSelectionService), _changeTrackingService, factory, factory, _wrapper.TextAppComponent,
                _commercialService, _waitingPopUpService, _wrapper.LocaleAppComponent, _dialogService, base.UserSelectionService);
        }

        /// <summary>
        /// An iterator, so the page view models are created only when enumerated, and new instances
        /// are created on every enumeration. DecentralModulesPageViewModel serves two pages,
        /// "DecentralModules" and "DecentralModulesOutside".
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<PageViewModel> GetPages(IUserSelectionConfiguratorCore core)
        {
            yield return new SystemPageViewModel(core, core.GetPage("System"));
            yield return new CentralModulesPageViewModel(core, core.GetPage("CentralModules"));
            yield return new DecentralModulesPageViewModel(core, core.GetPage("DecentralModules"));
            yield return new DecentralModulesPageViewModel(core, core.GetPage("DecentralModulesOutside"));
            yield return new CpuImPageViewModel(core, core.GetPage("CpuIm"));
            yield return new NetworkPageViewModel(core, core.GetPage("Network"));
            yield return new PowerSupplyPageViewModel(core, core.GetPage("PowerSupply"));
            yield return new AsiSystemPageViewModel(core, core.GetPage("AsInterface"));
            yield return new SoftwarePageViewModel(core, core.GetPage("Software"));
            yield return new ResultPageViewModel(core, core.GetPage("Result"), _wrapper, _host);
        }

        /// <summary>
        /// The current state is preferred. A DevicesSelectedState from the history counts only if
        /// its device still exists in the global solution graph, and null means no usable device
        /// was found.
        /// </summary>
        private Cyravex.Business.SelectionTool.Model.Device GetSelectedPlantConfiguration()
        {
            // Bearbeitung aus Solution oder Arbeitsmappendaten?
            var selectDevicesState = _businessStateMachineClient.GetCurrentState()
                        as DevicesSelectedState;
            if (selectDevicesState != null)
            {
                return selectDevicesState.Device;
            }

            // ,,.. sonst testen ob es einen Zustand DevicesSelectedState in der Historie gibt
            selectDevicesState = _businessStateMachineClient.GetState<DevicesSelectedState>();
            if (selectDevicesState != null && _wrapper.GlobalSolutionGraph.ExistsIdentifiable(selectDevicesState.Device))
            {
                return selectDevicesState.Device;
            }

            return null;
        }

        /// <summary>
        /// Core-Komponente fertig erzeugt
        /// </summary>
        /// <param name="sender">Ausloesendes Element</param>
        /// <param name="e">Argumente</param>
        private void OnCoreCreated(object sender, RunWorkerCompletedEventArgs e)
        {
            ((BackgroundWorker)sender).RunWorkerCompleted -= OnCoreCreated;

            var core = e.Error == null ? e.Result as IUserSelectionConfiguratorCore : null;
            if (core == null)
            {
                return;
            }

            // Reset runs through the override, which resets and nulls the previous core. The new
            // core is then assigned, marked loaded and refreshed, all inside one lock.
            lock (this)
            {
                // Komponenten zurücksetzen
                Reset();
                Core = core;

                Loaded = true;
                Refresh(Core);
            }

            // Trigger Statistik
            _wrapper.StatisticsService.RecordAsync(Cyravex.Business.GlobalConstants.StatisticsEventIds.PlantConfiguratorOpenPlantConfigurator);
        }

        /// <summary>
        /// Same steps as OnCoreCreated but without the lock and without recording statistics.
        /// </summary>
        private void OnCoreCreatedFromExternal(UserSelectionConfiguratorCore core)
        {
            if (core == null)
            {
                return;
            }

            // Komponenten zurücksetzen
            Reset();
            Core = core;

            Loaded = true;
            Refresh(Core);
        }

        /// <summary>
        /// The base refresh runs first, then the asynchronous core build starts.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            RefreshInternal();
        }
        /// <summary>
        /// Synchronous variant of RefreshInternal. The core is built and assigned before this
        /// method returns.
        /// </summary>
        public void RefreshFromExternal()
        {
            var plantConfiguration = GetSelectedPlantConfiguration();

            // Wurde der Server neu gestartet? Wenn ja, dann wird das selektierte Projekt nicht mehr im State Space
            // gehalten. (beim HandleApplicationDisplay wird von der Engine das Projekt im glb referenziert)
            // HasNoCurrentIdentifiable führt beim Eintritt dazu, dass der aktuell gehaltene State der StateMachine 
            // erneuert wird. 
            if (null == plantConfiguration)
            {
                Loaded = true;
                HasNoCurrentIdentifiable = true;
                return;
            }

            // The old core is reset before the new one is built. OnCoreCreatedFromExternal then
            // calls Reset, which reaches it again through ResetInternal.
            if (null != Core) Core.Reset();

            //Funktioniert nicht: do not do threading in MCS
            var core = CreateCoreFromExternal();
            OnCoreCreatedFromExternal(core);
        }
        /// <summary>
        /// Returns as soon as the worker has started, so Core is assigned later in OnCoreCreated.
        /// When started from a thread with a synchronization context, such as the UI thread,
        /// BackgroundWorker raises the completion on that thread.
        /// </summary>
        internal void RefreshInternal()
        {
            // Wurde der Server neu gestartet? Wenn ja, dann wird das selektierte Projekt nicht mehr im State Space
            // gehalten. (beim HandleApplicationDisplay wird von der Engine das Projekt im glb referenziert)
            // HasNoCurrentIdentifiable führt beim Eintritt dazu, dass der aktuell gehaltene State der StateMachine 
            // erneuert wird. 
            var plantConfiguration = GetSelectedPlantConfiguration();
            if (null == plantConfiguration)
            {
                Loaded = true;
                HasNoCurrentIdentifiable = true;
                return;
            }

            if (null != Core)
                Core.Reset();

            // Each call creates a separate worker. If two calls overlap, whichever worker
            // completes last decides the final Core.
            var worker = new BackgroundWorker();

            worker.DoWork += CreateCore;
            worker.RunWorkerCompleted += OnCoreCreated;

            worker.RunWorkerAsync();
        }

        /// <summary>
        /// The base teardown runs first, then the current core is released.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            ResetInternal();
        }
        /// <summary>
        /// A second call does nothing, because Core is already null after the first.
        /// </summary>
        public void ResetInternal()
        {
            if (null == Core)
                return;

            Core.Reset();
            Core = null;
        }

        #endregion Methods
    }
}
