/*
 * Temperature filtering for S7 articles, with special handling for articles in the "Siplus"
 * article group. Both CheckArticleTemperature overloads first run the Siplus test, which hides a
 * Siplus article unless the selected range goes beyond the device type's standard limits and the
 * article can cover that extra range. Horizontal installation then hands off to
 * FilterHelperSiplus.IsWithinTemperatureRestrictions. Vertical installation checks the vertical
 * limits here and then rejects every Siplus article. All limits are read from the product service
 * as article properties, keyed by article number or by device type id.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Filters.Helper
{
    public class FilterHelperS7
    {
        public static bool CheckArticleTemperature(string mlfb, int? selectedMin, int? selectedMax, bool isVertical, IProductService productService, string deviceType)
        {
            // The Siplus helper needs a Device rather than a type id, so one is built here. It is
            // only used on the horizontal path.
            Device device = new Device(" ", deviceType);
            if(!CheckSiplusExtremeTemperature(productService, mlfb, selectedMin, selectedMax, isVertical, deviceType))
                return false;
            if(!isVertical)
            {
                // The literal false selects the horizontal property keys, which matches this
                // branch.
                return FilterHelperSiplus.IsWithinTemperatureRestrictions(mlfb, selectedMin, selectedMax, false, productService, device);
            }
            if(!CheckTemperature(productService, mlfb, deviceType, selectedMin, selectedMax, true))
                return false;
            // On the vertical path a Siplus article is rejected here even if it passed the two
            // checks above.
            return !IsSiplusExtreme(productService, mlfb);
        }

        /// <summary>
        /// Same flow as the string overload, taking the type id from the given device.
        /// </summary>
        public static bool CheckArticleTemperature(string mlfb, int? selectedMin, int? selectedMax, bool isVertical, IProductService productService, Device device)
        {
            if(!CheckSiplusExtremeTemperature(productService, mlfb, selectedMin, selectedMax, isVertical, device.DeviceTypeId))
                return false;
            if(!isVertical)
            {
                return FilterHelperSiplus.IsWithinTemperatureRestrictions(mlfb, selectedMin, selectedMax, false, productService, device);
            }
            if(!CheckTemperature(productService, mlfb, device.DeviceTypeId, selectedMin, selectedMax, true))
                return false;
            return !IsSiplusExtreme(productService, mlfb);
        }

        /// <summary>
        /// Example: the device type allows 0 to 60, and -25 to 60 is selected. The standard-range
        /// test fails because -25 &lt; 0. A Siplus article with a minimum of -40 then passes, since
        /// -40 &lt;= -25. The article and device limits are both read with the
        /// installation-orientation keys.
        /// </summary>
        private static bool CheckSiplusExtremeTemperature(IProductService productService, string mlfb, int? selectedMin, int? selectedMax, bool isVertical, string deviceType)
        {
            // This article is no siplus extreme, hence temperature checks all ok
            if(!IsSiplusExtreme(productService, mlfb))
                return true;

            string minKey = GetPropertyKeyMinTemperature(isVertical);
            string maxKey = GetPropertyKeyMaxTemperature(isVertical);

            int? articleMinTemperature = GetTemperatureProperty(productService, mlfb, minKey);
            int? articleMaxTemperature = GetTemperatureProperty(productService, mlfb, maxKey);
            int? deviceMinTemperature = GetTemperatureProperty(productService, deviceType, minKey);
            int? deviceMaxTemperature = GetTemperatureProperty(productService, deviceType, maxKey);

            // if this is not set, the project doesnt have any values. In the 2nd if case is if the user is allowed to search for the complete temperature range
            if(!selectedMin.HasValue)
                selectedMin = deviceMinTemperature;
            // A missing selected bound is taken from the device type's limit. If that limit is
            // also missing, the bound stays null.
            if(!selectedMax.HasValue)
                selectedMax = deviceMaxTemperature;

            // If selected temperatures are standard, dont show siplus Extrem
            if(selectedMin >= deviceMinTemperature && selectedMax <= deviceMaxTemperature)
                return false;

            // When either side of a lifted int? comparison is null, the comparison is false. So a
            // device without stored limits never triggers the standard-range rejection, and a null
            // article limit never lets the article through.
            if(selectedMin != null && articleMinTemperature <= selectedMin)
            {
                // check if the min temperature of this product is smaller the the selected min of the project
                return true;
            }

            if(selectedMax != null && articleMaxTemperature >= selectedMax)
            {
                // check if the max temperature of this product is greater the the selected max of the project
                return true;
            }
            // dont display not matching extreme product
            return false;
        }

        /// <summary>
        /// The product passes only when both selected bounds are present and the selected range
        /// lies inside the article's range. Example: the article allows -25 to 70 and 0 to 60 is
        /// selected, so 0 &gt;= -25 and 70 &gt;= 60 give true.
        /// </summary>
        private static bool CheckTemperature(IProductService productService, string mlfb, string deviceType, int? selectedMin, int? selectedMax, bool isVertical)
        {
            //Input of Project must be between the range
            string minKey = GetPropertyKeyMinTemperature(isVertical);
            string maxKey = GetPropertyKeyMaxTemperature(isVertical);

            ValueWithUnit articleMinTemperature = FilterHelperSiplus.GetArticleProperty(productService, mlfb, minKey);
            ValueWithUnit articleMaxTemperature = FilterHelperSiplus.GetArticleProperty(productService, mlfb, maxKey);
            ValueWithUnit deviceMinTemperature = FilterHelperSiplus.GetArticleProperty(productService, deviceType, minKey);
            ValueWithUnit deviceMaxTemperature = FilterHelperSiplus.GetArticleProperty(productService, deviceType, maxKey);

            // An article with neither limit passes outright if its article type is "A". Any other
            // such article is checked against the device type's limits instead.
            if(articleMinTemperature.IsNull && articleMaxTemperature.IsNull)
            {
                if(productService.GetArticleType(mlfb) == "A")
                    return true;
                articleMinTemperature = deviceMinTemperature;
                articleMaxTemperature = deviceMaxTemperature;
            }

            if(selectedMin.HasValue && selectedMin >= articleMinTemperature.AsInt() && selectedMax.HasValue && articleMaxTemperature.AsInt() >= selectedMax)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The key strings match the public copies in FilterHelperSiplus, so both classes read the
        /// same properties.
        /// </summary>
        private static string GetPropertyKeyMaxTemperature(bool isVertical)
        {
            string maxKey = isVertical ? "TemperatureMaxVerticalInstallation" : "TemperatureMaxHorizontalInstallation";
            return maxKey;
        }

        private static string GetPropertyKeyMinTemperature(bool isVertical)
        {
            string minKey = isVertical ? "TemperatureMinVerticalInstallation" : "TemperatureMinHorizontalInstallation";
            return minKey;
        }

        /// <summary>
        /// Gives null when the property is missing, so callers can tell a missing limit from zero.
        /// The first argument can be an article number as well as a device type id.
        /// </summary>
        private static int? GetTemperatureProperty(IProductService productService, string deviceType, string temperatureType)
        {
            ValueWithUnit temperature = productService.GetArticlePropertyValue(deviceType, temperatureType);
            if(temperature.IsNull)
                return null;
            return temperature.AsInt();
        }

        /// <summary>
        /// Membership in the article group named "Siplus" is what marks an article as Siplus here.
        /// </summary>
        private static bool IsSiplusExtreme(IProductService productService, string mlfb)
        {
            return productService.IsMemberOfArticleGroup(mlfb, "Siplus");
        }
    }
}
