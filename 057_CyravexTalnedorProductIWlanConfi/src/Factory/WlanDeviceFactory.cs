/*
 * Builds IWLAN devices and their articles for the selection tool. WlanFactoryPlugin hands in the
 * shared services and the target solution graph. CreateDeviceInternal puts an order device into a
 * project. AddArticle builds a fresh user-selection configurator core around that device, seeds
 * its model with the country and device option taken from the mlfb, and then returns the article
 * the base class reports as created. The rack overload of AddArticle always throws.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Factory
{
    internal class WlanDeviceFactory : DeviceFactory
    {
        private readonly IChangeTrackingService _changeTrackingService;
        private readonly ICommercialService _commercialService;
        private readonly IDialogService _dialogService;
        private readonly ILogger _logger;
        private readonly ITextAppComponent _textAppComponent;
        private readonly IInfoWaitingPopUpService _waitingPopUpService;

        /// <summary>
        /// The base constructor gets null as its second argument and false as its last. The device
        /// type string comes from the plugin, not from a constant in this class.
        /// </summary>
        public WlanDeviceFactory(ILocaleAppComponent localeAppComponent, IProductService productService, ILogger logger,
            IChangeTrackingService changeTrackingService,
            ICommercialService commercialService, ITextAppComponent textAppComponent, IDialogService dialogService,
            IInfoWaitingPopUpService waitingPopUpService, ISolutionGraph solutionGraph, string deviceType) : base(
            localeAppComponent, null, productService, solutionGraph, false)
        {
            _logger = logger;
            _changeTrackingService = changeTrackingService;
            _commercialService = commercialService;
            _textAppComponent = textAppComponent;
            _dialogService = dialogService;
            _waitingPopUpService = waitingPopUpService;
            DeviceType = deviceType;
        }

        /// <summary>
        /// This is assigned once in the constructor, so CreateDeviceInternal tags each device with
        /// whatever type the plugin requested.
        /// </summary>
        protected override string DeviceType { get; }

        /// <summary>
        /// Each call builds a new ServiceWrapper, model initializer, configurator factory and core,
        /// so nothing is cached between articles. The persistence manager and selection service are
        /// bound to the current Device.
        /// </summary>
        public override Article AddArticle(string mlfb)
        {
            var serviceWrapper =
                new ServiceWrapper(LocaleAppComponent, SolutionGraph, ProductService, _logger, _textAppComponent);
            var modelInitializer = new IwlanModelInitializer(serviceWrapper);
            var factory = new IwlanConfiguratorFactory(serviceWrapper);

            var userSelectionService = new FactoryUserSelectionService(ProductService, SolutionGraph, Device);

            var core = new Base.UserSelection.Engine.Core.UserSelectionConfiguratorCore(
                new IwlanPersistenceManagerWithActions(_logger, Device, userSelectionService), _changeTrackingService,
                factory, modelInitializer, _textAppComponent, _commercialService,
                _waitingPopUpService, LocaleAppComponent,
                _dialogService, userSelectionService);

            // The mlfb is rejected only after the core has been built, and rejection returns null
            // instead of throwing, so callers must handle a null article.
            if (!IwlanFilterHelper.IsScalanceWDevice(ProductService, mlfb))
                return null;

            // The country is written before the device option. Both helpers quietly do nothing
            // when the model lacks the matching node, so an article can still be returned with the
            // model only partly seeded.
            TrySetCountry(core, mlfb);
            TrySetDevice(core, mlfb);

            var article = GetCreatedArticle(mlfb);

            return article;
        }

        public override Article AddArticle(Rack rack, string slotName, string mlfb)
        {
            throw new System.NotImplementedException("Device has not racks.");
        }

        public override Device CreateDeviceInternal(Project project, string name)
        {
            var device = SolutionFactory.CreateDevice(name, DeviceType);
            ProjectHelper.AddDevice(SolutionGraph, project, device);
            device.IsOrder = true;
            return device;
        }

        public override bool CanAddArticle(string articleMlfb)
        {
            // Only article-group membership is checked here, while AddArticle applies
            // IwlanFilterHelper.IsScalanceWDevice as its own gate.
            return ProductService.IsMemberOfArticleGroup(articleMlfb, "ScalanceW");
        }

        /// <summary>
        /// The model is left untouched if it has no country option or if the product lookup yields
        /// null or empty. Otherwise any value already in the option is overwritten.
        /// </summary>
        private void TrySetCountry(Base.UserSelection.Engine.Core.IUserSelectionConfiguratorCore core, string mlfb)
        {
            var modelCountry = IwlanStructureHelper.GetCountryOption(core.Model);
            if (modelCountry == null)
                return;
            var productCountry = IwlanFilterHelper.GetCountry(ProductService, LocaleAppComponent, mlfb);
            if (string.IsNullOrEmpty(productCountry))
                return;

            modelCountry.Value = productCountry;
        }

        /// <summary>
        /// Walks from the device page to the composition inside it and then to the device option. A
        /// null at any step stops without error, and the mlfb itself becomes the option's value.
        /// </summary>
        private static void TrySetDevice(Base.UserSelection.Engine.Core.IUserSelectionConfiguratorCore core,
            string mlfb)
        {
            var model = core.Model;

            var page = IwlanStructureHelper.GetDevicePage(model);
            if (page == null)
                return;

            var deviceComposition = IwlanStructureHelper.GetDeviceComposition(model, page);
            if (deviceComposition == null)
                return;

            var modeDevice = IwlanStructureHelper.GetDeviceOption(model, deviceComposition);
            if (modeDevice == null)
                return;

            modeDevice.Value = mlfb;
        }
    }
}
