/*
 * Shows an access point slot and a client slot and lets the user pick or clear the device in each.
 * On Refresh, each slot becomes a DeviceViewModel built from the page's option group of the same
 * name. The many slot properties forward to those wrappers with false, null or empty fallbacks, so
 * the view can bind while a wrapper is missing. Picking opens a modal selection popup over the
 * matching selection composition and refreshes afterwards. Clearing resets both the selection
 * composition and the device composition inside one core transaction, then refreshes. Refresh
 * rebuilds both wrappers, raises every forwarding property and re-evaluates all four commands.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.View.Popups;
using Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel.Popups;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
    using Microsoft.Practices.Prism.Commands;


    using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

    public class DeviceConfiguratorPageViewModel : IwlanPageViewModelBase
    {
        #region member variable

        /// <summary>
        /// Passed on to the selection, popup and device view models this page creates.
        /// </summary>
        private readonly ServiceWrapper _serviceWrapper;

        /// <summary>
        /// Resolved through the service locator in CreateServices, not taken from the service
        /// wrapper; it shows both selection popups.
        /// </summary>
        private IPopupService _popupService;

        #endregion

        /// <summary>
        /// Services are resolved before the commands are created. Until Refresh runs, both
        /// compositions are null and every slot property returns its fallback.
        /// </summary>
        public DeviceConfiguratorPageViewModel(IUserSelectionConfiguratorCore core, ServiceWrapper serviceWrapper)
            : base(core, core.GetPage("DeviceConfiguratorPage"), "IwlanConfigurator")
        {
            this._serviceWrapper = serviceWrapper;
            this.CreateServices();
            this.CreateCommands();
        }

        /// <summary>
        /// Replaced by a new instance on each Refresh, so references held elsewhere go stale after
        /// a refresh.
        /// </summary>
        public DeviceViewModel AccessPointComposition { get; set; }

        public bool AccessPointExists => this.AccessPointComposition?.DeviceExists ?? false;

        public IGraphicPresenterArea AccessPointImage => this.AccessPointComposition?.ArticleImage;

        public ListElementViewModel AccessPointInterfaceBottom => this.AccessPointComposition?.InterfaceBottom;

        public bool AccessPointInterfaceBottomExists => this.AccessPointComposition?.InterfaceBottomExists ?? false;

        public string AccessPointInterfaceBottomName => this.AccessPointComposition?.InterfaceBottomName ?? string.Empty;

        public ListElementViewModel AccessPointInterfaceTop => this.AccessPointComposition?.InterfaceTop;

        public bool AccessPointInterfaceTopExists => this.AccessPointComposition?.InterfaceTopExists ?? false;

        public string AccessPointInterfaceTopName => this.AccessPointComposition?.InterfaceTopName ?? string.Empty;

        public TextOptionViewModel AccessPointOption => this.AccessPointComposition?.DeviceOption;

        public DeviceViewModel ClientComposition { get; set; }

        public bool ClientExists => this.ClientComposition?.DeviceExists ?? false;

        public IGraphicPresenterArea ClientImage => this.ClientComposition?.ArticleImage;

        public ListElementViewModel ClientInterfaceBottom => this.ClientComposition?.InterfaceBottom;

        public bool ClientInterfaceBottomExists => this.ClientComposition?.InterfaceBottomExists ?? false;

        /// <summary>
        /// Unlike the access point, whose names come from its composition, the client's interface
        /// names are this fixed key whenever the interface exists.
        /// </summary>
        public string ClientInterfaceBottomName => this.ClientInterfaceBottomExists ? "IwlanConfigurator.Interface" : string.Empty;

        public ListElementViewModel ClientInterfaceTop => this.ClientComposition?.InterfaceTop;

        public bool ClientInterfaceTopExists => this.ClientComposition?.InterfaceTopExists ?? false;

        public string ClientInterfaceTopName => this.ClientInterfaceTopExists ? "IwlanConfigurator.Interface" : string.Empty;

        public TextOptionViewModel ClientOption => this.ClientComposition?.DeviceOption;

        public DelegateCommand OpenAccessPointSelectionCommand { get; set; }

        public DelegateCommand OpenClientSelectionCommand { get; set; }

        public DelegateCommand ResetAccessPointSelectionCommand { get; set; }

        public DelegateCommand ResetClientSelectionCommand { get; set; }

        /// <summary>
        /// Each command gets its own can-execute test; Refresh re-raises all four, since their
        /// answers depend on model state.
        /// </summary>
        private void CreateCommands()
        {
            this.OpenAccessPointSelectionCommand = new DelegateCommand(this.OnOpenAccessPointSelectionExecute, this.OnOpenAccessPointSelectionCanExecute);
            this.ResetAccessPointSelectionCommand = new DelegateCommand(this.OnResetAccessPointSelectionExecute, this.OnResetAccessPointSelectionCanExecute);
            this.OpenClientSelectionCommand = new DelegateCommand(this.OnOpenClientSelectionExecute, this.OnOpenClientSelectionCanExecute);
            this.ResetClientSelectionCommand = new DelegateCommand(this.OnResetClientSelectionExecute, this.OnResetClientSelectionCanExecute);
        }

        private void CreateServices()
        {
            this._popupService = ServiceLocator.Current.GetInstance<IPopupService>();
        }

        /// <summary>
        /// Picking a device is enabled only once a country option has a value; the client command
        /// uses the same test.
        /// </summary>
        private bool OnOpenAccessPointSelectionCanExecute()
        {
            return IwlanStructureHelper.GetCountryOption(this.Core.Model).HasValue;
        }

        private void OnOpenAccessPointSelectionExecute()
        {
            var composition = IwlanStructureHelper.GetAccessPointSelectionComposition(this.Core.Model);
            // The selection view model is refreshed before it is handed to the popup, so the popup
            // opens already filled.
            var deviceSelectionViewModel = new AccessPointSelectionViewModel(this.Core, composition, this._serviceWrapper, true);
            deviceSelectionViewModel.Refresh();
            var selectionViewModel = new SelectionPopupViewModelBase(
                                                                deviceSelectionViewModel,
                                                                this._serviceWrapper,
                                                                "IwlanConfigurator.AccessPoint.Popup.Header");

            // The popup result is ignored; the page refreshes whether the user confirmed or
            // cancelled.
            this._popupService.ShowModal<SelectionPopup>(selectionViewModel);

            // Assure refresh for new elements like article images
            this.Refresh();
        }

        private bool OnOpenClientSelectionCanExecute()
        {
            return IwlanStructureHelper.GetCountryOption(this.Core.Model).HasValue;
        }

        private void OnOpenClientSelectionExecute()
        {
            var composition = IwlanStructureHelper.GetClientSelectionComposition(this.Core.Model);
            var deviceSelectionViewModel = new ClientSelectionViewModel(this.Core, composition, this._serviceWrapper, true);
            deviceSelectionViewModel.Refresh();
            var selectionViewModel = new SelectionPopupViewModelBase(
                                                                deviceSelectionViewModel,
                                                                this._serviceWrapper,
                                                                "IwlanConfigurator.Client.Popup.Header");

            this._popupService.ShowModal<SelectionPopup>(selectionViewModel);

            // Assure refresh for new elements like article images
            this.Refresh();
        }

        private bool OnResetAccessPointSelectionCanExecute()
        {
            // A slot can be cleared only when it holds a device.
            return this.AccessPointExists;
        }

        public void OnResetAccessPointSelectionExecute()
        {
            // Both resets run between OpenTransaction and CloseTransaction, so the selection
            // composition is cleared first and then the device composition, as one transaction.
            this.Core.OpenTransaction();
            var composition = IwlanStructureHelper.GetAccessPointSelectionComposition(this.Core.Model);
            IwlanStructureHelper.ResetComposition(this.Core.Model, this.Core.ModelInitializer, composition);

            var device = IwlanStructureHelper.GetAccessPointComposition(this.Core.Model);
            IwlanStructureHelper.ResetComposition(this.Core.Model, this.Core.ModelInitializer, device);
            this.Core.CloseTransaction();
            // Rebuilds the slot wrappers so the cleared state and the disabled reset command reach
            // the view.
            this.Refresh();
        }

        private bool OnResetClientSelectionCanExecute()
        {
            return this.ClientExists;
        }

        public void OnResetClientSelectionExecute()
        {
            // Same two-step reset as for the access point, applied to the client's selection and
            // device compositions.
            this.Core.OpenTransaction();
            var composition = IwlanStructureHelper.GetClientSelectionComposition(this.Core.Model);
            IwlanStructureHelper.ResetComposition(this.Core.Model, this.Core.ModelInitializer, composition);

            var device = IwlanStructureHelper.GetClientComposition(this.Core.Model);
            IwlanStructureHelper.ResetComposition(this.Core.Model, this.Core.ModelInitializer, device);
            this.Core.CloseTransaction();
            this.Refresh();
        }

        public override void Refresh()
        {
            // The base refresh runs first. The country option is then read once and shared by both
            // device wrappers. Both are built as direct-selection devices from their option
            // groups.
            base.Refresh();
            var countryOption = IwlanStructureHelper.GetCountryOption(this.Core.Model);

            var accessPointOptionGroup = this.GetOptionGroup("AccessPointComposition");
            this.AccessPointComposition = new DeviceViewModel(
                this.Core,
                this._serviceWrapper,
                accessPointOptionGroup,
                countryOption,
                IwlanDeviceType.DirectSelection,
                "AccessPointComposition");
            this.AccessPointComposition.Refresh();

            var clientOptionGroup = this.GetOptionGroup("ClientComposition");
            this.ClientComposition = new DeviceViewModel(
                                                     this.Core,
                                                     this._serviceWrapper,
                                                     clientOptionGroup,
                                                     countryOption,
                                                     IwlanDeviceType.DirectSelection,
                                                     "ClientComposition");
            this.ClientComposition.Refresh();

            // Every slot property is computed from a wrapper that was just replaced, so each must
            // be raised for bindings to re-read it.
            this.RaisePropertyChanged(() => this.AccessPointComposition);
            this.RaisePropertyChanged(() => this.ClientComposition);
            this.RaisePropertyChanged(() => this.AccessPointExists);
            this.RaisePropertyChanged(() => this.AccessPointImage);
            this.RaisePropertyChanged(() => this.AccessPointInterfaceBottomExists);
            this.RaisePropertyChanged(() => this.AccessPointInterfaceBottom);
            this.RaisePropertyChanged(() => this.AccessPointInterfaceBottomName);
            this.RaisePropertyChanged(() => this.AccessPointInterfaceTopExists);
            this.RaisePropertyChanged(() => this.AccessPointInterfaceTop);
            this.RaisePropertyChanged(() => this.AccessPointInterfaceTopName);
            this.RaisePropertyChanged(() => this.AccessPointOption);
            // The client name properties raise no notification of their own; they are raised here
            // together with the existence flags they follow.
            this.RaisePropertyChanged(() => this.ClientExists);
            this.RaisePropertyChanged(() => this.ClientImage);
            this.RaisePropertyChanged(() => this.ClientInterfaceBottomExists);
            this.RaisePropertyChanged(() => this.ClientInterfaceBottom);
            this.RaisePropertyChanged(() => this.ClientInterfaceBottomName);
            this.RaisePropertyChanged(() => this.ClientInterfaceTopExists);
            this.RaisePropertyChanged(() => this.ClientInterfaceTop);
            this.RaisePropertyChanged(() => this.ClientInterfaceTopName);
            this.RaisePropertyChanged(() => this.ClientOption);

            // Reset depends on whether a device exists and open depends on the country option, and
            // both may have changed since the last check.
            this.ResetAccessPointSelectionCommand.RaiseCanExecuteChanged();
            this.ResetClientSelectionCommand.RaiseCanExecuteChanged();
            this.OpenAccessPointSelectionCommand.RaiseCanExecuteChanged();
            this.OpenClientSelectionCommand.RaiseCanExecuteChanged();
        }
    }
}
