using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.IoSystems
{
    /// <summary>
    /// Static calculation class that can be used from everywhere.
    /// </summary>
    public class AddressSpaceHelperEt200Sp
    {
        #region Methods

        /// <summary>
        /// Returns the input addressspace of any module.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        public static ValueWithUnit AnyModuleInput(IProductService productService, Module module)
        {
            // Technology modules read separate input and output properties, so the group check has
            // to come before the shared "AdressSpace" lookup.
            if (IsTechnologyModule(productService, module))
                return TechnologyModuleInput(productService, module);
        
            return NormalModuleInput(productService, module);
        }

        /// <summary>
        /// Returns the output addressspace of any module.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        public static ValueWithUnit AnyModuleOutput(IProductService productService, Module module)
        {
            if (IsTechnologyModule(productService, module))
                return TechnologyModuleOutput(productService, module);

            return NormalModuleOutput(productService, module);
        }

        /// <summary>
        /// Returns the input addressspace of an energy meter module.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        public static ValueWithUnit EnergyMeterModuleInput(IProductService productService, Module module)
        {
            // A value set on the configured module takes precedence over the catalogue article
            // value.
            var property = module.GetProperty("AddressSpaceInput");

            if (property == null)
                return productService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceInput");

            // The module property is taken as a string and always given byte units. A property of
            // another type becomes a null string after the cast.
            return ValueWithUnit.Create(property as string, Unit.Byte);
        }

        
        /// <summary>
        /// Returns the output addressspace of an energy meter module.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        public static ValueWithUnit EnergyMeterModuleOutput(IProductService productService, Module module)
        {
            return productService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceOutput");
        }

        /// <summary>
        /// Returns true, if the module is a technologie module.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        private static bool IsTechnologyModule(IProductService productService, Module module)
        {
            // Membership is decided by the catalogue group of the article number alone, not by
            // module settings.
            return productService.IsMemberOfArticleGroup(module.Mlfb, "TechnologyModule");
        }

        /// <summary>
        /// Returns the input addressspace of a normal module.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        public static ValueWithUnit NormalModuleInput(IProductService productService, Module module)
        {
            // A combined "AdressSpace" value wins. The direction-specific property is only read
            // when it is null, so a module that has both never reports its separate input size.
            var addressSpaceInput = productService.GetArticlePropertyValue(module.Mlfb, "AdressSpace");
            if (addressSpaceInput.IsNull)
                addressSpaceInput = productService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceInput");

            return addressSpaceInput;
        }

        /// <summary>
        /// Returns the output addressspace of a normal module.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        public static ValueWithUnit NormalModuleOutput(IProductService productService, Module module)
        {
            // The fallback order is the same as for input, so a combined value is reported for
            // both directions.
            var addressSpaceOutput = productService.GetArticlePropertyValue(module.Mlfb, "AdressSpace");
            if (addressSpaceOutput.IsNull)
                addressSpaceOutput = productService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceOutput");

            return addressSpaceOutput;
        }

        /// <summary>
        /// Returns the input addressspace of a technologie module.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        public static ValueWithUnit TechnologyModuleInput(IProductService productService, Module module)
        {
            return productService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceInput");
        }

        /// <summary>
        /// Returns the outputo addressspace of a technologie module.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        public static ValueWithUnit TechnologyModuleOutput(IProductService productService, Module module)
        {
            // Only count modules in motion-control mode take the fixed size. Any other mode, or a
            // missing mode, falls through to the catalogue output value.
            if (productService.IsMemberOfArticleGroup(module.Mlfb, "CountModule")
                && module.Properties.GetKeyValue("TmOperationMode") as string == "TmModeMotionControl")
            {
                // The output size is fixed at 4 bytes here, regardless of the catalogue property.
                return ValueWithUnit.Create(4, Unit.Byte);
            }
            
            return productService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceOutput");
        }

        #endregion
    }
}
