using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.IoSystems
{
    /// <summary>
    /// Static calculation class that can be used from everywere
    /// </summary>
    public class AddressSpaceHelperEt200Mp
    {
        #region Methods

        /// <summary>
        /// Returns the addressspace input.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        public static ValueWithUnit AnalogInput(IProductService productService, Module module)
        {
            var count = productService.GetArticlePropertyValue(module.Mlfb, "AnalogInputCount");
            if (count == null)
                return ValueWithUnit.CreateNull(Unit.Bit);


            // The resolution is multiplied by the channel count and rounded up, so a fractional
            // total counts as a whole unit. The result keeps the unit of the resolution value.
            return (CalculationHelper.GetAnalogInputResolution(module.Mlfb, productService) * count).Ceiling();
        }

        /// <summary>
        /// Returns the addressspace output.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        public static ValueWithUnit AnalogOutput(IProductService productService, Module module)
        {
            var count = productService.GetArticlePropertyValue(module.Mlfb, "AnalogOutputCount");
            if (count == null)
                return ValueWithUnit.CreateNull(Unit.Bit);

            // Unlike the input case, the product is converted to bytes before rounding up. For
            // example, 2 channels of 12 bits give 24 bits, which is 3 bytes.
            return (CalculationHelper.GetAnalogOutputResolution(module.Mlfb, productService) * count).AsUnit(Unit.Byte).Ceiling();
        }

        /// <summary>
        /// Returns the addressspace input.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        public static ValueWithUnit DigitalInput(IProductService productService, Module module)
        {
            var count = productService.GetArticlePropertyValue(module.Mlfb, "DigitalInputCount");
            // This is tested with IsNull where the other three methods compare with null, so a
            // missing property here must come back as a null value object, not a null reference.
            if (count.IsNull)
                return ValueWithUnit.CreateNull(Unit.Bit);

            // The count is multiplied by one bit, so 16 inputs give 16 bit.
            return (count * ValueWithUnit.Create("1", Unit.Bit)).Ceiling();
        }

        /// <summary>
        /// Returns the addressspace output.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        public static ValueWithUnit DigitalOutput(IProductService productService, Module module)
        {
            var count = productService.GetArticlePropertyValue(module.Mlfb, "DigitalOutputCount");
            if (count == null)
                return ValueWithUnit.CreateNull(Unit.Bit);

            return (count * ValueWithUnit.Create("1", Unit.Bit)).Ceiling();
        }

        /// <summary>
        /// Returns the maximum addressspace.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="mlfb"></param>
        /// <returns></returns>
        public static int MaxInput(IProductService productService, string mlfb)
        {
            // The property name is spelled "MaxAdressSpace", so it must match the catalogue key
            // exactly. AsInt drops the unit.
            return productService.GetArticlePropertyValue(mlfb, "MaxAdressSpace").AsInt();
        }

        /// <summary>
        /// Returns the maximum addressspace.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="mlfb"></param>
        /// <returns></returns>
        public static ValueWithUnit MaxOutput(IProductService productService, string mlfb)
        {
            // This reads the same property as MaxInput but keeps its unit.
            return productService.GetArticlePropertyValue(mlfb, "MaxAdressSpace");
        }

        #endregion
    }
}
