/*
 * Builds the wizard pages of the identification configurator for whichever identification device
 * is currently selected in the business state machine. Refresh finds that device and creates a
 * ServiceWrapper around the shared services. It then builds a device-type-specific factory, a
 * persistence manager and a configurator core, and hands the core to the base Refresh. GetPages,
 * which the base class calls, picks the page list by the same DeviceTypeId, so the three type
 * switches must accept the same strings. For plant configurations, two extra cores for code
 * reading and RFID share the plant's persistence manager. Page visibility then follows the
 * IdentificationType option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.IdentCommunication;
using Cyravex.Talnedor.Product.IdentConfigurator.IdentPlantConfigurator;
using Cyravex.Talnedor.Product.IdentConfigurator.IdentPlantConfigurator.ViewModels;
using Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator;
using Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    public class IdentConfiguratorMainViewModel : UserSelectionConfiguratorMainViewModel
    {
        /// <summary>
        /// Module name handed to the base constructor.
        /// </summary>
        public const string ApplikationModuleName = "IdentConfigurator";

        private readonly IStateMachineClientBusiness _businessStateMachineClient;
        private readonly IChangeTrackingService _changeTrackingService;
        private readonly ICommercialService _commercialService;
        private readonly IDialogService _dialogService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ILogger _logger;
        private readonly IPopupService _popupService;
        private readonly IAccessoryTypeService _accessoryTypeService;
        private readonly IProductService _productService;
        private readonly ISolutionGraph _solutionGraph;
        private readonly ITextAppComponent _textAppComponent;
        private readonly IInfoWaitingPopUpService _waitingPopUpService;

        /// <summary>
        /// Both fields are replaced on every Refresh that finds a device. The page builders read
        /// _serviceWrapper, so they must run after Refresh has set it.
        /// </summary>
        private IUserSelectionPersistenceManager _persistenceManager;
        private ServiceWrapper _serviceWrapper;

        /// <summary>
        /// These two cores are created only for "IdentPlantConfiguration" devices and stay null
        /// until the first such refresh. Reset detaches this class's handler from them.
        /// </summary>
        private IUserSelectionConfiguratorCore _codeReaderCore;
        private IUserSelectionConfiguratorCore _rfidCore;
        private readonly IDeviceFactoryService _deviceFactoryService;

        public IdentConfiguratorMainViewModel(
            ILogger logger,
            IDialogService dialogService,
            IInfoWaitingPopUpService waitingPopUpService,
            ITextAppComponent textAppComponent,
            ILocaleAppComponent localeAppComponent,
            IStateMachineClientBusiness businessStateMachineClient,
            IChangeTrackingService changeTrackingService,
            ICommercialService commercialService,
            IProductService productService,
            ISolutionGraph solutionGraph,
            IUserSelectionService userSelectionService,
            IPopupService popupService,
            IAccessoryTypeService accessoryTypeService,
            IDeviceFactoryService deviceFactoryService)
            : base(ApplikationModuleName, userSelectionService)
        {
            _businessStateMachineClient = businessStateMachineClient;
            _solutionGraph = solutionGraph;
            _logger = logger;
            _changeTrackingService = changeTrackingService;
            _textAppComponent = textAppComponent;
            _commercialService = commercialService;
            _waitingPopUpService = waitingPopUpService;
            _productService = productService;
            _localeAppComponent = localeAppComponent;
            _dialogService = dialogService;
            _popupService = popupService;
            _accessoryTypeService = accessoryTypeService;
            _deviceFactoryService = deviceFactoryService;
        }

        /// <summary>
        /// Each call builds a new core from the given persistence manager, the factory and its
        /// ModelInitializer, and the services injected into this class.
        /// </summary>
        private IUserSelectionConfiguratorCore CreateCore(IUserSelectionPersistenceManager persistenceManager,
            CommonIdentConfiguratorFactory factory)
        {
            return new UserSelectionConfiguratorCore(persistenceManager, _changeTrackingService, factory,
                factory.ModelInitializer, _textAppComponent, _commercialService, _waitingPopUpService, _localeAppComponent,
                _dialogService, UserSelectionService);
        }

        /// <summary>
        /// Maps DeviceTypeId to a factory. "RfidSystems", "HandheldSystems" and "IdentTransponder"
        /// all get an RfidConfiguratorFactory. Any other string outside the listed cases throws
        /// IdentConfiguratorException. Apart from the plant factory, the factories take the device
        /// from serviceWrapper.CurrentDevice rather than from the argument; Refresh builds the
        /// wrapper from that same device.
        /// </summary>
        private static CommonIdentConfiguratorFactory CreateFactory(Device device, ServiceWrapper serviceWrapper)
        {
            switch (device.DeviceTypeId)
            {
                case "IdentPlantConfiguration":
                    return new IdentPlantConfiguratorFactory(serviceWrapper);
                case "RfidSystems":
                case "HandheldSystems":
                    return new RfidConfiguratorFactory(serviceWrapper, serviceWrapper.GlobalSolutionGraph, serviceWrapper.CurrentDevice);
                case "CodeReadingSystems":
                    return new CodeReaderConfiguratorFactory(serviceWrapper, serviceWrapper.GlobalSolutionGraph, serviceWrapper.CurrentDevice);
                case "IdentTransponder":
                    return new RfidConfiguratorFactory(serviceWrapper, serviceWrapper.GlobalSolutionGraph, serviceWrapper.CurrentDevice);
                case "IdentCommunication":
                    return new IdentCommunicationFactory(serviceWrapper, serviceWrapper.GlobalSolutionGraph, serviceWrapper.CurrentDevice);
                default:
                    throw new IdentConfiguratorException("DeviceType " + device.DeviceTypeId + " is not supported.");
            }
        }

        /// <summary>
        /// The plant configuration gets its own persistence manager, and the other five supported
        /// types share IdentPersistenceManagerWithActions. The accepted types must match
        /// CreateFactory and GetPages, or Refresh throws part-way.
        /// </summary>
        private IUserSelectionPersistenceManager CreatePersistenceManager(Device device)
        {
            switch (device.DeviceTypeId)
            {
                case "IdentPlantConfiguration":
                    return new IdentPlantPersistenceManager(_logger, device, UserSelectionService);
                case "RfidSystems":
                case "CodeReadingSystems":
                case "IdentTransponder":
                case "IdentCommunication":
                case "HandheldSystems":
                    return new IdentPersistenceManagerWithActions(_logger, device, UserSelectionService);
                default:
                    throw new IdentConfiguratorException("DeviceType " + device.DeviceTypeId + " is not supported.");
            }
        }

        /// <summary>
        /// Lazily tags each page as CodeReaderPage as it is yielded, so every enumeration creates
        /// and tags new page objects.
        /// </summary>
        private IEnumerable<PageViewModel> GetCodeReadingPages(IUserSelectionConfiguratorCore core)
        {
            foreach (IdentPageViewModel identPageViewModel in GetPagesForCodeReaderCore(core))
            {
                identPageViewModel.PageType = IdentPageType.CodeReaderPage;
                yield return identPageViewModel;
            }
        }

        /// <summary>
        /// The standalone code reader sequence ends with an overview page, which the plant variant
        /// below leaves out.
        /// </summary>
        private IEnumerable<IdentPageViewModel> GetPagesForCodeReaderCore(IUserSelectionConfiguratorCore core)
        {
            yield return new SystemPageViewModel(core);
            yield return new CameraAndLensPageViewModel(core, _productService);
            yield return new LightsAndFiltersPageViewModel(core);
            yield return new CommunicationPageViewModel(core, _serviceWrapper);
            yield return new ConnectionPageViewModel(core);
            yield return new AccessoryPageViewModel(core);
            yield return new OverviewPageViewModel(core, _solutionGraph);
        }

        /// <summary>
        /// These pages are not retagged, so they keep the PageType they receive on construction.
        /// </summary>
        private IEnumerable<IdentPageViewModel> GetPagesForTransponderCore(IUserSelectionConfiguratorCore core)
        {
            yield return new PropertiesPageViewModel(core);
            yield return new TransponderAndReaderPageViewModel(core, _serviceWrapper);
            yield return new OverviewPageViewModel(core, _solutionGraph);
        }

        /// <summary>
        /// The same pages as the standalone code reader list but without the overview, because the
        /// plant sequence ends with one shared result page.
        /// </summary>
        private IEnumerable<IdentPageViewModel> GetIdentCodeReaderPages(IUserSelectionConfiguratorCore codeReaderCore)
        {
            yield return new SystemPageViewModel(codeReaderCore);
            yield return new CameraAndLensPageViewModel(codeReaderCore, _productService);
            yield return new LightsAndFiltersPageViewModel(codeReaderCore);
            yield return new CommunicationPageViewModel(codeReaderCore, _serviceWrapper);
            yield return new ConnectionPageViewModel(codeReaderCore);
            yield return new AccessoryPageViewModel(codeReaderCore);
        }

        /// <summary>
        /// The start page uses the plant core, while the middle pages are bound to _codeReaderCore
        /// and _rfidCore and tagged by kind so RefreshPagesVisibility can switch them. The result
        /// page gets all three cores. Enumerating this before Refresh has created the sub-cores
        /// would pass null cores to the pages.
        /// </summary>
        private IEnumerable<PageViewModel> GetIdentPlantPages(IUserSelectionConfiguratorCore core)
        {
            yield return new StartPageViewModel(core);

            // Reads the field rather than the parameter: these pages belong to the code reader
            // sub-core, not to the plant core.
            foreach (IdentPageViewModel identPageViewModel in GetIdentCodeReaderPages(_codeReaderCore))
            {
                identPageViewModel.PageType = IdentPageType.CodeReaderPage;
                yield return identPageViewModel;
            }

            foreach (IdentPageViewModel identPageViewModel in GetIdentRfidPages(_rfidCore))
            {
                identPageViewModel.PageType = IdentPageType.RfidPage;
                yield return identPageViewModel;
            }

            yield return new ResultPageViewModel(core, _rfidCore, _codeReaderCore, _serviceWrapper, _deviceFactoryService);
        }

        /// <summary>
        /// The RFID part of the plant sequence, without the overview page.
        /// </summary>
        private IEnumerable<IdentPageViewModel> GetIdentRfidPages(IUserSelectionConfiguratorCore rfidCore)
        {
            yield return new PropertiesPageViewModel(rfidCore);
            yield return new TransponderAndReaderPageViewModel(rfidCore, _serviceWrapper);
            yield return new CommunicationPageViewModel(rfidCore, _serviceWrapper);
            yield return new ConnectionPageViewModel(rfidCore);
        }

        /// <summary>
        /// Re-reads the selected device instead of asking the core, so the selection must still
        /// resolve to a supported identification device when the base class enumerates pages. An
        /// unknown type throws IdentConfiguratorException.
        /// </summary>
        protected override IEnumerable<PageViewModel> GetPages(IUserSelectionConfiguratorCore core)
        {
            string selectedDeviceType = GetSelectedDevice().DeviceTypeId;
            switch (selectedDeviceType)
            {
                case "IdentPlantConfiguration":
                    return GetIdentPlantPages(core);
                case "RfidSystems":
                case "HandheldSystems":
                    return GetRfidPages(core);
                case "CodeReadingSystems":
                    return GetCodeReadingPages(core);
                case "IdentTransponder":
                    return GetPagesForTransponderCore(core);
                case "IdentCommunication":
                    return GetPagesForIdentCommunication(core);
                default:
                    throw new IdentConfiguratorException("DeviceType " + selectedDeviceType + " is not supported.");
            }
        }

        /// <summary>
        /// Communication-only devices get two pages, left untagged.
        /// </summary>
        private IEnumerable<PageViewModel> GetPagesForIdentCommunication(IUserSelectionConfiguratorCore core)
        {
            yield return new CommunicationPageViewModel(core, _serviceWrapper);
            yield return new OverviewPageViewModel(core, _solutionGraph);
        }

        /// <summary>
        /// Used for both "RfidSystems" and "HandheldSystems".
        /// </summary>
        private IEnumerable<PageViewModel> GetRfidPages(IUserSelectionConfiguratorCore core)
        {
            foreach (IdentPageViewModel identPageViewModel in GetPagesForRfidCore(core))
            {
                identPageViewModel.PageType = IdentPageType.RfidPage;
                yield return identPageViewModel;
            }
        }

        private IEnumerable<IdentPageViewModel> GetPagesForRfidCore(IUserSelectionConfiguratorCore core)
        {
            yield return new PropertiesPageViewModel(core);
            yield return new TransponderAndReaderPageViewModel(core, _serviceWrapper);
            yield return new CommunicationPageViewModel(core, _serviceWrapper);
            yield return new ConnectionPageViewModel(core);
            yield return new OverviewPageViewModel(core, _solutionGraph);
        }

        /// <summary>
        /// Tries the current state first: if it is a DevicesSelectedState whose device type is in
        /// IdentificationSystems.All, that device wins. Otherwise it falls back to the last
        /// recorded DevicesSelectedState, which also needs its device to still exist in the
        /// solution graph. If neither matches, it returns null.
        /// </summary>
        private Device GetSelectedDevice()
        {
            var selectedState =
                _businessStateMachineClient.GetCurrentState() as Business.SelectionTool.States.DevicesSelectedState;
            if (selectedState != null && DeviceTypes.IdentificationSystems.All.Contains(selectedState.Device.DeviceTypeId))
            {
                return selectedState.Device;
            }

            var lastState =
                _businessStateMachineClient.GetState<Business.SelectionTool.States.DevicesSelectedState>();
            if (lastState != null &&
                _solutionGraph.ExistsIdentifiable(lastState.Device) &&
                DeviceTypes.IdentificationSystems.All.Contains(lastState.Device.DeviceTypeId))
            {
                return lastState.Device;
            }

            return null;
        }

        public override void Refresh()
        {
            base.Refresh();

            Device selectedDevice = GetSelectedDevice();
            // With no identification device, the view is flagged loaded and empty and no core is
            // built. Any cores from an earlier refresh are left as they are.
            if (selectedDevice == null)
            {
                Loaded = true;
                HasNoCurrentIdentifiable = true;
                return;
            }

            Device currentDevice = GetSelectedDevice();
            // The wrapper must exist before the factory, because the factories read
            // GlobalSolutionGraph and CurrentDevice from it.
            _serviceWrapper = new ServiceWrapper(_productService, _localeAppComponent, _logger, _textAppComponent,
                _popupService, _solutionGraph, currentDevice, _changeTrackingService, _commercialService,
                _waitingPopUpService, _dialogService, UserSelectionService, _accessoryTypeService);

            CommonIdentConfiguratorFactory factory = CreateFactory(currentDevice, _serviceWrapper);
            _persistenceManager = CreatePersistenceManager(currentDevice);
            var core = CreateCore(_persistenceManager, factory);

            // Reset runs before the sub-core fields are overwritten so it can detach the handler
            // from, and reset, the previous sub-cores.
            Reset();

            Loaded = true;

            if (selectedDevice.DeviceTypeId == "IdentPlantConfiguration")
            {
                // Both sub-cores share the plant core's persistence manager and are bound to the
                // same current device.
                _codeReaderCore = CreateCore(_persistenceManager,
                    new CodeReaderConfiguratorFactory(_serviceWrapper, _serviceWrapper.GlobalSolutionGraph, _serviceWrapper.CurrentDevice));
                _rfidCore =
                    CreateCore(_persistenceManager, new RfidConfiguratorFactory(_serviceWrapper, _serviceWrapper.GlobalSolutionGraph, _serviceWrapper.CurrentDevice));

                // Detached again in Reset.
                _codeReaderCore.TechnicalCompareRequested += OnTechnicalCompareRequested;
                _rfidCore.TechnicalCompareRequested += OnTechnicalCompareRequested;
            }

            // Base refresh with the main core; for plant configurations the sub-cores must already
            // exist by now, because GetIdentPlantPages reads them.
            Refresh(core);


            if (currentDevice.DeviceTypeId == "IdentPlantConfiguration")
            {
                // Comes after Refresh(core) because RefreshPagesVisibility filters the current
                // Pages. The handler tracks later changes to IdentificationType, and the following
                // call applies its current value.
                core.Model.ObjectChanged += OnObjectChanged;
                RefreshPagesVisibility(IdentPlantStructureHelper.GetIdentificationTypeOption(core.Model));
            }
        }

        /// <summary>
        /// Detaches before resetting the sub-cores, then lets the base class reset its own state
        /// last.
        /// </summary>
        public override void Reset()
        {
            if (_codeReaderCore != null)
            {
                _codeReaderCore.TechnicalCompareRequested -= OnTechnicalCompareRequested;
            }
            if (_rfidCore != null)
            {
                _rfidCore.TechnicalCompareRequested -= OnTechnicalCompareRequested;
            }
            _codeReaderCore?.Reset();
            _rfidCore?.Reset();
            base.Reset();
        }

        /// <summary>
        /// Reacts only to an optional string named "IdentificationType"; any other sender or option
        /// name leaves visibility unchanged.
        /// </summary>
        private void OnObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            if (sender is UserSelectionConfiguratorOptionalString)
            {
                var optionalString = (UserSelectionConfiguratorOptionalString)sender;
                if (optionalString.Name != "IdentificationType")
                {
                    return;
                }

                RefreshPagesVisibility(optionalString);
            }
        }

        /// <summary>
        /// A null option leaves every page as it is. With a value, "Rfid" shows RfidPage and
        /// IdentConfiguratorPage pages and hides CodeReaderPage ones; any other value shows the
        /// code reader pages instead. With no value, every page except IdentConfiguratorPage ones
        /// is hidden, and those are not set visible.
        /// </summary>
        private void RefreshPagesVisibility(UserSelectionConfiguratorOptionalString rfidCodeReader)
        {
            if (rfidCodeReader == null)
            {
                return;
            }

            // Pages that are not IdentPageViewModel are never touched here.
            IEnumerable<IdentPageViewModel> identPages = Pages.OfType<IdentPageViewModel>();

            if (rfidCodeReader.HasValue)
            {
                var desiredPageType = rfidCodeReader.ValueIsEqualTo("Rfid")
                    ? IdentPageType.RfidPage
                    : IdentPageType.CodeReaderPage;
                identPages.ForEach(page =>
                    page.ShowPage = page.PageType == desiredPageType || page.PageType == IdentPageType.IdentConfiguratorPage);
            }
            else
            {
                identPages.Where(identPage => identPage.PageType != IdentPageType.IdentConfiguratorPage)
                    .ForEach(page => page.ShowPage = false);
            }
        }
    }
}
