/*
 * Creates code-reading-system devices and fills a new configurator model with default options for
 * a reader order number. AddArticle and CanAddArticle build the same chain for the current Device.
 * It runs from a FactoryUserSelectionService through a ServiceWrapper that also holds the injected
 * services, then a CodeReaderConfiguratorFactory, and ends in a UserSelectionConfiguratorCore
 * whose Model is then read or written. SetReaderWithDefaultOptions sorts the order number by
 * product article group and writes the matching options, and the base class then supplies the
 * created article. Adding into rack slots is not supported.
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
using Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentFactory
{
	internal class CodeReadingSystemsDeviceFactory : DeviceFactory
	{
		/// <summary>
		/// Written into the DMC code point size option for each stationary reader that AddArticle
		/// configures.
		/// </summary>
		private const double SmallestDistanceForDmc = 1d;

		/// <summary>
		/// Injected services, kept only to be handed to each ServiceWrapper and configurator core
		/// built per call.
		/// </summary>
		private readonly IChangeTrackingService _changeTrackingService;
		private readonly ICommercialService _commercialService;
		private readonly IDialogService _dialogService;
		private readonly ILogger _logger;
		private readonly IPopupService _popupService;
		private readonly ITextAppComponent _textAppComponent;
		private readonly IInfoWaitingPopUpService _waitingPopUpService;

		public CodeReadingSystemsDeviceFactory(IProductService productService, ILocaleAppComponent localeAppComponent, ILogger logger,
		                                       ITextAppComponent textAppComponent, IPopupService popupService,
		                                       ISolutionGraph solutionGraph, IChangeTrackingService changeTrackingService,
		                                       ICommercialService commercialService, IInfoWaitingPopUpService waitingPopUpService,
		                                       IDialogService dialogService, IAccessoryTypeService accessoryTypeService, 
											   bool modifyExistingDevice) :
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
			get { return DeviceTypes.IdentificationSystems.CodeReadingSystems; }
		}

		/// <summary>
		/// Builds a new core for the current Device on every call, so the options that
		/// SetReaderWithDefaultOptions writes land in that core's Model. For an order number in
		/// none of the three reader groups no option is written, but GetCreatedArticle is still
		/// called and its result returned.
		/// </summary>
		public override Article AddArticle(string mlfb)
		{
			var userSelectionService = new FactoryUserSelectionService(ProductService, SolutionGraph, Device);

			ServiceWrapper serviceWrapper = new ServiceWrapper(ProductService, LocaleAppComponent, _logger, _textAppComponent,
			                                                   _popupService, SolutionGraph, Device, _changeTrackingService,
			                                                   _commercialService, _waitingPopUpService, _dialogService, userSelectionService, AccessoryTypeService);

			CommonModelInitializer initializer = new CommonModelInitializer(ProductService);
			CodeReaderConfiguratorFactory configuratorFactory = new CodeReaderConfiguratorFactory(serviceWrapper, SolutionGraph, Device);

			// The same userSelectionService instance goes to both the persistence manager and the
			// core, so both work against this Device's selection.
			UserSelectionConfiguratorCore core = new UserSelectionConfiguratorCore(new IdentPersistenceManagerWithActions(_logger, Device, userSelectionService),
			                                                                       _changeTrackingService, configuratorFactory,
			                                                                       initializer,
			                                                                       _textAppComponent,
			                                                                       _commercialService, _waitingPopUpService, LocaleAppComponent,
			                                                                       _dialogService, userSelectionService);

			SetReaderWithDefaultOptions(core.Model, mlfb);

			return GetCreatedArticle(mlfb);
		}

		/// <summary>
		/// Any rack-based addition throws NotImplementedException naming the device type.
		/// </summary>
		public override Article AddArticle(Rack rack, string slotName, string mlfb)
		{
			throw new NotImplementedException(string.Format("DviceType {0} does not support racks.", DeviceType));
		}
		/// <summary>
		/// Creates a device of this factory's DeviceType under the given name and registers it in
		/// the project within the solution graph before returning it.
		/// </summary>
		public override Device CreateDeviceInternal(Project project, string name)
		{
			Device device = SolutionFactory.CreateDevice(name, DeviceType);

			ProjectHelper.AddDevice(SolutionGraph, project, device);

			return device;
		}

		private bool IsMv420ReaderDevice(string mlfb)
		{
			return ProductService.IsMemberOfArticleGroup(mlfb, ArticleGroups.CodeReadingSystems.ReaderMv420);
		}

		private bool IsMv440ReaderDevice(string mlfb)
		{
			return ProductService.IsMemberOfArticleGroup(mlfb, ArticleGroups.CodeReadingSystems.ReaderMv440);
		}

		private bool IsMobileCodeReader(string mlfb)
		{
			return ProductService.IsMemberOfArticleGroup(mlfb, ArticleGroups.CodeReadingSystems.MobileCodeReader);
		}

		/// <summary>
		/// Without a Device, only the article groups decide. With one, a model is built for it, and
		/// if its stationary reader order number option already has a value, the article is refused
		/// whatever its groups are.
		/// </summary>
		public override bool CanAddArticle(string articleMlfb)
		{
			if(null != Device)
			{
				FactoryUserSelectionService factoryUserSelectionService = new FactoryUserSelectionService(ProductService, SolutionGraph, Device);
				ServiceWrapper serviceWrapper = new ServiceWrapper(ProductService, LocaleAppComponent, _logger, _textAppComponent,
					_popupService, SolutionGraph, Device, _changeTrackingService,
					_commercialService, _waitingPopUpService, _dialogService, factoryUserSelectionService, AccessoryTypeService);
				CodeReaderConfiguratorFactory configuratorFactory = new CodeReaderConfiguratorFactory(serviceWrapper, SolutionGraph, Device);
				CommonModelInitializer initializer = new CommonModelInitializer(ProductService);

				var core = new UserSelectionConfiguratorCore(new IdentPersistenceManagerWithActions(_logger, Device, factoryUserSelectionService),
					_changeTrackingService, configuratorFactory,
					initializer,
					_textAppComponent,
					_commercialService, _waitingPopUpService, LocaleAppComponent,
					_dialogService, factoryUserSelectionService);

				// A model without this option is treated as having no stationary reader order
				// number.
				var stationaryMlfbOption = core.Model.GetStationaryReaderMlfbOption();
				if(null != stationaryMlfbOption && stationaryMlfbOption.HasValue)
					return false;
			}

			// True for any member of the ReaderMv420, ReaderMv440 or MobileCodeReader groups;
			// every other order number is refused.
			return IsMv420ReaderDevice(articleMlfb) || IsMv440ReaderDevice(articleMlfb) || IsMobileCodeReader(articleMlfb);
		}
		/// <summary>
		/// Each step stops at the first option the model does not provide, which leaves the later
		/// options unset. For example, if GetCodePointSizeDmcOption returns null for a stationary
		/// reader, the system and DMC identify options are already written but the point size and
		/// reader order number are not.
		/// </summary>
		private void SetReaderWithDefaultOptions(IGraph model, string mlfb)
		{
			var isStaionaryReaderDevice = IsMv420ReaderDevice(mlfb) || IsMv440ReaderDevice(mlfb);

			// Order numbers outside all three groups leave the model untouched.
			if(!IsMobileCodeReader(mlfb) && !isStaionaryReaderDevice)
				return;

			var systemOption = model.GetStationaryOrMobileOption();
			if(null == systemOption) return;

			// Stationary membership is checked first, so an order number that is in a stationary
			// group and also in the mobile group is configured as stationary.
			if(isStaionaryReaderDevice)
			{
				systemOption.Value = "CodeReaderConfigurator.System.StationaryOrMobile.Stationary";
				var identifyDmcOption = model.GetIdentifyDmcOption();
				if(null == identifyDmcOption) return;
				// The option has to be set to true, as if not the DMC failure check would be skipped and a text
				// error which does not exist would appear.
				identifyDmcOption.Value = true;

				var dmcPointSizeOption = model.GetCodePointSizeDmcOption();
				if(null == dmcPointSizeOption) return;
				dmcPointSizeOption.Value = SmallestDistanceForDmc;

				var stationaryMlfbOption = model.GetStationaryReaderMlfbOption();
				if(null == stationaryMlfbOption) return;
				stationaryMlfbOption.Value = mlfb;
			}
			else
			{
				// The mobile branch writes only the system choice and the mobile reader order
				// number; no DMC options are set.
				systemOption.Value = "CodeReaderConfigurator.System.StationaryOrMobile.Mobile";
				var mobileMlfbOption = model.GetMobileReaderMlfbOption();
				if(null == mobileMlfbOption)
					return;
				mobileMlfbOption.Value = mlfb;
			}
		}
	}
}
