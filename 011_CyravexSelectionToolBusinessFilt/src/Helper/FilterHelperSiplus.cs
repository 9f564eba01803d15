/*
 * Filters catalog items and articles against a device's stored settings. These settings are the
 * temperature range, installation orientation and height, advanced environmental conditions,
 * conformal coating and the SiplusExtremeRail option. It also enables or disables the
 * Simatic/Siplus catalog selectors in a property grid. Device settings are read as strings from
 * the device's properties and parsed to int, with 0 as the usual fallback. Article and device-type
 * limits come from the product service. CheckEnvironmentalTemperatureInstallationLimits combines
 * the environment decision (catalog flags, then the article-versus-device limit table) with the
 * temperature-range check.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.PropertyGrid;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Filters.Helper
{
    public static class FilterHelperSiplus
    {
        /// <summary>
        /// The catalog item id of the Siplus catalog node, compared with ordinal equality.
        /// </summary>
        public const string Siplus = "SIPLUS";
        private const int DefaultInstallationHeight = 0;
        /// <summary>
        /// The standard 0 to 60 range applies only when the device type has neither a min nor a max
        /// limit stored.
        /// </summary>
        private const int DefaultStandardMaxTemperature = 60;
        private const int DefaultStandardMinTemperature = 0;

        /// <summary>
        /// bool.ToString() gives "True", so device flags count only when stored in exactly that
        /// form.
        /// </summary>
        private static readonly string IsAllowed = true.ToString();
        private static readonly string IsNotAllowed = false.ToString();

        /// <summary>
        /// Returns true when either grid item is missing. The min may be at or above its default.
        /// The max may be at or below its
        /// default.
        /// </summary>
        public static bool AreTemperaturesDefaultOrSmaller(Device device, IList<PropertyGridItem> deviceProperties)
        {
            // A missing grid item, or one that is not a combo box item, makes the method return
            // true before the device is looked at.
            PropertyGridComboBoxItem temperatureMax = deviceProperties.FirstOrDefault(installation => installation.SettingName == "TemperatureMax") as PropertyGridComboBoxItem;
            if(temperatureMax == null)
                return true;

            PropertyGridComboBoxItem temperatureMin = deviceProperties.FirstOrDefault(installation => installation.SettingName == "TemperatureMin") as PropertyGridComboBoxItem;
            if(temperatureMin == null)
                return true;

            // Example: the grid defaults are "0" and "60" and the device minimum is "-25", so -25
            // < 0 gives false. A missing or non-numeric device value reads as 0.
            int deviceTemperatureMin = GetDeviceProperty(device, "TemperatureMin");
            int defaultTemperatureMin = GetDefaultValueFromPropertyGridItem(temperatureMin);
            if(deviceTemperatureMin < defaultTemperatureMin)
                return false;

            int deviceTemperatureMax = GetDeviceProperty(device, "TemperatureMax");
            int defaultTemperatureMax = GetDefaultValueFromPropertyGridItem(temperatureMax);
            if(deviceTemperatureMax > defaultTemperatureMax)
                return false;

            return true;
        }

        /// <summary>
        /// Returns true only for the non-article catalog node with id "SIPLUS", when the device has
        /// a standard temperature range, no environment limits and no height limit. In that case
        /// nothing under the node needs special conditions.
        /// </summary>
        public static bool CheckAndSkipItemWithNoTemperatureAndLimits(CatalogItem catalogItem, IProductService productService, Device device)
        {
            if(catalogItem.IsArticle)
                return false;
            if(catalogItem.Id.Equals(Siplus) == false)
                return false;
            if(IsStandardTemperatureDeviceProperties(productService, device) && CheckDeviceForLimits(device) == false && HasHeightLimits(device) == false)
                return true;

            return false;
        }

        public static bool CheckArticleEnvironment(Device device, CatalogItem catalogItem, IProductService productService)
        {
            // Catalog folders without an article number pass, except the Siplus node itself. From
            // here on, ParentCatalogItem must be non-null.
            if(string.IsNullOrEmpty(catalogItem.Mlfb) && catalogItem.Id != Siplus)
                return true;
            bool deviceHasEnvironmentSettings = CheckDeviceForLimits(device);
            bool isChildOfSiplus = catalogItem.ParentCatalogItem.Id == Siplus;
            bool isSimatic = GraphPropertiesHelper.GetBooleanPropery(device, "SimaticCatalog");
            bool isSiplus = GraphPropertiesHelper.GetBooleanPropery(device, "SiplusCatalog");
            // When neither catalog flag is set, the device is treated as Simatic only.
            if(isSimatic == false && isSiplus == false)
                isSimatic = true;

            // Example: a device flagged only for the Siplus catalog rejects an item outside the
            // Siplus node through the second test. With no environment settings it accepts items
            // under the node. Otherwise the article-versus-device limit table decides.
            if(isSiplus == false && isChildOfSiplus)
                return false;
            if(isSimatic == false && isChildOfSiplus == false)
                return false;
            if(isSimatic && deviceHasEnvironmentSettings == false && isChildOfSiplus == false)
                return true;
            if(isSiplus && deviceHasEnvironmentSettings == false)
                return true;
            return CheckDevicePropertiesOnTermsOfLimits(productService, catalogItem, device);
        }

        public static bool CheckArticleTemperature(Device device, IArticle catalogItem, IProductService productService)
        {
            if(string.IsNullOrEmpty(catalogItem.Mlfb))
                return true;

            // Missing range values become 0. A stored value that is not numeric makes int.Parse
            // throw.
            var temperatureRange = GetDeviceRangeProperties(device, "TemperatureMin", "TemperatureMax");
            bool installationPosition = GetInstallationPosition(device);

            return IsWithinTemperatureRestrictions(catalogItem.Mlfb, temperatureRange.Min, temperatureRange.Max, installationPosition, productService, device);
        }

        /// <summary>
        /// A device counts as limited when either boolean flag is stored as "True", or when the
        /// rail option holds any value other than empty or "None".
        /// </summary>
        public static bool CheckDeviceForLimits(Device device)
        {
            #region device has additional requirements, devices equaling after environmental conditions are not allowed to be listed

            var advancedEnvironmentalConditions = device.GetProperty("AdvancedEnvironmentalConditions") as string;
            if(advancedEnvironmentalConditions == IsAllowed)
                return true;
            var conformalCoating = device.GetProperty("ConformalCoating") as string;
            if(conformalCoating == IsAllowed)
                return true;
            var siplusExtremeRail = device.GetProperty("SiplusExtremeRail") as string;
            if(string.IsNullOrEmpty(siplusExtremeRail) == false && siplusExtremeRail != "None")
                return true;
            return false;

            #endregion
        }

        /// <summary>
        /// Each rule can only reject, and the article passes when none fires. The rules are: a
        /// rail-capable article is rejected unless the device asks for "SiplusExtremeRail" or
        /// "EN50155"; a device requirement for environmental conditions or coating needs the same
        /// property on the article; "EN50155" needs EN50155 or rail type "T1"; "SiplusExtremeRail"
        /// needs both rail and EN50155.
        /// </summary>
        public static bool CheckDevicePropertiesOnTermsOfLimits(IProductService productService, CatalogItem catalogItem, Device device)
        {
            ValueWithUnit deviceAdvancedEnvironmentalConditions = ValueWithUnit.Create(device.GetProperty("AdvancedEnvironmentalConditions") as string, Unit.Bool);
            ValueWithUnit deviceConformalCoating = ValueWithUnit.Create(device.GetProperty("ConformalCoating") as string, Unit.Bool);
            ValueWithUnit deviceSiplusExtremeRail = ValueWithUnit.Create(device.GetProperty("SiplusExtremeRail") as string, Unit.String);

            ValueWithUnit articleAdvancedEnvironmentalConditions = productService.GetArticlePropertyValue(catalogItem.Mlfb, "AdvancedEnvironmentalConditions");
            ValueWithUnit articleConformalCoating = productService.GetArticlePropertyValue(catalogItem.Mlfb, "ConformalCoating");

            #region failtest for all false evaluated bool values

            ValueWithUnit articleEN50155 = productService.GetArticlePropertyValue(catalogItem.Mlfb, "EN50155");
            ValueWithUnit articleSiplusExtremeRail = productService.GetArticlePropertyValue(catalogItem.Mlfb, "SiplusExtremeRail");
            var articleSiplusRailType = productService.GetArticlePropertyValue(catalogItem.Mlfb, "SiplusRailType")
                .AsString();

            if(deviceSiplusExtremeRail.AsString() != "SiplusExtremeRail" && deviceSiplusExtremeRail.AsString() != "EN50155" && articleSiplusExtremeRail.AsBool())
                return false;

            if(deviceAdvancedEnvironmentalConditions.AsBool() && (articleAdvancedEnvironmentalConditions.AsBool() == false))
                return false;
            if(deviceConformalCoating.AsBool() && articleConformalCoating.AsBool() == false)
                return false;
            if(deviceSiplusExtremeRail.AsString() == "EN50155" && (articleEN50155.AsBool() == false && articleSiplusRailType != "T1"))
                return false;
            if(deviceSiplusExtremeRail.AsString() == "SiplusExtremeRail")
            {
                if(articleSiplusExtremeRail.AsBool() == false || articleEN50155.AsBool() == false)
                    return false;
            }
            // The T1/TX sub-setting is ordered: a device asking for T1 accepts T1 or TX articles,
            // TX accepts only TX, and any other value, including a missing one, rejects the
            // article.
            if(deviceSiplusExtremeRail.AsString() == "SiplusExtremeRail")
            {
                switch(device.GetProperty("SiplusExtremeRail.T1TX") as string)
                {
                    case "T1":
                        if(articleSiplusRailType != "T1" && articleSiplusRailType != "TX")
                            return false;
                        break;
                    case "TX":
                        if(articleSiplusRailType != "TX")
                            return false;
                        break;
                    default:
                        return false;
                }
            }

            #endregion

            return true;
        }

        public static bool CheckEnvironmentalTemperatureInstallationLimits(Device device, CatalogItem catalogItem, IProductService productService)
        {
            // Both checks always run, because the results are combined only after both are
            // computed.
            bool environmentalCheck = CheckArticleEnvironment(device, catalogItem, productService);
            bool temperatureCheck = CheckArticleTemperature(device, catalogItem, productService);

            return temperatureCheck && environmentalCheck;
        }

        public static ValueWithUnit GetArticleProperty(IProductService productService, string mlfb, string propertyName)
        {
            return productService.GetArticlePropertyValue(mlfb, propertyName);
        }

        /// <summary>
        /// Returns the default value of the PropertyGridItem.
        /// </summary>
        /// <param name="propertyGridItem">
        /// The property grid item.
        /// </param>
        /// <returns>
        /// Returns the default value of the PropertyGridItem.
        /// </returns>
        private static int GetDefaultValueFromPropertyGridItem(PropertyGridItem propertyGridItem)
        {
            if(propertyGridItem == null)
                return 0;

            int output;
            var defaultValue = propertyGridItem.DefaultValue;
            if(string.IsNullOrEmpty(defaultValue))
                return 0;
            int.TryParse(defaultValue, out output);
            return output;
        }

        /// <summary>
        /// Missing or non-numeric values give 0, so callers cannot tell them apart from a stored 0.
        /// </summary>
        private static int GetDeviceProperty(Device device, string deviceProperty)
        {
            int output;
            var deviceTemperatureMax = device.Properties.GetKeyValue(deviceProperty) as string;
            if(deviceTemperatureMax != null && int.TryParse(deviceTemperatureMax, out output))
                return output;
            return 0;
        }

        private static Range<int> GetDeviceRangeProperties(Device device, string minValue, string maxValue)
        {
            int minimalValue = 0;
            string minimumValue = device.Properties.GetKeyValue(minValue) as string;
            if(minimumValue != null)
                minimalValue = int.Parse(minimumValue);

            int maximalValue = 0;
            string maximumValue = device.Properties.GetKeyValue(maxValue) as string;
            if(maximumValue != null)
                maximalValue = int.Parse(maximumValue);

            return new Range<int>(minimalValue, maximalValue);
        }

        /// <summary>
        /// Only the exact, case-sensitive value "vertical" selects vertical installation. Anything
        /// else, or no value, means horizontal.
        /// </summary>
        private static bool GetInstallationPosition(Device device)
        {
            bool isVertical = false;
            var installationPosition = device.Properties.GetKeyValue("InstallationPosition") as string;
            if(installationPosition != null)
            {
                if(installationPosition == "vertical")
                    isVertical = true;
            }

            return isVertical;
        }

        public static string GetPropertyKeyMaxTemperature(bool isVertical)
        {
            string maxKey = isVertical ? "TemperatureMaxVerticalInstallation" : "TemperatureMaxHorizontalInstallation";
            return maxKey;
        }

        public static string GetPropertyKeyMinTemperature(bool isVertical)
        {
            string minKey = isVertical ? "TemperatureMinVerticalInstallation" : "TemperatureMinHorizontalInstallation";
            return minKey;
        }

        /// <summary>
        /// Because GetDeviceProperty falls back to 0, a missing or non-numeric height also means no
        /// height limit.
        /// </summary>
        public static bool HasHeightLimits(Device device)
        {
            if(GetDeviceProperty(device, "InstallationHeight") == DefaultInstallationHeight)
                return false;
            return true;
        }

        /// <summary>
        /// Applies the same three criteria as CheckDeviceForLimits, but reads the device through
        /// GraphPropertiesHelper.
        /// </summary>
        public static bool HasSiplusConditions(Device device)
        {
            if(GraphPropertiesHelper.GetBooleanPropery(device, "AdvancedEnvironmentalConditions"))
                return true;
            if(GraphPropertiesHelper.GetBooleanPropery(device, "ConformalCoating"))
                return true;
            var siplusExtremeRail = GraphPropertiesHelper.GetStringPropery(device, "SiplusExtremeRail");
            if(string.IsNullOrEmpty(siplusExtremeRail) == false && siplusExtremeRail != "None")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Example: the device type has no stored limits, so 0 to 60 is used. A device set to 0 to
        /// 55 is standard, while -10 to 55 is not. The device's own limits, by orientation, are
        /// looked up with its DeviceTypeId as the article number.
        /// </summary>
        public static bool IsStandardTemperatureDeviceProperties(IProductService productService, Device device)
        {
            //Input of Project must be between the range
            var temperatureRange = GetDeviceRangeProperties(device, "TemperatureMin", "TemperatureMax");
            bool isVertical = GetInstallationPosition(device);
            string minKey = GetPropertyKeyMinTemperature(isVertical);
            string maxKey = GetPropertyKeyMaxTemperature(isVertical);

            ValueWithUnit deviceMinTemperature = GetArticleProperty(productService, device.DeviceTypeId, minKey);
            ValueWithUnit deviceMaxTemperature = GetArticleProperty(productService, device.DeviceTypeId, maxKey);

            if(deviceMinTemperature.IsNull && deviceMaxTemperature.IsNull)
            {
                deviceMinTemperature = ValueWithUnit.Create(DefaultStandardMinTemperature, Unit.DegreeCentiGrade);
                deviceMaxTemperature = ValueWithUnit.Create(DefaultStandardMaxTemperature, Unit.DegreeCentiGrade);
            }

            if(temperatureRange.Max <= deviceMaxTemperature.AsInt() && temperatureRange.Min >= deviceMinTemperature.AsInt())
                return true;

            return false;
        }

        /// <summary>
        /// The article's range must cover the requested range. Both bounds must be given, because a
        /// null bound fails the check. An article without limits passes if its type is "A", and
        /// otherwise falls back to the device type's limits. Example: the article allows -40 to 70
        /// and -25 to 60 is requested, so it passes.
        /// </summary>
        public static bool IsWithinTemperatureRestrictions(string mlfb, int? minTemp, int? maxTemp, bool isVertical, IProductService productService, Device device)
        {
            //Input of Project must be between the range
            string minKey = GetPropertyKeyMinTemperature(isVertical);
            string maxKey = GetPropertyKeyMaxTemperature(isVertical);

            ValueWithUnit articleMinTemperature = GetArticleProperty(productService, mlfb, minKey);
            ValueWithUnit articleMaxTemperature = GetArticleProperty(productService, mlfb, maxKey);
            ValueWithUnit deviceMinTemperature = GetArticleProperty(productService, device.DeviceTypeId, minKey);
            ValueWithUnit deviceMaxTemperature = GetArticleProperty(productService, device.DeviceTypeId, maxKey);

            if(articleMinTemperature.IsNull && articleMaxTemperature.IsNull)
            {
                if(productService.GetArticleType(mlfb) == "A")
                    return true;
                articleMinTemperature = deviceMinTemperature;
                articleMaxTemperature = deviceMaxTemperature;
            }

            if(minTemp.HasValue && articleMinTemperature.AsInt() <= minTemp && maxTemp.HasValue && articleMaxTemperature.AsInt() >= maxTemp)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the grid item is missing, just as AreTemperaturesDefaultOrSmaller
        /// does. Example: default "60" and device "70" give true.
        /// </summary>
        public static bool MaxTemperatureGreaterThanDefault(Device device, IList<PropertyGridItem> deviceProperties)
        {
            PropertyGridComboBoxItem temperatureMax = deviceProperties.FirstOrDefault(installation => installation.SettingName == "TemperatureMax") as PropertyGridComboBoxItem;
            if(temperatureMax == null)
                return true;

            int deviceTemperatureMax = GetDeviceProperty(device, "TemperatureMax");
            int defaultTemperatureMax = GetDefaultValueFromPropertyGridItem(temperatureMax);
            if(deviceTemperatureMax > defaultTemperatureMax)
                return true;

            return false;
        }

        /// <summary>
        /// Returns true when the grid item is missing. Example: default "0" and device "-25" give
        /// true.
        /// </summary>
        public static bool MinTemperatureLessThanDefault(Device device, IList<PropertyGridItem> deviceProperties)
        {
            PropertyGridComboBoxItem temperatureMin = deviceProperties.FirstOrDefault(installation => installation.SettingName == "TemperatureMin") as PropertyGridComboBoxItem;
            if(temperatureMin == null)
                return true;

            int deviceTemperatureMin = GetDeviceProperty(device, "TemperatureMin");
            int defaultTemperatureMin = GetDefaultValueFromPropertyGridItem(temperatureMin);
            if(deviceTemperatureMin < defaultTemperatureMin)
                return true;

            return false;
        }

        /// <summary>
        /// The set simatic and siplus catalog values.
        /// </summary>
        /// <param name="deviceProperties">
        /// The device properties.
        /// </param>
        /// <param name="device">
        /// The device.
        /// </param>
        public static void SetSimaticSiplusCatalogProperty(IList<PropertyGridItem> deviceProperties, Device device)
        {
            var simaticCatalog = deviceProperties.FirstOrDefault(property => property.SettingName == "SimaticCatalog");
            if(simaticCatalog == null)
                return;

            var siplusCatalog = deviceProperties.FirstOrDefault(property => property.SettingName == "SiplusCatalog");
            if(siplusCatalog == null)
                return;

            bool isStandardTemp = AreTemperaturesDefaultOrSmaller(device, deviceProperties);

            if(HasSiplusConditions(device))
            {
                siplusCatalog.Enabled = false;
                simaticCatalog.Enabled = false;
            }
            else
            {
                if(isStandardTemp == false)
                    siplusCatalog.Enabled = false;
            }
        }
    }
}
