/*
 * Wraps an IConfigurationWizardService around one product definition graph so callers pass only
 * business objects. Most methods null-check their main argument and forward it together with the
 * stored graph. The constructor reads the product definition's "ProductFamily" property once, and
 * GetText passes that value to every locale text lookup. Option changes are relayed to subscribers
 * through OptionChanged, which fires only when RaiseOptionChanged is called.
 */
using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using System.Collections.Generic;
using System.Linq;
using OptionTypes = Cyravex.Base.Services.OptionTypes;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects
{
	internal class ConfigurationWizardCore
	{
		private readonly IConfigurationWizardService _configurationWizardService;
		private readonly IProductDefinitionGraph _productDefinitionGraph;
		/// <summary>
		/// This value is read once at construction and does not follow later changes to the graph.
		/// </summary>
		private readonly string _productFamily;

		public ConfigurationWizardCore(IProductDefinitionGraph productDefinitionGraph, IConfigurationWizardService configurationWizardService)
		{
			_productDefinitionGraph = productDefinitionGraph;
			_configurationWizardService = configurationWizardService;

			// The service is already used here, so it has to be usable when the object is created.
			var productDefinition = _configurationWizardService.GetProductDefinition(_productDefinitionGraph);
			_productFamily = ConfigurationWizardHelper.PropertyStringValue(productDefinition, "ProductFamily");
		}

		/// <summary>
		/// Collects the graph's articles and hands them, together with the product type, to the
		/// service, which creates them in the target project.
		/// </summary>
		public void CreateCreateIdentifiables(IBusinessObject productType, Business.SelectionTool.Model.Project target)
		{
			if (null == productType) throw new ArgumentNullException(nameof(productType));
			if (null == target) throw new ArgumentNullException(nameof(target));

			var productArticles = _configurationWizardService.GetArticles(_productDefinitionGraph);
			_configurationWizardService.CreateProductTypeWithArticles(_productDefinitionGraph, productType, productArticles, target);
		}

		/// <summary>
		/// Only option is null-checked; optionValue, newValue and counter go to the service as they
		/// are.
		/// </summary>
		public void EditOption(IBusinessObject option, IBusinessObject optionValue, object newValue, int counter)
		{
			if (null == option) throw new ArgumentNullException(nameof(option));
			
			_configurationWizardService.EditOption(_productDefinitionGraph, option, optionValue, newValue, counter);
		}

		public object GetDefaultValue(IBusinessObject source)
		{
			if (null == source) throw new ArgumentNullException(nameof(source));

			return _configurationWizardService.GetDefaultValue(_productDefinitionGraph, source);
		}

		public IEnumerable<IBusinessObject> GetGroups(IBusinessObject source, ReturnGroupTypes returnGroupType)
		{
			if (null == source) throw new ArgumentNullException(nameof(source));

			return _configurationWizardService.GetGroups(_productDefinitionGraph, source, returnGroupType);
		}

		public IEnumerable<IBusinessObject> GetOptions(IBusinessObject source)
		{
			if (null == source) throw new ArgumentNullException(nameof(source));

			return _configurationWizardService.GetOptions(_productDefinitionGraph, source);
		}

		public IEnumerable<IBusinessObject> GetOptionValues(IBusinessObject source)
		{
			if (null == source) throw new ArgumentNullException(nameof(source));

			return _configurationWizardService.GetListValues(_productDefinitionGraph, source);
		}

		/// <summary>
		/// Only "OptionType" and "GraphicContent" are supported, and any other key throws.
		/// GraphicContent reads the same-named property from the option's graphic, or returns null
		/// when there is no graphic.
		/// </summary>
		public object GetProperty(IBusinessObject source, string propertyKey)
		{
			if (null == source) throw new ArgumentNullException(nameof(source));

			switch (propertyKey)
			{
				case "OptionType":
					return _configurationWizardService.GetOptionType(source);
				case "GraphicContent":
				{
					var graphic = _configurationWizardService.GetGraphic(_productDefinitionGraph, source);
					return null == graphic ? null : ConfigurationWizardHelper.PropertyStringValue(graphic, propertyKey);
				}
				default:
					throw new ArgumentOutOfRangeException(nameof(propertyKey), propertyKey, $"Unspecified property key (VALUE: {propertyKey})");
			}
		}

		/// <summary>
		/// With a value given, the result is that value's selected status. Without one, the result
		/// is true when the option has no list values or none of them is selected. For example,
		/// with A and B both unselected the result is true; once A is selected it is false.
		/// </summary>
		public bool GetSelectionState(IBusinessObject option, IBusinessObject optionValue)
		{
			if (null == option) throw new ArgumentNullException(nameof(option));

			if (null != optionValue)
			{
				return ConfigurationWizardHelper.GetSelectedStatus(optionValue);
			}

			var list = _configurationWizardService.GetListValues(_productDefinitionGraph, option).ToList();
			return !list.Any() || list.All(value => false == ConfigurationWizardHelper.GetSelectedStatus(value));
		}

		public string GetText(object source, TextTypes textType)
		{
			if (null == source) throw new ArgumentNullException(nameof(source));

			return _configurationWizardService.GetLocaleText(source, textType, _productFamily);
		}

		public bool IsOptionType(IBusinessObject source, OptionTypes type)
		{
			if (null == source) throw new ArgumentNullException(nameof(source));

			return _configurationWizardService.IsOptionType(source, type);
		}

		public bool IsOptionValueType(IBusinessObject source, OptionValueTypes type)
		{
			if (null == source) throw new ArgumentNullException(nameof(source));

			return _configurationWizardService.IsOptionValueType(source, type);
		}

		/// <summary>
		/// A null sender throws. The event is raised only when there are subscribers.
		/// </summary>
		public void RaiseOptionChanged(object sender)
		{
			if (null == sender) throw new ArgumentNullException(nameof(sender));

			OptionChanged?.Invoke(sender);
		}

		/// <summary>
		/// Works only on a ProductDefinitionElement and sets Active and Visible to the same flag.
		/// Any other object, including null, throws ArgumentNullException.
		/// </summary>
		public void SetActivAndVisble(IBusinessObject source, bool activAndVisibleStatus)
		{
			if (source is ProductDefinitionElement element)
			{
				element.Active = activAndVisibleStatus;
				element.Visible = activAndVisibleStatus;
			}
			else
			{
				throw new ArgumentNullException(nameof(source));
			}
		}

		public event Action<object> OptionChanged;
	}
}
