/*
 * Presents one device slot of an IWLAN composition: the chosen article number in DeviceOption, its
 * count, up to two interface list entries and a product image. A device is chosen in a modal
 * catalog popup filtered by country and product line. That is followed by a modal accessory popup
 * and a core transaction that recalculates and writes the device accessories. Option changes
 * rebuild the image and re-evaluate both commands, and list changes re-raise every interface
 * property. _accessoryEditMode is set each time the chooser opens and, with the device type,
 * decides whether the catalog offers a quantity multiplier.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator;
using Cyravex.Talnedor.Product.IWlanConfigurator.View.Popups;
using Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel.Popups;
using Cyravex.Units;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
    public class DeviceViewModel : CompositionViewModel
    {
        /// <summary>
        /// Country option; when it is null or has no value, FilterIWlanCatalog returns an empty
        /// sequence, so the catalog shows nothing.
        /// </summary>
        private readonly UserSelectionConfiguratorOptionalString _countryOption;
        private readonly IwlanDeviceType _deviceType;
        /// <summary>
        /// True only when the page name is exactly "InterfacePage1"; it decides which list entry
        /// InterfaceBottom returns.
        /// </summary>
        private readonly bool _interfacePage1;
        private readonly ILogger _logger;
        private readonly IPopupService _popupService;
        private readonly IProductService _productService;
        private readonly ISolutionGraph _solutionGraph;
        /// <summary>
        /// Passed to the accessory popup, and its RadioLicences feed the access point country group
        /// filter.
        /// </summary>
        public readonly global::Cyravex.Talnedor.Product.IWlanConfigurator.Model.ServiceWrapper ServiceWrapper;
        /// <summary>
        /// Holds the DeviceExists value from the last chooser opening; while true, ShowMultiplier
        /// returns false.
        /// </summary>
        private bool _accessoryEditMode;
        private IGraphicPresenterArea _articleImage;

        public DeviceViewModel(IUserSelectionConfiguratorCore core,
            global::Cyravex.Talnedor.Product.IWlanConfigurator.Model.ServiceWrapper serviceWrapper,
            UserSelectionConfiguratorComposition compositionModel,
            UserSelectionConfiguratorOptionalString countryOption, IwlanDeviceType deviceType, string pageName)
            : base(core, compositionModel)
        {
            ServiceWrapper = serviceWrapper;
            _countryOption = countryOption;
            // The services come from the global service locator, so each must be registered before
            // this view model is built.
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
            _solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            _popupService = ServiceLocator.Current.GetInstance<IPopupService>();
            _logger = ServiceLocator.Current.GetInstance<ILogger>();
            // Both can-execute results depend on DeviceExists, so OnOptionChanged re-raises them
            // after every option change.
            EditDeviceCommand = new DelegateCommand(OnEditDeviceCommandExecute, OnEditDeviceCommandCanExecute);
            DeleteCommand = new DelegateCommand(OnDeleteCommandExecute, OnDeleteCommandCanExecute);

            _deviceType = deviceType;
            _interfacePage1 = pageName == "InterfacePage1";
        }

        public IGraphicPresenterArea ArticleImage
        {
            get { return _articleImage; }
            set
            {
                // Skips assignment and notification when the same instance is set again.
                if (_articleImage == value)
                    return;

                _articleImage = value;
                RaisePropertyChanged(() => ArticleImage);
            }
        }

        public DelegateCommand DeleteCommand { get; set; }

        [UserSelectionIntegerOption("Count", NumberOptionDisplayTypes.Slider)]
        public NumberOptionViewModel DeviceCountOption { get; set; }

        public bool DeviceExists
        {
            get { return DeviceOption.HasValue; }
        }

        [UserSelectionTextOption("Device", OptionStringDisplayTypes.Button, false)]
        public TextOptionViewModel DeviceOption { get; set; }

        public DelegateCommand EditDeviceCommand { get; }

        /// <summary>
        /// On the first interface page this returns entry 0, otherwise entry 1. For example, an
        /// access point with one interface on page 1 gets entry 0, while on another page it gets
        /// null, because at least two entries are needed there.
        /// </summary>
        public ListElementViewModel InterfaceBottom
        {
            get
            {
                if (InterfaceBottomExists == false)
                {
                    return null;
                }
                if (_interfacePage1 && InterfaceViewModels.Count >= 1)
                {
                    return InterfaceViewModels[0];
                }
                if (_interfacePage1 == false && InterfaceViewModels.Count >= 2)
                {
                    return InterfaceViewModels[1];
                }
                return null;
            }
        }

        /// <summary>
        /// True with two or more interfaces, or with one interface on an access point; a controller
        /// or client with one interface gets false.
        /// </summary>
        public bool InterfaceBottomExists
        {
            get
            {
                return InterfaceViewModels.Count >= 2 ||
                       (InterfaceViewModels.Count >= 1 && _deviceType == IwlanDeviceType.AccessPoint);
            }
        }

        public string InterfaceBottomName
        {
            get { return GetInterfaceName(InterfaceBottom); }
        }

        public ListElementViewModel InterfaceTop
        {
            get
            {
                if (InterfaceTopExists == false)
                {
                    return null;
                }
                return InterfaceViewModels[0];
            }
        }

        /// <summary>
        /// A controller never has a top interface, whatever the list holds.
        /// </summary>
        public bool InterfaceTopExists
        {
            get
            {
                return _deviceType != IwlanDeviceType.Controller &&
                       InterfaceViewModels.Count >= 1;
            }
        }
        public string InterfaceTopName
        {
            get { return GetInterfaceName(InterfaceTop); }
        }

        /// <summary>
        /// The list is bound by the attribute name, and the interface properties above index into
        /// it.
        /// </summary>
        [UserSelectionList("InterfaceList")]
        public ObservableUserSelectionList InterfaceViewModels { get; set; }

        public bool IsDeviceEditable
        {
            get { return _deviceType != IwlanDeviceType.Controller; }
        }

        public bool IsDirectConfigurator
        {
            get { return Core.Model.GetConfiguratorType() == IwlanConfigurators.IwlanConfigurator; }
        }

        /// <summary>
        /// The article number is null when no device is chosen, and it is passed to the image
        /// helper with a quantity of 1.
        /// </summary>
        private void CreateImage()
        {
            var mlfb = DeviceOption.HasValue == false ? null : DeviceOption.SelectedValue;

            ArticleImage = IwlanCalculationHelper.CreateImage(_solutionGraph, _productService, _logger, mlfb, 1);
        }

        /// <summary>
        /// Business filter handed to the catalog presenter; it needs a country value before any
        /// item can pass.
        /// </summary>
        public IEnumerable<CatalogItem> FilterIWlanCatalog(IEnumerable<CatalogItem> catalogItems)
        {
            if (_countryOption == null || !_countryOption.HasValue)
            {
                return Enumerable.Empty<CatalogItem>();
            }

            return catalogItems.Where(FilterIWlanCatalog);
        }

        /// <summary>
        /// Items that are not articles pass unchanged, so catalog folders stay navigable.
        /// </summary>
        private bool FilterIWlanCatalog(CatalogItem catalogItem)
        {
            if (!catalogItem.IsArticle)
            {
                return true;
            }

            var mlfb = catalogItem.Mlfb;
            var currentCountryForFilter = _countryOption.Value;
            
            // Controllers are decided solely by the controller country check; every other article
            // goes on to the checks below.
            var productLine = _productService.GetArticlePropertyValue(mlfb, "IWlanProductLine").AsString();
            if (productLine == "Controller")
            {
                return IwlanFilterHelper.IsControllerAvailableInCountry(mlfb, currentCountryForFilter);
            }

            // device is no controller:

            var isCountryAvailable = new List<string>{mlfb}.FilterByCountry(currentCountryForFilter).Any();
            // An article that fails the country filter but matches the central management filter
            // is rejected. Every other article is decided by the access point country group
            // filter, using the ISO country option and the radio licences.
            if (isCountryAvailable == false)
            {
                var matchesCentralManagement = IwlanFilterHelper.FilterByCentralManagement(_productService,
                    new List<string> { mlfb }, false).Any();
                if (matchesCentralManagement)
                {
                    return false;
                }
            }

            var isAvailableInCurrentCountry = IwlanFilterHelper.FilterByApCountryGroup(_productService,
                    new List<string> { mlfb }, Core.Model.GetCountryIsoOption().Value, ServiceWrapper.RadioLicences)
                .Any();
            return isAvailableInCurrentCountry;
        }

        /// <summary>
        /// Index 0 maps to the first interface text key, and any other result of IndexOf maps to
        /// the second.
        /// </summary>
        private string GetInterfaceName(ListElementViewModel interfaceViewModel)
        {
            if (InterfaceViewModels.IndexOf(interfaceViewModel) == 0)
            {
                return "IwlanConfigurator.Interface1";
            }
            return "IwlanConfigurator.Interface2";
        }

        private bool OnDeleteCommandCanExecute()
        {
            return DeviceExists;
        }

        /// <summary>
        /// Clears the device value in the model; it does nothing when the composition has no device
        /// option element.
        /// </summary>
        public void OnDeleteCommandExecute()
        {
            var deviceModelElement = Core.Model.GetDeviceOption(CompositionModel);
            if (null == deviceModelElement)
            {
                return;
            }
            deviceModelElement.ClearValue();
        }

        private bool OnEditDeviceCommandCanExecute()
        {
            // Disabled only when a device exists and is not editable, which means an existing
            // controller; with no device the command always opens the chooser to add one.
            return (DeviceExists && IsDeviceEditable) || DeviceExists == false;
        }

        private void OnEditDeviceCommandExecute()
        {
            OpenDeviceChooserPopup(DeviceExists);
        }

        /// <summary>
        /// Base handling runs first, then all six interface properties are raised, because each is
        /// computed from the list on read.
        /// </summary>
        protected override void OnListChanged(ObservableUserSelectionList sender)
        {
            base.OnListChanged(sender);
            RaisePropertyChanged(() => InterfaceTopExists);
            RaisePropertyChanged(() => InterfaceBottomExists);
            RaisePropertyChanged(() => InterfaceTop);
            RaisePropertyChanged(() => InterfaceBottom);
            RaisePropertyChanged(() => InterfaceBottomName);
            RaisePropertyChanged(() => InterfaceTopName);
        }

        /// <summary>
        /// The image and the command states are rebuilt on every option change, not only on device
        /// changes.
        /// </summary>
        protected override void OnOptionChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnOptionChanged(sender, e);
            CreateImage();
            EditDeviceCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => DeviceExists);
        }

        /// <summary>
        /// Called by the catalog presenter for an item. It throws on null and offers no multiplier
        /// for an item without an article number or outside multiplier mode. Otherwise the start
        /// value is the current count when above 1, else 1, with a minimum of 1. For example, a
        /// count of 4 gives 4, and a null count or a count of 1 gives 1.
        /// </summary>
        private Multiplier OnRequestCatalogMultiplier(CatalogItem item)
        {
            if (null == item)
            {
                throw new ArgumentNullException("item");
            }

            if (string.IsNullOrEmpty(item.Mlfb))
            {
                return null;
            }

            if (ShowMultiplier())
            {
                var currentValue = 1;
                if (DeviceCountOption.SelectedValue.HasValue && DeviceCountOption.SelectedValue.Value > 1)
                {
                    currentValue = DeviceCountOption.SelectedValue.Value;
                }

                return new Multiplier(ValueWithUnit.Create(currentValue, Unit.Number))
                {
                    Min = 1
                };
            }

            return null;
        }

        /// <summary>
        /// accessory receives DeviceExists from the edit command, so it is true when an existing
        /// device is being replaced.
        /// </summary>
        private void OpenDeviceChooserPopup(bool accessory)
        {
            // Synthetic root used only to query the IWLAN catalog; only its child with id
            // "Devices" is used, and the method returns silently when that child is absent.
            var root = new CatalogItem("IWLAN", null, null, "Folder", null)
            {
                Position = "0"
            };
            var deviceCatalog = _productService.GetCatalog("IWLAN", root)
                .FirstOrDefault(item => item.Id == "Devices");
            if (null == deviceCatalog)
            {
                return;
            }
            deviceCatalog.ParentCatalogItem = null;

            ICatalogPresenter catalogPresenter;
            try
            {
                // Edit mode becomes EditArticle when a device is already chosen, and that device
                // is also preselected.
                var editMode = CatalogConstants.EditModes.NewArticle;
                if (DeviceOption.HasValue)
                {
                    editMode = CatalogConstants.EditModes.EditArticle;
                }

                // Must be set before the presenter is built, because OnRequestCatalogMultiplier
                // reads ShowMultiplier.
                _accessoryEditMode = accessory;
                catalogPresenter = CatalogPresenterFactory.GetCatalogPresenter(new CatalogMetaInfos
                {
                    NavigationBar = CatalogConstants.NavigationBars.ExtendedGraphic,
                    RootItem = deviceCatalog,
                    PreSelectItem = DeviceOption.HasValue ? DeviceOption.SelectedValue : null,
                    BusinessFilter = FilterIWlanCatalog,
                    WithAccessories = false,
                    AccessoriesGraphPathValues = null,
                    EditMode = editMode,
                    RequestMultiplier = OnRequestCatalogMultiplier
                });
            }
            catch (Exception exc)
            {
                // The failure is logged wrapped and then rethrown unchanged, so no popup is shown.
                _logger.Error(new IwlanConfiguratorException("Generate catalog presenter failed. Look at inner exception", exc), this);
                throw;
            }
            
            var popupViewModel = new PopupServiceWrapperViewModel("IwlanConfigurator.DeviceChooser", catalogPresenter);
            var result = _popupService.ShowModal<CatalogPopup>(popupViewModel, null);
            // Options change only when the popup closes with Ok; a cancelled or null result leaves
            // them as they were.
            if (result != null && result.ResultState == PopupCloseStates.Ok)
            {
                // If there is no final item, the article number is null, which clears the device
                // selection.
                string mlfb = popupViewModel.CatalogResult.FinalCatalogItem?.Mlfb;
                DeviceOption.SelectedValue = mlfb;
                // A client in multiplier mode takes its count from the popup multiplier, and a
                // non-client device is set to 1. A client opened for an existing device keeps its
                // count.
                if (ShowMultiplier() || _deviceType != IwlanDeviceType.Client)
                {
                    DeviceCountOption.SelectedValue = ShowMultiplier() ? popupViewModel.CatalogResult.Multiplier.Value.AsInt() : 1;
                }
                // The accessory popup runs before the accessory calculation, so the calculation
                // sees the choices made there.
                OpenDeviceSelectionPopup();

                // sets the accessory

                Core.OpenTransaction();

                // The device option is read again inside the transaction. The calculator's
                // accessory dictionary becomes key and count pairs, which the structure helper
                // writes into the composition before the transaction closes.
                var deviceOption = Core.Model.GetDeviceOption(CompositionModel);
                var calculator = new AccessoryCalculator(Core.Model, deviceOption, null);
                calculator.StartCalculationDeviceAccessories(CompositionModel);

                var accessoryData = calculator.AccessoryList
                    .Select(dicElement => new Tuple<string, int>(dicElement.Key, dicElement.Value)).ToList();
                IwlanStructureHelper.SetAccessories(Core, Core.Model, CompositionModel, accessoryData);

                Core.CloseTransaction();
            }
            // The presenter is disposed after the popup, whatever the result.
            catalogPresenter.Dispose();
        }

        private void OpenDeviceSelectionPopup()
        {
            // The content view model is refreshed before it is shown, and Refresh after the modal
            // popup rebuilds this view model and its image.
            var popupContentViewModel = new DeviceAccesssorySelectionViewModel(Core, DeviceOption.CompositionModel, ServiceWrapper, true);
            popupContentViewModel.Refresh();
            var popupViewModel = new SelectionPopupViewModelBase(popupContentViewModel, ServiceWrapper,
                "IwlanConfigurator.DeviceAccessory.Accessory");
            _popupService.ShowModal<SelectionPopup>(popupViewModel, null);
            Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();
            CreateImage();
        }

        /// <summary>
        /// The multiplier applies only to clients, and only when the chooser was opened with no
        /// existing device.
        /// </summary>
        private bool ShowMultiplier()
        {
            return _deviceType == IwlanDeviceType.Client && _accessoryEditMode == false;
        }
    }
}
