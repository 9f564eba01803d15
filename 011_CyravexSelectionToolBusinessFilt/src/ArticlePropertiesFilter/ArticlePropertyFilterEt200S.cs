/*
 * Builds the property-grid items for one article from the definitions of its device type, keeping
 * those whose conditions hold. Some kept items are adjusted first: address-space choices are
 * narrowed to what the article supports, and sum-current limits and defaults are computed. Other
 * items are shown only when a test passes. These tests read device properties, the device's 400 V
 * load groups, or the shared Dc24VInfeed action. Unlike the sibling filters, there is no early
 * return for an empty definition list; it simply produces no items and an empty container.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter
{
	public class ArticlePropertyFilterEt200S : IArticlePropertyFilter
	{
		/// <summary>
		/// Keeps only the combo options whose byte size fits in the smaller of the input and output
		/// address spaces. For example, input 8 and output 32 give a limit of 8, so "4Byte" and
		/// "8Byte" stay and "32Byte" is dropped. A null or zero space on either side leaves the
		/// options untouched.
		/// </summary>
		private static void FilterAvailableAddressSpaceOptions(ValueWithUnit addressSpaceInput,
			ValueWithUnit addressSpaceOutput, PropertyGridComboBoxItem comboValuesKey)
		{
			if (addressSpaceOutput.IsNull || addressSpaceInput.IsNull)
			{
				return;
			}
			var addressSpaceInputVwu = addressSpaceInput;
			var addressSpaceOutputVwu = addressSpaceOutput;
			if (addressSpaceOutputVwu.AsDouble() == 0 || addressSpaceInputVwu.AsDouble() == 0)
			{
				return;
			}
			// The filtered options go into a new collection that is then assigned. This avoids
			// changing PossibleValues while it is being enumerated.
			var tempList =
				new ObservableCollection<PossibleValueItem>();
			foreach (var key in comboValuesKey.PossibleValues)
			{
				if (GetAdressSpaceByte(key.Value as string) <=
					Math.Min(addressSpaceOutputVwu.AsInt(), addressSpaceInputVwu.AsInt()))
				{
					tempList.Add(key);
				}
			}
			comboValuesKey.PossibleValues =
				tempList;
		}

		/// <summary>
		/// Null or unrecognised option strings map to 0, so such options pass any positive limit
		/// above.
		/// </summary>
		private static int GetAdressSpaceByte(string adressSpaceByteString)
		{
			switch (adressSpaceByteString)
			{
				case "4Byte":
					return 4;
				case "8Byte":
					return 8;
				case "32Byte":
					return 32;
			}
			return 0;
		}

		/// <summary>
		/// The options are narrowed only when both address-space properties exist and the key is a
		/// combo box. Otherwise the key is left unchanged.
		/// </summary>
		private static void SetAdjustedAddressSpace(Article article,
			IProductService productService, PropertyGridItem key)
		{
			var addressSpaceInputVwu = productService.GetArticlePropertyValue(article.Mlfb, "AdressSpaceInput");
			var addressSpaceOutputVwu = productService.GetArticlePropertyValue(article.Mlfb, "AdressSpaceOutput");
			if (!addressSpaceInputVwu.IsNull && !addressSpaceOutputVwu.IsNull && key is PropertyGridComboBoxItem)
			{
				FilterAvailableAddressSpaceOptions(addressSpaceInputVwu, addressSpaceOutputVwu,
					key as PropertyGridComboBoxItem);
			}
		}

		/// <summary>
		/// Max is the ValueWithUnit product of output count and per-output current, and the default
		/// is half of it. For example, 8 outputs × 0.5 A gives a max of 4 and a default of 2. The
		/// product's string must parse as an invariant-culture double, or double.Parse throws. The
		/// current value is always overwritten with the default.
		/// </summary>
		private static void SetSumCurrent(Article article, IProductService productService,
			PropertyGridItem key)
		{
			var outputCountVwu = productService.GetArticlePropertyValue(article.Mlfb, "DigitalOutputCount");
			var outputCurrentVwu = productService.GetArticlePropertyValue(article.Mlfb, "DigitalOutputCurrent");
			((PropertyGridNumericUpDownItem)key).Max = (outputCountVwu * outputCurrentVwu).AsString();
			key.DefaultValue =
				((double.Parse(((PropertyGridNumericUpDownItem)key).Max, CultureInfo.InvariantCulture) / 2)).ToString(CultureInfo
					.InvariantCulture);
			key.CurrentValue = key.DefaultValue;
		}

		/// <summary>
		/// Max is the article's SumCurrent400V text and the default is half of it. For example,
		/// "10" gives "5". The current value is always reset.
		/// </summary>
		private static void SetSumCurrent400V(Article article, IProductService productService,
			PropertyGridItem key)
		{
			((PropertyGridNumericUpDownItem)key).Max =
				productService.GetArticlePropertyValue(article.Mlfb, "SumCurrent400V").AsString();
			key.DefaultValue =
				((double.Parse(((PropertyGridNumericUpDownItem)key).Max, CultureInfo.InvariantCulture) / 2)).ToString(CultureInfo
					.InvariantCulture);
			key.CurrentValue = key.DefaultValue;
		}

		/// <summary>
		/// The item is shown only for the module that supplies its own 400 V load group. An article
		/// that belongs to no load group returns false.
		/// </summary>
		private static bool ShouldShowAddPenBlock(Article article,
			ISolutionGraph solutionGraph, IProductService productService, Device device)
		{
			var loadGroup = CalculationServiceEt200S.GetLoadGroups400V(device, solutionGraph, productService)
				.FirstOrDefault(lg => lg.Modules.Contains(article));
			return loadGroup != null && loadGroup.ModuleWithSupply == article;
		}

		/// <summary>
		/// The device property must be the exact string "True". Missing, non-string or other values
		/// hide the item.
		/// </summary>
		private static bool ShouldShowConfigurationControl(Device device)
		{
			return device.GetProperty("ConfigurationControl") as string == bool.TrueString;
		}

		/// <summary>
		/// The item is hidden when Failsafe is "Standard" or FailsafeType is "SolutionLocal".
		/// Missing or non-string properties compare as null and do not hide it.
		/// </summary>
		private static bool ShouldShowFailsafeType(Device device)
		{
			return device.GetProperty("Failsafe") as string != "Standard" &&
				   device.GetProperty("FailsafeType") as string != "SolutionLocal";
		}

		public PropertyGridKeyValueContainer GetFilteredPropertyItems(Article article, ISolutionGraph solutionGraph, IProductService productService)
		{
			var propertyGridKeyValueContainer = new PropertyGridKeyValueContainer();
			if (null == article)
			{
				return propertyGridKeyValueContainer;
			}

			// The same device is used both to pick the definitions and for the device-property
			// tests on ConfigurationControl, FailsafeType and AddPenBlock.
			var productData = solutionGraph.GetDevice(article);
			var propertyGridItemList = new System.Collections.Generic.List<PropertyGridItem>();
			var deviceFamily = productService.GetDeviceFamily(productData.DeviceTypeId);
			var propertyList = productService.GetArticleProperties(deviceFamily,
				new DeviceType(productData.DeviceTypeId, deviceFamily));
			foreach (var key in propertyList.Keys.Where(key => ConditionEvaluator.Evaluate(article, propertyList.GetKeyValue(key), productService)))
			{
				switch (key.SettingName)
				{
					// These three cases change the key object in place before adding it. The
					// container therefore returns the adjusted limits, defaults and options.
					case "AdjustedAddressSpace":
						SetAdjustedAddressSpace(article, productService, key);
						propertyGridItemList.Add(key);
						break;
					case "SumCurrent":
						SetSumCurrent(article, productService, key);
						propertyGridItemList.Add(key);
						break;
					case "SumCurrent400V":
						SetSumCurrent400V(article, productService, key);
						propertyGridItemList.Add(key);
						break;
					// In the gated cases, breaking out before the Add drops the item from the grid
					// entirely.
					case "FailsafeType":
						if (!ShouldShowFailsafeType(productData))
						{
							break;
						}
						propertyGridItemList.Add(key);
						break;
					case "ConfigurationControl":
						if (!ShouldShowConfigurationControl(productData))
						{
							break;
						}
						propertyGridItemList.Add(key);
						break;
					case "AddPenBlock":
						if (!ShouldShowAddPenBlock(article, solutionGraph, productService, productData))
						{
							break;
						}
						propertyGridItemList.Add(key);
						break;
					case "InfeedBySeparateDc24VoltPowerSupply":
						if (!FilterActions.Dc24VInfeed.ShouldDisplay(article, productService, solutionGraph))
						{
							break;
						}
						propertyGridItemList.Add(key);
						break;
					default:
						propertyGridItemList.Add(key);
						break;
				}
			}

			// When no item survives, the empty container from the start is returned.
			if (propertyGridItemList.Count > 0)
			{
				propertyGridKeyValueContainer = new PropertyGridKeyValueContainer
				{
					KeyValueContainer = article,
					PropertyGridItems = propertyGridItemList
				};
			}

			return propertyGridKeyValueContainer;
		}
	}
}
