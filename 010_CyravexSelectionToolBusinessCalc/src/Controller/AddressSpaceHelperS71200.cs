/*
 * Computes how many bytes of input or output address space a module occupies, from catalog
 * properties looked up by the module's Mlfb through IProductService. Analog sizes multiply a
 * resolution from CalculationHelper by the channel count. Digital sizes count one bit per channel.
 * Every size is converted to bytes and rounded up, so a partial byte counts as a whole one.
 * MaxInput and MaxOutput read the address-space limits directly.
 */
using System;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.Controller
{
	public static class AddressSpaceHelperS71200
	{
		public static ValueWithUnit AnalogInput(IProductService productService, Module module)
		{
			var analogInterfaceCount = GetIntProperty(productService, module, "AnalogInputCount");
			// Example: if resolution times a count of 4 comes to 52 bits, AsUnit gives 6.5 bytes
			// and Ceiling makes it 7.
			return (CalculationHelper.GetAnalogInputResolution(module.Mlfb, productService)*analogInterfaceCount)
				.AsUnit(Unit.Byte).Ceiling();
		}

		public static ValueWithUnit AnalogOutputDetails(IProductService productService, Article module)
		{
			var analogInterfaceCount = GetIntProperty(productService, module, "AnalogOutputCount");
			return (CalculationHelper.GetAnalogOutputResolution(module.Mlfb, productService)*analogInterfaceCount)
				.AsUnit(Unit.Byte).Ceiling();
		}

		public static ValueWithUnit AnalogInputDetails(IProductService productService, Article module)
		{
			var analogInterfaceCount = GetIntProperty(productService, module, "AnalogInputCount");
			return (CalculationHelper.GetAnalogInputResolution(module.Mlfb, productService)*analogInterfaceCount)
				.AsUnit(Unit.Byte).Ceiling();
		}

		public static ValueWithUnit AnalogOutput(IProductService productService, Module module)
		{
			var analogInterfaceCount = GetIntProperty(productService, module, "AnalogOutputCount");
			return (CalculationHelper.GetAnalogOutputResolution(module.Mlfb, productService)*analogInterfaceCount)
				.AsUnit(Unit.Byte).Ceiling();
		}

		public static ValueWithUnit DigitalInput(IProductService productService, Module module)
		{
			var digitalInputCount = productService.GetArticlePropertyValue(module.Mlfb, "DigitalInputCount");
			// A missing count returns early with a null value whose unit is Bit, unlike the Byte
			// unit of a normal result.
			if (digitalInputCount.IsNull)
			{
				return ValueWithUnit.CreateNull(Unit.Bit);
			}

			// Multiplying the bare count by 1 bit gives it a unit: 10 inputs give 10 bits, which
			// is 1.25 bytes, rounded up to 2.
			return (digitalInputCount*ValueWithUnit.Create("1", Unit.Bit)).AsUnit(Unit.Byte).Ceiling();
		}

		public static ValueWithUnit DigitalInputDetails(IProductService productService, Article module)
		{
			// Converts the looked-up count straight to bytes and rounds up, with no IsNull branch
			// and no multiplication by one bit.
			return productService.GetArticlePropertyValue(module.Mlfb, "DigitalInputCount").AsUnit(Unit.Byte).Ceiling();
		}

		public static ValueWithUnit DigitalOutput(IProductService productService, Module module)
		{
			var digitalOutputCount = productService.GetArticlePropertyValue(module.Mlfb, "DigitalOutputCount");
			if (digitalOutputCount.IsNull)
			{
				return ValueWithUnit.CreateNull(Unit.Bit);
			}

			return (digitalOutputCount*ValueWithUnit.Create("1", Unit.Bit)).AsUnit(Unit.Byte).Ceiling();
		}

		public static ValueWithUnit DigitalOutputDetails(IProductService productService, Article module)
		{
			return productService.GetArticlePropertyValue(module.Mlfb, "DigitalOutputCount").AsUnit(Unit.Byte).Ceiling();
		}

		/// <summary>
		/// Returns the catalog lookup's ValueWithUnit unchanged; nothing is converted to an int
		/// here.
		/// </summary>
		private static ValueWithUnit GetIntProperty(IProductService productService, Article module, string propertyKey)
		{
			return productService.GetArticlePropertyValue(module.Mlfb, propertyKey);
		}

		/// <summary>
		/// Takes an Mlfb string rather than a module, so any article number can be queried.
		/// </summary>
		public static ValueWithUnit MaxInput(IProductService productService, string mlfb)
		{
			return productService.GetArticlePropertyValue(mlfb, "AdressSpaceInput");
		}

		public static ValueWithUnit MaxOutput(IProductService productService, string mlfb)
		{
			return productService.GetArticlePropertyValue(mlfb, "AdressSpaceOutput");
		}
	}
}
