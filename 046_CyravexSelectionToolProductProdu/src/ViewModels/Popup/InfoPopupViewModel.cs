/*
 * Backs a modal popup for one advanced-search result, exposing its name, description, price and
 * image, plus commands that create a device, add the article to an existing device or to the order
 * list, open the catalog, or open support, info and download links. The constructor stores the
 * core services, popup data and target device. DefineProperties then picks an initial device type
 * and, for articles, starts an asynchronous price request whose callback fills SinglePrice.
 * SelectedDeviceType drives HasSelectedDeviceType and the create button text, and both feed the
 * CreateDevice command's can-execute state. Commands that change the project close the popup with
 * the Cancel state afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Product.ProductSearch.ValueObjects;
using Cyravex.TstCloud.Business.Web.Models.Search;
using Cyravex.Windows.Prism.Popup;

using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.ProductSearch.ViewModels.Popup
{
    internal class InfoPopupViewModel : BasePopupViewModel
    {
        /// <summary>
        /// These are key strings, not display text; the SelectedDeviceType setter assigns one of
        /// them to CreateDeviceButtonText as it stands, the first when the selected type also
        /// creates the article.
        /// </summary>
        private const string CreateDeviceAndArticleText = "AdvancedSearch.CreateDeviceAndArticle";

        private const string CreateDeviceText = "AdvancedSearch.CreateDevice";

        private readonly ProductSearchCore _core;

        private readonly CultureInfo _currentCulture;

        private readonly Device _targetDevice;

        private string _catalogItemId;

        private bool _hasSelectedDeviceType;

        /// <summary>
        /// Key is the device type id passed to device creation; Value.Value says whether the
        /// popup's article is created along with the device.
        /// </summary>
        private KeyValuePair<string, KeyValuePair<string, bool>> _selectedDeviceType;

        private string _singlePrice;

        private string _createDeviceButtonText;

        public InfoPopupViewModel(
            ProductSearchCore core,
            AdvancedSearchResultPopupData popupData,
            Device targetDevice,
            IGraphicPresenterArea imagePresenter)
        {
            _core = core;
            _currentCulture = _core.LocaleAppComponent.CurrentCulture;
            _targetDevice = targetDevice;

            PopupData = popupData;
            ImagePresenter = imagePresenter;

            // Must run after the commands exist, because setting SelectedDeviceType calls
            // CreateDevice.RaiseCanExecuteChanged, which fails while CreateDevice is still null.
            DefineProperties();
        }

        public DelegateCommand AddToOrderListCommand { get; set; }

        public DelegateCommand CreateDevice { get; set; }

        public string CreateDeviceButtonText
        {
            get { return _createDeviceButtonText;}
            set
            {
                _createDeviceButtonText = value;
                RaisePropertyChanged(() => CreateDeviceButtonText);
            }
        }

        public DelegateCommand CreateInExistingDevice { get; set; }
        /// <summary>
        /// The target device name is wrapped in single quotes; with no target device the helper
        /// receives an empty quoted pair ''.
        /// </summary>
        public string CreateInSelectedDeviceButtonText => AdvancedSearchHelper.GenerateCreateInSelectedDeviceBtnText(_core.TextProvider, $"'{_targetDevice?.Name}'");

        public string Description => PopupData?.Description;

        public DelegateCommand DownloadTstCommand { get; set; }

        public DelegateCommand GotoAdditionalInfoCommand { get; set; }

        public DelegateCommand GoToCatalogCommand { get; set; }

        public DelegateCommand GotoSios { get; set; }
        public bool HasSelectedDeviceType
        {
            get { return _hasSelectedDeviceType; }
            set
            {
                _hasSelectedDeviceType = value;
                CreateDevice.RaiseCanExecuteChanged();
                RaisePropertyChanged(() => HasSelectedDeviceType);
            }
        }

        public IGraphicPresenterArea ImagePresenter { get; }

        public string Mlfb => PopupData.Id;

        public AdvancedSearchResultPopupData PopupData { get; }

        public KeyValuePair<string, KeyValuePair<string, bool>> SelectedDeviceType
        {
            get { return _selectedDeviceType; }
            set
            {
                _selectedDeviceType = value;
                // A null or empty key counts as no selection, which disables CreateDevice through
                // its can-execute predicate.
                HasSelectedDeviceType = !String.IsNullOrEmpty(value.Key);

                // Example: key "X" with flag true gives CreateDeviceAndArticleText; key "X" with
                // flag false, or a null key, gives CreateDeviceText.
                CreateDeviceButtonText = HasSelectedDeviceType && _selectedDeviceType.Value.Value ?
                     CreateDeviceAndArticleText :
                     CreateDeviceText;

                CreateDevice.RaiseCanExecuteChanged();
                RaisePropertyChanged(() => SelectedDeviceType);
            }
        }

        /// <summary>
        /// Hides the description when it only repeats the id.
        /// </summary>
        public bool ShowDescription => Description != PopupData.Id;

        public bool ShowMlfb => PopupData.IsArticle;

        public string SinglePrice
        {
            get { return _singlePrice; }
            set
            {
                _singlePrice = value;
                RaisePropertyChanged(() => SinglePrice);
            }
        }

        public string Text => PopupData?.Name;

        private void DefineProperties()
        {
            if(PopupData.IsArticle)
            {
                // Picks the first device type flagged to create the article too; if none is
                // flagged, FirstOrDefault gives the default pair with a null key, so nothing is
                // selected and CreateDevice stays disabled.
                SelectedDeviceType = PopupData.DeviceTypes.FirstOrDefault(x => x.Value.Value);
                _core.CommercialService.GetCommercialDataAsync(PopupData.Id, OnCommercialCallback);
            }

            // Runs after the article branch, so when both tests pass the device-type selection
            // replaces the article one.
            if(AdvancedSearchHelper.IdentifiableIsDeviceType(PopupData.Type))
            {
                // The flag is false, so OnCreateIdExecute creates only the device and passes no
                // article id.
                SelectedDeviceType = new KeyValuePair<string, KeyValuePair<string, bool>>(PopupData.Id,
                    new KeyValuePair<string, bool>(PopupData.Id, false));
            }
        }

        private void OnAddToOrderListCommandExecute()
        {
            // Adds the article to the container named SingleArticles, then closes the popup before
            // navigating to the order list.
            new CreateArticleToArticleContainerCommand{Mlfb = PopupData.Id, ContainerType = "SingleArticles"}.Execute(null);
            ClosePopup(PopupCloseStates.Cancel);
            GoToAppModuleHelper.GoToOrderList(_core.SolutionGraph,
                ServiceLocator.Current.GetInstance<Base.Windows.SelectionTool.IProductApplicationService>(),
                ServiceLocator.Current.GetInstance<Cyravex.Business.SelectionTool.Services.IStateMachineClientBusiness>(),
                ServiceLocator.Current.GetInstance<Base.SelectionTool.Services.IStateMachineClientApplication>(),
                this);
        }

        private void OnCommercialCallback(CommercialData commercialData)
        {
            // A null result throws and leaves SinglePrice unchanged.
            if(commercialData == null)
            {
                throw new ArgumentNullException("commercialData");
            }

            // Formats the price for a quantity of one.
            SinglePrice = CurrencyHelper.GetDisplayedPrize(
                commercialData.Currency, commercialData.GetPrice(1), false, true);
            RaisePropertyChanged(() => SinglePrice);
        }

        private void OnCreateIdExecute()
        {
            var productService = _core.ProductService;

            // if no current project is selected (and we are in the solution root scope...)
            // use the current solution as target for the device
            var target = _core.CurrentProject ?? SolutionHelper.GetSolution(_core.SolutionGraph);
            // When the selected type's flag is true the popup's id is passed so the article is
            // created in the new device; otherwise null creates the device alone.
            CreateDeviceCommandHelper.ExecuteCreateDeviceCommand(
                productService, target,
                SelectedDeviceType.Key,
                SelectedDeviceType.Value.Value ? PopupData.Id : null);

            ClosePopup(PopupCloseStates.Cancel);
        }

        private void OnCreateInExistingDevice()
        {
            new AddArticleToDeviceCommand(_targetDevice,PopupData.Id).Execute(null);
            ClosePopup(PopupCloseStates.Cancel);
        }

        private void OnDownloadTstCommandExecute()
        {
            new OpenUrlCommand().Execute(PopupData.DownLoadTstUrl);
        }

        private void OnGotoAdditionalInfoCommandExecute()
        {
            _core.CommercialService.OpenAdditionalInfoUrl(PopupData.AdditionalCatalogInfoUrl, _currentCulture);
        }

        private bool OnGoToCatalogCommandCanExecute()
        {
            // Besides answering can-execute, this stores the id that OnGoToCatalogCommandExecute
            // uses, so the execute step relies on this having been evaluated first. A DeviceFamily
            // result is its own catalog item; any other type is looked up as the first id whose
            // DeviceType property equals the popup id, and no match gives null and disables the
            // command.
            _catalogItemId = PopupData.Type == "DeviceFamily"
                ? PopupData.Id
                : _core.ProductService.GetIdByPropertyKeyPropertyValue("DeviceType", PopupData.Id).FirstOrDefault();

            return !String.IsNullOrEmpty(_catalogItemId);
        }

        private void OnGoToCatalogCommandExecute()
        {
            // show it on currently selected project or try to get the current solution
            var project = _core.CurrentProject ?? SolutionHelper.GetSolution(_core.SolutionGraph);

            new ShowNewDeviceCommand {PreSelection = _catalogItemId, Project = project}.Execute(null);
            ClosePopup(PopupCloseStates.Cancel);
        }

        private void OnGotoSiosExecute()
        {
            _core.CommercialService.OpenSupportUrl(PopupData.Id, _currentCulture);
        }

        protected override void RegistCommands()
        {
            base.RegistCommands();

            GotoSios = new DelegateCommand(OnGotoSiosExecute, () => true);

            // Within this class only CreateDevice has RaiseCanExecuteChanged called, so it is the
            // predicate re-queried when the selection changes; the others read PopupData, which
            // this class never replaces.
            CreateDevice = new DelegateCommand(OnCreateIdExecute, () => HasSelectedDeviceType);

            CreateInExistingDevice =
                new DelegateCommand(OnCreateInExistingDevice, () => PopupData.CanCreateArticleInSelectedDevice);

            AddToOrderListCommand = new DelegateCommand(OnAddToOrderListCommandExecute, () => PopupData.IsArticle);

            GoToCatalogCommand = new DelegateCommand(OnGoToCatalogCommandExecute, OnGoToCatalogCommandCanExecute);

            GotoAdditionalInfoCommand = new DelegateCommand(OnGotoAdditionalInfoCommandExecute, () => true);

            DownloadTstCommand = new DelegateCommand(OnDownloadTstCommandExecute, () => true);
        }
    }
}
