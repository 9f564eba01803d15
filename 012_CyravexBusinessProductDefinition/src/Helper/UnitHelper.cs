/*
 * Turns a value with a unit, fetched by id from the product service or passed in directly, into an
 * Int32.
 */
using System;
using Cyravex.Business.Services;
using Cyravex.Units;

namespace Cyravex.Business.ProductDefinition.Helper
{
    public class UnitHelper
    {
        public static Int32 GetNumericValue(IBaseProductService productService, string key, string mlfb)
        {
            return GetNumericValue(productService.GetPropertyValueById(mlfb, key));
        }

        public static Int32 GetNumericValue(ValueWithUnit valueWithUnit)
        {
            // Values whose unit is a number unit are converted directly. Other values go through
            // their string form.
            if (valueWithUnit.Unit.IsNumberUnit())
                return valueWithUnit.AsInt();

            string valueStr = valueWithUnit.AsString(null);
            // An empty or null string counts as 0. Any other text that is not an integer makes
            // Convert.ToInt32 throw.
            if (String.IsNullOrEmpty(valueStr))
                return 0;
            return Convert.ToInt32(valueStr, System.Globalization.CultureInfo.CurrentCulture);
        }
    }
}
