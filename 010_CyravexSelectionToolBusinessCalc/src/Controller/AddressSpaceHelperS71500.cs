/*
 * Sizes a module's input and output address space from catalog properties fetched by Mlfb. For
 * analog channels, the resolution from CalculationHelper is multiplied by the channel count,
 * converted to bytes and rounded up. Digital sizes count one bit per channel and are rounded up
 * but stay in bits. MaxInput and MaxOutput return the address-space limits as read.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.Controller
{
	public static class AddressSpaceHelperS71500
	{
		public static ValueWithUnit AnalogInput(IProductService productService, Module module)
		{
			var analogInterfaceCount = productService.GetArticlePropertyValue(module.Mlfb, "AnalogInputCount");
			return (CalculationHelper.GetAnalogInputResolution(module.Mlfb, productService)*analogInterfaceCount)
				.AsUnit(Unit.Byte).Ceiling();
		}

		public static ValueWithUnit AnalogOutput(IProductService productService, Module module)
		{
			var analogInterfaceCount = productService.GetArticlePropertyValue(module.Mlfb, "AnalogOutputCount");
			return (CalculationHelper.GetAnalogOutputResolution(module.Mlfb, productService)*analogInterfaceCount)
				.AsUnit(Unit.Byte).Ceiling();
		}

		public static ValueWithUnit DigitalInput(IProductService productService, Module module)
		{
			// There is no IsNull branch here, unlike DigitalOutput; 10 inputs give 10 bits, and
			// Ceiling leaves whole bits unchanged.
			return
				(productService.GetArticlePropertyValue(module.Mlfb, "DigitalInputCount")*ValueWithUnit.Create("1", Unit.Bit)).
					Ceiling();
		}

		public static ValueWithUnit DigitalOutput(IProductService productService, Module module)
		{
			var digitalOutputCount = productService.GetArticlePropertyValue(module.Mlfb, "DigitalOutputCount");
			if (digitalOutputCount.IsNull)
			{
				// A missing count yields a null value in bits, the same unit as the normal result.
				return ValueWithUnit.CreateNull(Unit.Bit);
			}

			return (digitalOutputCount*ValueWithUnit.Create("1", Unit.Bit)).Ceiling();
		}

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
