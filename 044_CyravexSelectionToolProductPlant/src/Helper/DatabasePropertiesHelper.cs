/*
 * Reads a device article's maximum input or output address space from the product service. It maps
 * the device type to the name of the article property that holds the value.
 */
using System.Collections.Generic;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Helper
{
    internal static class DatabasePropertiesHelper
    {
        /// <summary>
        /// Both maps cover the same four device types, and ET200_MP reads one shared property for
        /// both input and output. The indexer in the getters throws KeyNotFoundException for any
        /// other type, so callers must pass one of these keys.
        /// </summary>
        private static readonly IDictionary<string, string> DeviceTypeToMaxAddessSpaceInput =
            new Dictionary<string, string>
            {
                {"S7_1500", "AdressSpaceInput"},
                {"S7_1200", "AdressSpaceInput"},
                {"ET200_SP", "MaxAdressSpaceInput"},
                {"ET200_MP", "MaxAdressSpace"}
            };

        private static readonly IDictionary<string, string> DeviceTypeToMaxAddessSpaceOutput =
            new Dictionary<string, string>
            {
                {"S7_1500", "AdressSpaceOutput"},
                {"S7_1200", "AdressSpaceOutput"},
                {"ET200_SP", "MaxAdressSpaceOutput"},
                {"ET200_MP", "MaxAdressSpace"}
            };

        public static ValueWithUnit GetMaxAdressSpaceInputByte(ServiceWrapper serviceWrapper, string deviceType,
            string mlfb)
        {
            var propertyName = DeviceTypeToMaxAddessSpaceInput[deviceType];
            // Returns the value, with its unit, that the product service reports for this mlfb and
            // property name.
            return serviceWrapper.ProductService.GetArticlePropertyValue(mlfb, propertyName);
        }

        public static ValueWithUnit GetMaxAdressSpaceOutputByte(ServiceWrapper serviceWrapper,
            string deviceType, string mlfb)
        {
            var propertyName = DeviceTypeToMaxAddessSpaceOutput[deviceType];
            return serviceWrapper.ProductService.GetArticlePropertyValue(mlfb, propertyName);
        }
    }
}
