/*
 * Device factory for the device types passed in by the plugin. Each operation builds a fresh
 * configurator core over the current device and works through that core's model. AddArticle plugs
 * an offered main article into the main module slot. AddAccessories adds loose-accessory list
 * entries for the main module inside one transaction. AddAuxiliarySwitch plugs an article into a
 * named slot. Nothing is shared between calls except the injected services and the base class's
 * device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Factory
{
	internal class SiriusDeviceFactory : DeviceFactory
	{
		/// <summary>
		/// Held only to pass into each configurator core and model this factory builds.
		/// </summary>
		private readonly IChangeTrackingService _changeTrackingService;
		private readonly ICommercialService _commercialService;
		private readonly IConfigurationWizardService _configurationWizardService;
		private readonly IDialogService _dialogService;
		private readonly ILogger _logger;
		private readonly IPopupService _popupService;
		private readonly ITextAppComponent _textAppComponent;
		private readonly IInfoWaitingPopUpService _waitingPopUpService;

		public SiriusDeviceFactory(
			ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService,
			IConfigurationWizardService configurationWizardService, IPopupService popupService, ILogger logger, IChangeTrackingService changeTrackingService,
			ICommercialService commercialService, ITextAppComponent textAppComponent, IDialogService dialogService, IInfoWaitingPopUpService waitingPopUpService,
			ISolutionGraph solutionGraph, string deviceType) : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, false)
		{
			_configurationWizardService = configurationWizardService;
			_popupService = popupService;
			_logger = logger;
			_changeTrackingService = changeTrackingService;
			_commercialService = commercialService;
			_textAppComponent = textAppComponent;
			_dialogService = dialogService;
			_waitingPopUpService = waitingPopUpService;
			// Fixed per instance; CreateDeviceInternal uses it as the type of every device it
			// creates.
			DeviceType = deviceType;
		}

		protected override string DeviceType { get; }

		public override void AddAccessories(Article article, IEnumerable<string> accessoryMlfbs)
		{
			FactoryHasDevice();
			var siriusModel = new SiriusModel(_configurationWizardService, ProductService, _popupService);
			var core = CreateCore(siriusModel);

			// Without a chosen main module there is nothing to attach accessories to, so the
			// method returns and changes nothing.
			var mainModuleMlfb = StructureHelper.GetMainModuleMlfbOption(core.Model);

			if (!mainModuleMlfb.HasValue)
			{
				return;
			}

			var mainModule = mainModuleMlfb.Value;

			var inputVariables = new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>().ToList();
			var viewModel = new ChooseModuleModel(Device, inputVariables, "AccessorySelection", IsHidden, null, mainModule);
			// The option values of this list are what each requested accessory is checked against
			// below.
			var optionViewModel = new ListOptionBaseViewModel(viewModel.Articles, viewModel.Core);

			var looseAccessoriesList = StructureHelper.GetLooseAccessoriesList(core.Model);

			// All additions are grouped into one transaction, closed after the loop.
			core.OpenTransaction();
			foreach (var accessory in accessoryMlfbs)
			{
				// Numbers not offered are skipped without notice, and a number given twice adds
				// two list entries.
				if (
					optionViewModel.OptionValues.OfType<ArticleOptionValueViewModel>().All(a => a.Mlfb != accessory))
				{
					continue;
				}

				// Each accessory gets its own new list element, whose article-number option is
				// then set to that accessory.
				var listElement = core.AddNewListElement(looseAccessoriesList);
				var accessoryMlfb = StructureHelper.GetLooseAccessoryMlfbOption(core.Model, listElement);
				accessoryMlfb.Value = accessory;
			}
			core.CloseTransaction();
		}

		public override Article AddArticle(string mlfb)
		{
			var siriusModel = new SiriusModel(_configurationWizardService, ProductService, _popupService);
			var core = CreateCore(siriusModel);
			var inputVariables = new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>().ToList();
			var viewModel = new ChooseModuleModel(Device, inputVariables, "MainArticleSelection", IsHidden, null, null);
			var optionViewModel = new ListOptionBaseViewModel(viewModel.Articles, viewModel.Core);

			// A number missing from the main article selection yields null instead of an article.
			if (optionViewModel.OptionValues.OfType<ArticleOptionValueViewModel>().All(a => a.Mlfb != mlfb))
			{
				return null;
			}
			var slot = StructureHelper.GetMainModuleSlot(core.Model);
			var inputVariablesSerialized = new GraphPathSerializer().Serialize(inputVariables);
			var slotIds = new[] { StructureHelper.GetSlotName(core.Model, slot) };
			var articleSelectionData = new ArticleSelectionData(mlfb, inputVariablesSerialized, slotIds);
			// The article is plugged into the main module slot with an empty serialized variable
			// list; the returned Article carries only the number.
			siriusModel.Plug(core, slot, articleSelectionData);
			return new Article(articleSelectionData.Mlfb);
		}

		/// <summary>
		/// SIRIUS devices hold their slots in the user selection, not in a rack, so an article cannot
		/// be placed into a rack slot.
		/// </summary>
		public override Article AddArticle(Rack rack, string slotName, string mlfb)
		{
			throw new NotSupportedException();
		}

		public override void AddAuxiliarySwitch(string auxiliarySwitchMlfb,string allowedSlot)
		{
			// A null or empty number is a no-op.
			if (string.IsNullOrEmpty(auxiliarySwitchMlfb))
			{
				return;
			}
			var siriusModel = new SiriusModel(_configurationWizardService, ProductService, _popupService);
			var siriusModelInitializer = new SiriusModelInitializer(siriusModel);
			var siriusConfiguratorFactory = new SiriusConfiguratorFactory(_configurationWizardService, ProductService, siriusModelInitializer, Device);

			var factoryUserSelectionService = new FactoryUserSelectionService(ProductService, SolutionGraph, Device);
			// Assembled the same way CreateCore does, except that the model initializer is kept
			// for the plug call.
			var core = new UserSelectionConfiguratorCore(
				new SiriusPersistenceManagerWithActions(_logger, Device, factoryUserSelectionService),
				_changeTrackingService, siriusConfiguratorFactory, siriusModelInitializer, _textAppComponent, _commercialService, _waitingPopUpService, LocaleAppComponent,
				_dialogService, factoryUserSelectionService);
	
			var inputVariables = new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>().ToList();
			var slots = StructureHelper.GetAllSlots(core.Model);
			var inputVariablesSerialized = new GraphPathSerializer().Serialize(inputVariables);

			// The slot is matched by exact name; if none matches, nothing is plugged.
			var slot = slots.FirstOrDefault(slotInfo => slotInfo.Name == allowedSlot);

			if (null == slot)
			{
				return;
			}


			var slotIds = new[] { StructureHelper.GetSlotName(core.Model, slot) };
			var articleSelectionData = new ArticleSelectionData(auxiliarySwitchMlfb, inputVariablesSerialized, slotIds);

			siriusModel.Plug(core, slot, articleSelectionData);
		}

		public override bool CanAddArticle(string articleMlfb)
		{
			var articleType = ProductService.GetArticleType(articleMlfb);

			// Only type "M" articles can pass; "R", "A" and every other type return false.
			switch (articleType)
			{
				case "R":
				case "A":
					return false;
				case "M":
					return IsSiriusBaseModule(articleMlfb);
				default:
					return false;
			}
		}

		/// <summary>
		/// Each call builds a new model stack bound to the current Device, with one
		/// FactoryUserSelectionService shared by the persistence manager and the core.
		/// </summary>
		private UserSelectionConfiguratorCore CreateCore(SiriusModel model)
		{
			var siriusModelInitializer = new SiriusModelInitializer(model);
			var siriusConfiguratorFactory = new SiriusConfiguratorFactory(_configurationWizardService, ProductService, siriusModelInitializer, Device);

			var factoryUserSelectionService = new FactoryUserSelectionService(ProductService, SolutionGraph, Device);

			return new UserSelectionConfiguratorCore(
				new SiriusPersistenceManagerWithActions(_logger, Device, factoryUserSelectionService),
				_changeTrackingService, siriusConfiguratorFactory, siriusModelInitializer, _textAppComponent, _commercialService, _waitingPopUpService, LocaleAppComponent,
				_dialogService, factoryUserSelectionService);
		}

		public override Device CreateDeviceInternal(Project project, string name)
		{
			// The device takes this factory's type, is registered in the project, and is marked as
			// an order.
			var device = SolutionFactory.CreateDevice(name, DeviceType);
			ProjectHelper.AddDevice(SolutionGraph, project, device);
			device.IsOrder = true;
			return device;
		}

		/// <summary>
		/// Fixed group identifiers for two device type ids; any other type, and any other casing,
		/// gets null.
		/// </summary>
		public static string GetAccessoryGroupId(Device device)
		{
			if (device.DeviceTypeId == "Contactor")
			{
				return "coIYkvN5rGakeak2";
			}
			if (device.DeviceTypeId == "MotorStarterProtector")
			{
				return "kNpmzS5fqLaWuHUh";
			}
			return null;
		}

		private static bool IsAllowed(IUserSelectionConfiguratorCore core, ArticleSelectionData accessory, UserSelectionConfiguratorComposition slot)
		{
			// True only when the slot has no article number yet and the accessory lists that
			// slot's name.
			var option = StructureHelper.GetMlfbOption(core.Model, slot);
			var slotName = StructureHelper.GetSlotName(core.Model, slot);
			return !option.HasValue && accessory.Slots.Contains(slotName);
		}

		/// <summary>
		/// Given as the hiding predicate to both selection models; it hides nothing.
		/// </summary>
		private static bool IsHidden(IProductDefinitionGraph graph, ArticleOptionValue articleOptionValue)
		{
			return false;
		}

		private bool IsSiriusBaseModule(string articleMlfb)
		{
			// When a device exists and already has a main module, a second base module is
			// rejected; with no device, this check is skipped.
			if (null != Device)
			{
				var siriusModel = new SiriusModel(_configurationWizardService, ProductService, _popupService);
				var siriusModelInitializer = new SiriusModelInitializer(siriusModel);
				var siriusConfiguratorFactory = new SiriusConfiguratorFactory(_configurationWizardService, ProductService, siriusModelInitializer, Device);

				var factoryUserSelectionService = new FactoryUserSelectionService(ProductService, SolutionGraph, Device);
				var core = new UserSelectionConfiguratorCore(
					new SiriusPersistenceManagerWithActions(_logger, Device, factoryUserSelectionService),
					_changeTrackingService, siriusConfiguratorFactory, siriusModelInitializer, _textAppComponent, _commercialService, _waitingPopUpService,
					LocaleAppComponent, _dialogService, factoryUserSelectionService);


				var mainModuleMlfbOption = StructureHelper.GetMainModuleMlfbOption(core.Model);
				if (mainModuleMlfbOption.HasValue)
				{
					return false;
				}
			}

			var articleGroupNames = ProductService.GetArticleGroupNames(articleMlfb);

			// Reads the fifth character, so a number shorter than five characters throws; for
			// example, ABCD9XY is rejected, as is any article in the "AsInterface" group.
			return articleMlfb.Substring(4, 1) != "9"
				&&  !articleGroupNames.Contains("AsInterface");
		}
	}
}
