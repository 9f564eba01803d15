/*
 * Drives the catalog through which a new device is created. Refresh picks the target project and
 * builds a catalog presenter whose CatalogFinished event feeds OnCatalogFinished; Reset detaches
 * and disposes that presenter. Depending on the chosen item, it creates a device from an article,
 * a device type or a filter, or hands a device family to its assistant module. Each creation path
 * subscribes to the messenger first, and the first DevicesCreatedMessage unsubscribes and
 * navigates to the new device in the current portal or project view. Services are fetched once, in
 * the constructor.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using System;
using System.Linq;

namespace Cyravex.Talnedor.Product.NewDevice.ViewModels
{
    public class MasterViewModel : ModuleViewModelBase
    {
        #region Constants

        /// <summary>
        /// Application module Key für MasterApplicationModul.
        /// </summary>
        public const string ApplikationModuleName = "NewDevice";

        #endregion

        #region Services

        /// <summary>
        /// Set only by DefineServices; they stay null when no service locator is current.
        /// </summary>
        IStateMachineClientApplication _applicationStateClient;
        IStateMachineClientBusiness _businessStateClient;
        IProductService _productService;
        IProductApplicationService _productApplicationService;
        IMessenger _messenger;
        ILocaleAppComponent _localeAppComponent;
        ILogger _logger;

        #endregion

        #region Propertys

        /// <summary>
        /// Set true only when building the catalog presenter throws in Refresh, and cleared at the
        /// start of every Refresh.
        /// </summary>
        private bool _catalogInvalied;
        /// <summary>
        /// True: Catalog can not generated.
        /// False: Catalog was generated.
        /// Default: False
        /// </summary>
        public bool CatalogInvalied
        {
            get { return _catalogInvalied; }
            set
            {
                _catalogInvalied = value;
                RaisePropertyChanged(() => CatalogInvalied);
            }
        }

        private bool _catalogLoading;
        /// <summary>
        /// True: loading in progress
        /// False: loading stopped, no datas.
        /// Default: False
        /// </summary>
        public bool CatalogLoading
        {
            get { return _catalogLoading; }
            set
            {
                _catalogLoading = value;
                RaisePropertyChanged(() => CatalogLoading);
            }
        }

        /// <summary>
        /// Project that the creation commands use; Refresh fills it and Reset clears it.
        /// </summary>
        private Project _targetProject;

        /// <summary>
        /// The project in which the device should be created.
        /// </summary>
        internal Project PreferTarget { get; set; }

        private ICatalogPresenter _catalogPresenter;
        /// <summary>
        /// Catalog presenter for the catalogarea
        /// </summary>
        public ICatalogPresenter CatalogPresenter
        {
            get { return _catalogPresenter; }
            set
            {
                _catalogPresenter = value;
                RaisePropertyChanged(() => CatalogPresenter);
            }
        }

        /// <summary>
        /// This CatalogItem should be preselected.
        /// </summary>
        public string PreCatalogItem { get; set; }

        #endregion

        #region Constructor, (Finalizer)
        public MasterViewModel()
            : base(ApplikationModuleName)
        {
            DefineServices();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Resolves the device type for an article and creates the device. Example: an article with
        /// device types A and B defaults to A, but a non-empty DeviceType property found by
        /// GetDeviceTypeFromCatalog replaces it; with a single type, no lookup is made.
        /// </summary>
        private void CreateArticle(CatalogItem catalogItem)
        {
            // Subscribed before the command runs, so that a message published while the command
            // executes reaches OnDeviceCreatedMessage, which then unsubscribes.
            _messenger.Subscribe<IdentifiableMessage>(OnDeviceCreatedMessage, message => message is DevicesCreatedMessage);

            var deviceTypes = _productService.GetDeviceTypesForArticle(catalogItem.Id).ToList();

            // An article without device types of its own falls back to its parent, which must be a
            // catalog item of type "DeviceType"; otherwise creation fails with NewDeviceException.
            if (!deviceTypes.Any())
            {
                var parentItem = catalogItem.ParentCatalogItem;
                if (null == parentItem || parentItem.CatalogItemType != "DeviceType")
                    throw new NewDeviceException(string.Format("No deviceType for article {0} is not available.", catalogItem.Id));

                deviceTypes =
                    parentItem.Yield().Select(s => new DeviceType(s.Id, _productService.GetDeviceFamily(s.Id))).ToList();
            }

            var deviceType = deviceTypes.First().Name;
            if (deviceTypes.Count > 1)
            {
                var devTypeFromCatalog = GetDeviceTypeFromCatalog(catalogItem);
                if (!string.IsNullOrEmpty(devTypeFromCatalog))
                    deviceType = devTypeFromCatalog;
            }

            CreateDeviceCommandHelper.ExecuteCreateDeviceCommand(_productService, _targetProject, deviceType, catalogItem.Id);
        }

        /// <summary>
        /// A filter item supplies its own creation action through CatalogResult.CreationByFilter; a
        /// null action throws before anything is subscribed.
        /// </summary>
        private void CreateByFilter(Action creationByFilterFunc)
        {
            if (creationByFilterFunc == null)
                throw new ArgumentNullException(nameof(creationByFilterFunc));

            _messenger.Subscribe<IdentifiableMessage>(OnDeviceCreatedMessage, message => message is DevicesCreatedMessage);

            creationByFilterFunc();
        }

        private void CreateDevice(CatalogItem catalogItem)
        {
            _messenger.Subscribe<IdentifiableMessage>(OnDeviceCreatedMessage, message => message is DevicesCreatedMessage);

            // For a device-type item, the item id serves as the device type and no article is
            // passed.
            CreateDeviceCommandHelper.ExecuteCreateDeviceCommand(_productService, _targetProject, catalogItem.Id, null);
        }

        /// <summary>
        /// Called from the constructor; if no service locator is current, it returns early and
        /// every service field stays null.
        /// </summary>
        private void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;
            if (null == serviceLocator) return;

            _businessStateClient = serviceLocator.GetInstance<IStateMachineClientBusiness>();
            _applicationStateClient = serviceLocator.GetInstance<IStateMachineClientApplication>();
            _productService = serviceLocator.GetInstance<IProductService>();
            _productApplicationService = serviceLocator.GetInstance<IProductApplicationService>();
            _messenger = serviceLocator.GetInstance<IMessenger>();
            _localeAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
            _logger = serviceLocator.GetInstance<ILogger>();
        }

        /// <summary>
        /// Walks from the item up through its parents until one yields a non-empty DeviceType
        /// property, and returns an empty string if even the root has none. Each step queries by
        /// Mlfb, or by Id when Mlfb is empty. Example: an article with no Mlfb is looked up by its
        /// Id, and if that gives nothing, its parent is looked up by its own Mlfb.
        /// </summary>
        private string GetDeviceTypeFromCatalog(CatalogItem catalogItem)
        {
            var catalogItemForType = catalogItem;
            var deviceType = string.Empty;

            while (string.IsNullOrEmpty(deviceType))
            {
                var artNr = catalogItemForType.Mlfb;
                if(string.IsNullOrEmpty(artNr))
                    artNr = catalogItemForType.Id;

                deviceType = _productService.GetArticlePropertyValue(artNr, "DeviceType").AsString();

                // Stops at the root instead of following a missing parent.
                if (null == catalogItemForType.ParentCatalogItem) break;                    
                catalogItemForType = catalogItemForType.ParentCatalogItem;
            }

            return deviceType;            
        }

        /// <summary>
        /// Root item of the catalog tree, with its text taken from the "DeviceFamilies" id text in
        /// the current culture.
        /// </summary>
        private CatalogItem GetRootItem()
        {
            return new CatalogItem("DeviceFamilies",
                    _productService.GetIdText("DeviceFamilies", _localeAppComponent.CurrentCulture),
                    null, "DeviceFamilies", null)
            { Source = "Family", Position = "1"};
        }

        /// <summary>
        /// Dispatches on the kind of the chosen item in the order article, device type, filter, device
        /// family; any other kind throws.
        /// </summary>
        private void OnCatalogFinished(CatalogResult result)
        {
            if (null == result)
                throw new ArgumentNullException(nameof(result));

            var catalogItem = result.FinalCatalogItem;
            // A missing item, or one with an empty Id, is rejected before dispatch.
            if (string.IsNullOrEmpty(catalogItem?.Id))
                throw new NewDeviceException("A finished catalog has no valid catalog item as result.");

            if (catalogItem.IsArticle)
            {
                CreateArticle(catalogItem);
                return;
            }

            if (catalogItem.IsDeviceType)
            {
                CreateDevice(catalogItem);
                return;
            }

            if (catalogItem.IsFilter)
            {
                CreateByFilter(result.CreationByFilter);
                return;
            }

            if (catalogItem.IsDeviceFamily)
            {
                OpenAssistent(catalogItem);
                return;
            }

            throw new NewDeviceException(string.Format("Creation for {0} is not supported.", catalogItem.Id));

        }
        
        /// <summary>
        /// Handles the first device-creation result: it unsubscribes at once so that later messages
        /// do not navigate again, then navigates to the first created device.
        /// </summary>
        private void OnDeviceCreatedMessage(IdentifiableMessage message)
        {
            if (null == message)
                throw new ArgumentNullException(nameof(message));

            _messenger.Unsubscribe<IdentifiableMessage>(OnDeviceCreatedMessage);

            // Every subscription to this handler is registered with a filter on
            // DevicesCreatedMessage, which this cast relies on.
            var devicesCreatedMessage = (DevicesCreatedMessage)message;

            // An empty device list counts as a failed creation.
            if (!devicesCreatedMessage.Devices.Any())
                throw new NewDeviceException("Device in State is null");

            var goAppItem = GetGoToMessage(devicesCreatedMessage.Devices.First());
            _applicationStateClient.Process(goAppItem);
        }


        /// <summary>
        /// A family whose catalogue offers no direct choice (only its assistants) finishes the catalogue
        /// itself: the family is selected for the target project, and the project view goes to the
        /// family's assistant module (IProductApplicationService.GetAssistentModule), which opens on
        /// that selection.
        /// </summary>
        private void OpenAssistent(CatalogItem catalogItem)
        {
            // First throws InvalidOperationException when no family's Name equals the item's Id.
            var deviceFamily = _productService.GetDeviceFamilies(EditionsFilterMode.None).First(family => family.Name == catalogItem.Id);

            // Taken first, as the switch unselects this module, whose Reset clears the target project.
            var targetProject = _targetProject;

            // Switched first: the switch to the project view selects the project of a family selection.
            if (_applicationStateClient.GetCurrentState() is ModuleInPortalSelectedState)
                _messenger.Publish(new SwitchViewTechMessage(this));

            _businessStateClient.Process(new DeviceFamilySelectedMessage(this, deviceFamily, targetProject));
            _applicationStateClient.Process(new ProjectModuleSelectedTechMessage(this, _productApplicationService.GetAssistentModule(deviceFamily)));
        }

        /// <summary>
        /// Picks the module for the new device (SiriusConfigurator for Sirius device types,
        /// ProjectDeviceProperties otherwise) and keeps the current view. Example: in a dialog
        /// state whose View is "Project", a Sirius device yields a ProjectModuleSelectedTechMessage
        /// for SiriusConfigurator. A dialog View other than "Portal" or "Project", or any other
        /// state, throws.
        /// </summary>
        private AppModuleSelectedTechMessage GetGoToMessage(Device device)
        {
            var moduleKey = "ProjectDeviceProperties";
            if (DeviceTypes.Sirius.All.Contains(device.DeviceTypeId))
                moduleKey = "SiriusConfigurator";

            var currentState = _applicationStateClient.GetCurrentState();

            if (currentState is ModuleInPortalSelectedState)
                return new PortalModuleSelectedTechMessage(this, moduleKey);
            if (currentState is ModuleInProjectSelectedState)
                return new ProjectModuleSelectedTechMessage(this, moduleKey);
            if (currentState is ModuleInDialogSelectedState)
            {
                var dialogState = (ModuleInDialogSelectedState)currentState;
                if (dialogState.View == "Portal")
                    return new PortalModuleSelectedTechMessage(this, moduleKey);
                if (dialogState.View == "Project")
                    return new ProjectModuleSelectedTechMessage(this, moduleKey);
            }

            throw new NewDeviceException("next navigation step is unknown.");
        }

        /// <summary>
        /// Refresh replaces CatalogPresenter without detaching or disposing the previous one; only
        /// Reset does that.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            CatalogInvalied = false;

            // PreferTarget takes precedence; without it, the project currently selected in the
            // business state is used.
            _targetProject = PreferTarget ?? _businessStateClient.GetSelectedProject();
            
            try
            {

                var metaInfos = new CatalogMetaInfos()
                {
                    RootItem = GetRootItem(),
                    NavigationBar = CatalogConstants.NavigationBars.Full
                };

                //In case of configured Catalog
                if (!string.IsNullOrEmpty(PreCatalogItem))
                {
                    // A preselected item switches the catalog into its preselected edit mode; a
                    // null or empty PreCatalogItem keeps the plain full-navigation catalog.
                    metaInfos.PreSelectItem = PreCatalogItem;
                    metaInfos.EditMode = CatalogConstants.EditModes.CatalogItemPreSelected;
                }

                CatalogPresenter = CatalogPresenterFactory.GetCatalogPresenter(metaInfos);

                // With a null presenter, no finish handler is attached, and PopupWrapperViewModel
                // logs a missing catalog.
                if (CatalogPresenter != null)
                    CatalogPresenter.CatalogFinished += OnCatalogFinished;
            }
            catch (Exception ex)
            {
                // The failure is logged rather than rethrown, leaving CatalogInvalied true.
                _logger.Error(new NewDeviceException("Generate catalog presenter failed. Look at inner exception", ex), this);
                CatalogInvalied = true;
            }
            
        }

        /// <summary>
        /// Clears the target and preselection so the next Refresh starts from the incoming state,
        /// and detaches this handler before disposing the presenter.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            _targetProject = null;
            PreCatalogItem = null;
            PreferTarget = null;

            if (CatalogPresenter != null)
            {
                CatalogPresenter.CatalogFinished -= OnCatalogFinished;
                CatalogPresenter.Dispose();
            }

            CatalogPresenter = null;
        }

        #endregion

    }
}
