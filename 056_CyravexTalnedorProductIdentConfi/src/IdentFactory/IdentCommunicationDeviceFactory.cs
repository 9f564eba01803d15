/*
 * Creates identification-communication devices and, for a communication module order number, sets
 * up a new configurator model for a non-IO-Link connection with that module. AddArticle builds a
 * FactoryUserSelectionService for the current Device and wraps it with the injected services in a
 * ServiceWrapper. That wrapper goes to an IdentCommunicationFactory and a
 * UserSelectionConfiguratorCore, and the options are written into the core's Model before the base
 * class returns the created article. IsCommunicationModule is the one acceptance test, shared by
 * CanAddArticle and AddArticle. Adding into rack slots is not supported.
 */
using System;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.IdentCommunication;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentFactory
{
	internal class IdentCommunicationDeviceFactory : DeviceFactory
	{
		/// <summary>
		/// Injected services, kept only to be passed into the ServiceWrapper and core built on each
		/// AddArticle call.
		/// </summary>
		private readonly IChangeTrackingService _changeTrackingService;
		private readonly ICommercialService _commercialService;
		private readonly IDialogService _dialogService;
		private readonly ILogger _logger;
		private readonly IPopupService _popupService;
		private readonly ITextAppComponent _textAppComponent;
		private readonly IInfoWaitingPopUpService _waitingPopUpService;

		public IdentCommunicationDeviceFactory(IProductService productService, ILocaleAppComponent localeAppComponent, ILogger logger,
		                                       ITextAppComponent textAppComponent, IPopupService popupService, ISolutionGraph solutionGraph,
		                                       IChangeTrackingService changeTrackingService, ICommercialService commercialService,
		                                       IInfoWaitingPopUpService waitingPopUpService, IDialogService dialogService,
		                                       IAccessoryTypeService accessoryTypeService, bool modifyExistingDevice) :
			base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
		{
			_logger = logger;
			_textAppComponent = textAppComponent;
			_popupService = popupService;
			_changeTrackingService = changeTrackingService;
			_commercialService = commercialService;
			_waitingPopUpService = waitingPopUpService;
			_dialogService = dialogService;
		}

		protected override string DeviceType
		{
			get { return DeviceTypes.IdentificationSystems.IdentCommunication; }
		}

		/// <summary>
		/// A new core for the current Device is created on every call and is used only to reach its
		/// Model.
		/// </summary>
		public override Article AddArticle(string mlfb)
		{
			var userSelectionService = new FactoryUserSelectionService(ProductService, SolutionGraph, Device);

			ServiceWrapper serviceWrapper = new ServiceWrapper(ProductService, LocaleAppComponent, _logger, _textAppComponent,
			                                                   _popupService, SolutionGraph, Device, _changeTrackingService,
			                                                   _commercialService, _waitingPopUpService, _dialogService, userSelectionService,
			                                                   AccessoryTypeService);

			CommonModelInitializer initializer = new CommonModelInitializer(ProductService);
			IdentCommunicationFactory configuratorFactory = new IdentCommunicationFactory(serviceWrapper, SolutionGraph, Device);

			UserSelectionConfiguratorCore core = new UserSelectionConfiguratorCore(new IdentPersistenceManagerWithActions(_logger, Device, userSelectionService),
			                                                                       _changeTrackingService, configuratorFactory,
			                                                                       initializer, _textAppComponent, _commercialService,
			                                                                       _waitingPopUpService, LocaleAppComponent, _dialogService, userSelectionService);

			// For any order number that fails IsCommunicationModule, the method returns null
			// instead of an article.
			if (!IsCommunicationModule(mlfb))
				return null;

			SetCommunicationModuleAsm456(core.Model, mlfb);

			return GetCreatedArticle(mlfb);
		}

		public override Article AddArticle(Rack rack, string slotName, string mlfb)
		{
			// Any rack-based addition throws NotImplementedException naming the device type.
			throw new NotImplementedException(string.Format("DviceType {0} does not support racks.", DeviceType));
		}
		/// <summary>
		/// Creates a device of this factory's DeviceType under the given name and registers it in
		/// the project through the solution graph.
		/// </summary>
		public override Device CreateDeviceInternal(Project project, string name)
		{
			Device device = SolutionFactory.CreateDevice(name, DeviceType);

			ProjectHelper.AddDevice(SolutionGraph, project, device);

			return device;
		}

		/// <summary>
		/// Uses the same test as AddArticle, so an order number accepted here is one that
		/// AddArticle goes on to configure.
		/// </summary>
		public override bool CanAddArticle(string articleMlfb)
		{
			return IsCommunicationModule(articleMlfb);
		}

		/// <summary>
		/// Both conditions must hold: membership in CommunicationModuleAsm456 and article type "A".
		/// Because &amp;&amp; short-circuits, GetArticleType is only queried for group members, and
		/// a group member of any other type is refused.
		/// </summary>
		private bool IsCommunicationModule(string mlfb)
		{
			return ProductService.IsMemberOfArticleGroup(mlfb, ArticleGroups.RfidBusCouplings.CommunicationModuleAsm456) &&
			       ProductService.GetArticleType(mlfb) == "A";
		}

		/// <summary>
		/// Writes the connection type first and the module order number second. If the connection
		/// type option is missing nothing is written; if only the module order number option is
		/// missing, the connection type stays set without it. The method is static because it
		/// touches only the given model.
		/// </summary>
		private static void SetCommunicationModuleAsm456(IGraph model, string mlfb)
		{
			var connectionTypeOption = CommonStructureHelper.GetConnectionTypeOption(model);
			if (null == connectionTypeOption)
				return;

			connectionTypeOption.Value =
				"RfidConfigurator.CommunicationPage.ConnectionType.NonIoLinkModule";

			var communicationMlfbOption = CommonStructureHelper.GetCommunicationModuleMlfbOption(model);
			if (null == communicationMlfbOption)
				return;

			communicationMlfbOption.Value = mlfb;
		}
	}
}
