namespace Cyravex.Product.ConfigurationWizard.Core
{
	#region namespaces

	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Cyravex.Business.Model;
	using Cyravex.Graph;

	#endregion

	/// <summary>
	/// Shared state and property readers of the wizard: the events the view models use to talk to
	/// the master, the graphs mapped to the business objects of the assistent, and typed reads of
	/// the properties stored on the graph's business objects.
	/// </summary>
	public static class ConfigurationWizardHelper
	{
		#region fields

		private static readonly Dictionary<IBusinessObject, IXGraph> _productDefinitionGraphMappings = new Dictionary<IBusinessObject, IXGraph>();

		#endregion

		#region events...

		public static event Action<ConfigurationWizardConstants.AdditionalInfoTypes, object> CloseAdditionalInfo;

		/// <summary>
		/// Tells the master that the device family of the product changed; nothing in this part
		/// raises it.
		/// </summary>
		public static event Action DeviceFamilyChanged;

		public static event Action<ConfigurationWizardConstants.AdditionalInfoTypes, object> OpenAdditionalInfo;

		/// <summary>
		/// Raised in assistent mode instead of building articles, with the option or option value
		/// that was edited.
		/// </summary>
		public static event Action<IBusinessObject> OptionValueChanged;

		#endregion

		#region properties

		/// <summary>
		/// Product definition graphs of the assistent, keyed by the product family or product type
		/// they were built for.
		/// </summary>
		public static Dictionary<IBusinessObject, IXGraph> ProductDefinitionGraphMappings
		{
			get { return _productDefinitionGraphMappings; }
		}

		#endregion

		#region methods...

		/// <summary>
		/// Drops every subscriber of the helper's events, so view models of an earlier run are no
		/// longer reached; the mapped graphs stay.
		/// </summary>
		public static void CleanHelper()
		{
			CloseAdditionalInfo = null;
			DeviceFamilyChanged = null;
			OpenAdditionalInfo = null;
			OptionValueChanged = null;
		}

		public static bool GetActivStatus(IBusinessObject businessObject)
		{
			return PropertyBoolValue(businessObject, ConfigurationWizardConstants.GeneralProperties.Keys.Active);
		}

		public static string GetIconType(IBusinessObject businessObject)
		{
			return PropertyStringValue(businessObject, ConfigurationWizardConstants.OptionProperties.Keys.IconType);
		}

		public static string GetOptionValue(IBusinessObject businessObject)
		{
			return PropertyStringValue(businessObject, ConfigurationWizardConstants.OptionProperties.Keys.Value);
		}

		/// <summary>
		/// A value is selected by its own "Selected" flag. The empty item (no value) counts as
		/// selected while the option has no values or none of them is selected.
		/// </summary>
		public static bool GetOptionValueSelectionState(ConfigurationWizardModel configurationWizardModel, IBusinessObject optionValue, IBusinessObject parentOption)
		{
			if (optionValue != null)
			{
				return PropertyBoolValue(optionValue, ConfigurationWizardConstants.GeneralProperties.Keys.Selected);
			}

			return !configurationWizardModel.ConfigurationWizardService
				.GetListValues(configurationWizardModel.ProductDefinitionGraph, parentOption)
				.Any(value => PropertyBoolValue(value, ConfigurationWizardConstants.GeneralProperties.Keys.Selected));
		}

		public static string GetSelectionMode(IBusinessObject businessObject)
		{
			return PropertyStringValue(businessObject, ConfigurationWizardConstants.OptionProperties.Keys.SelectionMode);
		}

		/// <summary>
		/// Throws when "Status" is missing, unlike the Property*Value readers.
		/// </summary>
		public static string GetStatus(IBusinessObject businessObject)
		{
			return businessObject.GetProperty(ConfigurationWizardConstants.GeneralProperties.Keys.Status).ToString();
		}

		public static bool GetVisibleStatus(IBusinessObject businessObject)
		{
			return PropertyBoolValue(businessObject, ConfigurationWizardConstants.GeneralProperties.Keys.Visible);
		}

		/// <summary>
		/// Only a boxed bool counts; a missing property or any other type reads as false.
		/// </summary>
		public static bool PropertyBoolValue(IBusinessObject businessObject, string propertyKey)
		{
			CheckArguments(businessObject, propertyKey);
			object value = businessObject.GetProperty(propertyKey);
			return value is bool && (bool)value;
		}

		/// <summary>
		/// Only a boxed double counts; anything else reads as 0.
		/// </summary>
		public static double PropertyDoubleValue(IBusinessObject businessObject, string propertyKey)
		{
			CheckArguments(businessObject, propertyKey);
			double? value = businessObject.GetProperty(propertyKey) as double?;
			return value.GetValueOrDefault();
		}

		/// <summary>
		/// A missing or null property reads as an empty string, never null.
		/// </summary>
		public static string PropertyStringValue(IBusinessObject businessObject, string propertyKey)
		{
			CheckArguments(businessObject, propertyKey);
			return businessObject.GetProperty(propertyKey)?.ToString() ?? string.Empty;
		}

		public static void RaiseCloseAdditionalInfo(ConfigurationWizardConstants.AdditionalInfoTypes infoType, object information)
		{
			CloseAdditionalInfo?.Invoke(infoType, information);
		}

		public static void RaiseOpenAdditionalInfo(ConfigurationWizardConstants.AdditionalInfoTypes infoType, object information)
		{
			OpenAdditionalInfo?.Invoke(infoType, information);
		}

		public static void RaiseOptionChanged(IBusinessObject businessObject)
		{
			OptionValueChanged?.Invoke(businessObject);
		}

		/// <summary>
		/// Deletes the graphs mapped to product families; those of product types stay.
		/// </summary>
		public static void RemoveDeviceFamiliesProductDefinitionGraphs()
		{
			foreach (IBusinessObject family in _productDefinitionGraphMappings.Keys.OfType<IProductFamily>().ToList())
			{
				_productDefinitionGraphMappings.Remove(family);
			}
		}

		private static void CheckArguments(IBusinessObject businessObject, string propertyKey)
		{
			if (businessObject == null)
			{
				throw new ArgumentNullException(nameof(businessObject));
			}

			if (string.IsNullOrEmpty(propertyKey))
			{
				throw new ArgumentNullException(nameof(propertyKey));
			}
		}

		#endregion
	}
}
