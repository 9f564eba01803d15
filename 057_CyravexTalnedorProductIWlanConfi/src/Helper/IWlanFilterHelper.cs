/*
 * Narrows lists of article numbers for an IWLAN selection flow by country, placement, antenna and
 * access point options. Most filters read article properties through IProductService and compare
 * them with option keys. Nearly every filter returns a deferred LINQ query, so property lookups
 * happen only when the caller enumerates the result, and the service must still be usable then.
 * The country filters, FilterByCountry and GetCountry all rest on the second-to-last character of
 * an article number. Radio licence filters pick a licence entry by matching article group names,
 * then pass the remaining articles to IwlanSpecialRadioLicenceFilterHelper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
using Cyravex.Units;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Helper
{
    public static class IwlanFilterHelper
    {
        /// <summary>
        /// Compared for equality with the IWlanProductLine property in IsController.
        /// </summary>
        private const string Controller = "Controller";
        /// <summary>
        /// Matched as a substring of article group names, so any group whose name contains it
        /// counts when looking up radio licences.
        /// </summary>
        private const string IwlanGroup = "IWlanGroup";
        /// <summary>
        /// Substring-matched against an antenna's group names before they are compared with the
        /// licence's antenna group.
        /// </summary>
        private const string IwlanAntennaGroup = "IWlanAntennaGroup";

        /// <summary>
        /// The country filters all read the second-to-last character; e.g. "6GK5711-0XC00-1AB0"
        /// gives 'B', which passes only FilterArticlesByUsa. Each article number needs at least two
        /// characters or Substring throws.
        /// </summary>
        public static IEnumerable<string> FilterArticlesByIsrael(IEnumerable<string> mlfbs)
        {
            return mlfbs.Where(mlfb => mlfb.Substring(mlfb.Length - 2, 1) == "C");
        }

        public static IEnumerable<string> FilterArticlesByJapan(IEnumerable<string> mlfbs)
        {
            return mlfbs.Where(mlfb => mlfb.Substring(mlfb.Length - 2, 1) == "D");
        }

        public static IEnumerable<string> FilterArticlesByRow(IEnumerable<string> mlfbs)
        {
            return mlfbs.Where(mlfb => mlfb.Substring(mlfb.Length - 2, 1) == "A");
        }

        public static IEnumerable<string> FilterArticlesByUsa(IEnumerable<string> mlfbs)
        {
            return mlfbs.Where(mlfb => mlfb.Substring(mlfb.Length - 2, 1) == "B");
        }

        public static IEnumerable<string> FilterByAngledOption(IProductService productService, bool value, IEnumerable<string> filteredAntennas)
        {
            return filteredAntennas.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "AntennaAngled").AsBool() == value);
        }

        public static IEnumerable<string> FilterByAntennaCharacteristics(IProductService productService, string value, IEnumerable<string> filteredAntennas)
        {
            // Maps the option key to the text stored in the AntennaCharacteristic property; an
            // unknown key throws instead of returning an empty list.
            switch (value)
            {
                case "IwlanConfigurator.AntennaSelector.Characteristic.Directional":
                    return filteredAntennas.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "AntennaCharacteristic").AsString() == "gerichtet");
                case "IwlanConfigurator.AntennaSelector.Characteristic.Omnidirectional":
                    return filteredAntennas.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "AntennaCharacteristic").AsString() == "omnidirektional");
                case "IwlanConfigurator.AntennaSelector.Characteristic.Sector":
                    return filteredAntennas.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "AntennaCharacteristic").AsString() == "Sektor Antenne");
            }

            throw new IwlanConfiguratorException("Characteristic not found");
        }

        /// <summary>
        /// value is an access point article, not an antenna. Its antenna connections are divided by
        /// its radio card count, or by 1 when that property is missing, giving connections per
        /// card; e.g. 4 connections over 2 cards gives 2, so antennas with at most 2 connections
        /// remain.
        /// </summary>
        public static IEnumerable<string> FilterByAntennaConnectionCount(IProductService productService, string value, IEnumerable<string> filteredAntennas)
        {
            ValueWithUnit roundsCount = productService.GetArticlePropertyValue(value, "RadioCardsCount");
            ValueWithUnit apConnectionCount = productService.GetArticlePropertyValue(value, "AntennaConnectionsCount") / (roundsCount.IsNull ? ValueWithUnit.Create(1, Unit.Number) : roundsCount);
            // When the per-card result is 1, antennas with up to two connections are still
            // allowed, so 2 connections on 2 cards also yields a limit of 2.
            if (apConnectionCount.AsInt() == 1)
            {
                return filteredAntennas.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "AntennaConnectionsCount") <= 2.As(Unit.Number));
            }

            return filteredAntennas.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "AntennaConnectionsCount") <= apConnectionCount);
        }

        /// <summary>
        /// countryIso must be a key of radioLicences because the dictionary indexer throws for a
        /// missing key; FilterByApCountryGroup instead passes unknown countries through.
        /// </summary>
        public static IEnumerable<string> FilterByAntennaLicence(IProductService productService, string device, string countryIso, IEnumerable<string> antennas, Dictionary<string, List<RadioLicenceObject>> radioLicences)
        {
            // groups is lazy, so the service is queried again for each licence tested by
            // FirstOrDefault.
            IEnumerable<string> groups = productService.GetArticleGroupNames(device).Where(g => g.Contains(IwlanGroup));

            // The first licence of the country whose GroupName equals one of the device's IWLAN
            // groups decides the allowed antenna group; no match yields an empty list.
            RadioLicenceObject licence = radioLicences[countryIso].FirstOrDefault(rl => groups.Any(group => rl.GroupName == group));
            if (licence == null)
            {
                return new List<string>();
            }

            var filtered = new List<string>();
            foreach (string antenna in antennas)
            {
                // An antenna is kept only if one of its antenna group names equals the licence's
                // AntennaGroupName exactly.
                string[] antennaGroups = productService.GetArticleGroupNames(antenna).Where(g => g.Contains(IwlanAntennaGroup)).ToArray();
                if (antennaGroups.Contains(licence.AntennaGroupName))
                {
                    filtered.Add(antenna);
                }
            }

            // The licence's FilterIds then narrow the list further.
            filtered = IwlanSpecialRadioLicenceFilterHelper.FilterBySpecialRadioLicences(filtered, licence.FilterIds).ToList();

            return filtered;
        }

        public static IEnumerable<string> FilterByAntennaMontageType(IProductService productService, string value, IEnumerable<string> filteredAntennas)
        {
            // Any value other than the Direct key selects antennas without direct mounting.
            if (value == "IwlanConfigurator.AntennaSelector.MontageType.Direct")
            {
                return filteredAntennas.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "AntennaDirectMounting").AsBool());
            }

            return filteredAntennas.Where(mlfb => !productService.GetArticlePropertyValue(mlfb, "AntennaDirectMounting").AsBool());
        }

        public static IEnumerable<string> FilterByAntennaPlacement(IProductService productService, string value, IEnumerable<string> filteredAntennas)
        {
            // Each placement key maps to its own mounting flag; an unknown key throws.
            switch (value)
            {
                case "IwlanConfigurator.AntennaSelector.MontagePlacement.Mast":
                    return filteredAntennas.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "AntennaMastMounting").AsBool());
                case "IwlanConfigurator.AntennaSelector.MontagePlacement.VehicleCeiling":
                    return filteredAntennas.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "AntennaRoofMounting").AsBool());
                case "IwlanConfigurator.AntennaSelector.MontagePlacement.Wall":
                    return filteredAntennas.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "AntennaWallMounting").AsBool());
            }

            throw new IwlanConfiguratorException("Mounting Placement not found");
        }

        public static IEnumerable<string> FilterByAntennaRcoax(IProductService productService, bool value, IEnumerable<string> antennas)
        {
            // true keeps members of the RCoaxAntenna group, false keeps all others.
            if (value)
            {
                return antennas.Where(mlfb => productService.IsMemberOfArticleGroup(mlfb, "RCoaxAntenna"));
            }

            return antennas.Where(mlfb => !productService.IsMemberOfArticleGroup(mlfb, "RCoaxAntenna"));
        }

        public static IEnumerable<string> FilterByApCountryGroup(IProductService productService, IEnumerable<string> accessPointsList, string iso, Dictionary<string, List<RadioLicenceObject>> radioLicences)
        {
            // Countries with no licence list are not restricted, so the input is returned
            // unchanged.
            if (!radioLicences.ContainsKey(iso))
            {
                return accessPointsList;
            }

            List<RadioLicenceObject> list = radioLicences[iso];

            var filtered = new List<string>();
            foreach (string accessPoint in accessPointsList)
            {
                IEnumerable<string> groups = productService.GetArticleGroupNames(accessPoint).Where(g => g.Contains(IwlanGroup));
                // Access points with no licence matching one of their IWLAN groups are dropped.
                // Each match is filtered on its own against that licence's FilterIds, so different
                // access points can meet different licences.
                RadioLicenceObject licence = list.FirstOrDefault(rl => groups.Any(group => rl.GroupName == group));

                if (licence != null)
                {
                    List<string> aps = IwlanSpecialRadioLicenceFilterHelper.FilterBySpecialRadioLicences(new List<string> { accessPoint }, licence.FilterIds).ToList();

                    filtered.AddRange(aps);
                }
            }

            return filtered;
        }

        public static IEnumerable<string> FilterByCableType(IProductService productService, IEnumerable<string> accessPointsList, string value)
        {
            // Any value other than the Cu key is treated as optical; an article qualifies when it
            // has at least one port of that kind.
            string propertyKey = value == "IwlanConfigurator.AccessPointSelector.CableType.Cu" ? "PortsEletric" : "PortsOptical";
            return accessPointsList.Where(mlfb => productService.GetArticlePropertyValue(mlfb, propertyKey).AsInt() > 0);
        }

        public static IEnumerable<string> FilterByCentralManagement(IProductService productService, IEnumerable<string> accessPointsList, bool value)
        {
            return accessPointsList.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "CentralManaged").AsBool() == value);
        }

        /// <summary>
        /// Keeps centrally managed access points. With value true, only those with more than one
        /// radio card are kept.
        /// </summary>
        public static IEnumerable<string> FilterByCentralManagementRedundancy(IProductService productService, IEnumerable<string> accessPointsList, bool value)
        {
            // Central management is forced to true here regardless of value; value only controls
            // the redundancy step.
            IEnumerable<string> cmAps = FilterByCentralManagement(productService, accessPointsList, true);
            return FilterByRedundancy(productService, cmAps, value);
        }

        public static IEnumerable<string> FilterByConformalCoating(IProductService productService, IEnumerable<string> mlfbs)
        {
            // Both the train and the EN 45545 certification flags must be set.
            return mlfbs.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "CertificationTrain").AsBool()
                                       && productService.GetArticlePropertyValue(mlfb, "CertificationEn45545").AsBool());
        }

        /// <summary>
        /// Returns a fixed controller article per country group; the country lists here and in
        /// IsControllerAvailableInCountry must stay in sync.
        /// </summary>
        public static string FilterByControllerCountry(IEnumerable<string> controllerList, string value)
        {
            switch (value)
            {
                case "United States":
                case "Canada":
                case "Colombia":
                case "Ecuador":
                case "Mexico":
                case "Puerto Rico":
                    return "6GK5711-0XC00-1AB0";
                case "Japan":
                    return "6GK5711-0XC00-1AD0";
                default:
                    return "6GK5711-0XC00-1AA0";
            }
        }

        public static IEnumerable<string> FilterByCountry(this IEnumerable<string> mlfbs, string countryOptionValue)
        {
            // Checked in the order rest of world, USA, Israel; e.g. "Bahamas, The" counts as USA
            // and keeps articles whose second-to-last character is 'B'.
            bool isRow = IsRow(countryOptionValue);
            bool isUsa = IsUsa(countryOptionValue);
            bool isIsrael = IsIsrael(countryOptionValue);

            if (isRow)
            {
                return FilterArticlesByRow(mlfbs);
            }

            if (isUsa)
            {
                return FilterArticlesByUsa(mlfbs);
            }

            if (isIsrael)
            {
                return FilterArticlesByIsrael(mlfbs);
            }

            throw new IwlanConfiguratorException();
        }

        public static IEnumerable<string> FilterByCplug(IProductService productService, IEnumerable<string> articleList, bool value)
        {
            return articleList.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "CanUseCPlug").AsBool() == value);
        }

        public static IEnumerable<string> FilterByEec(IProductService productService, IEnumerable<string> accessPointsList, bool value)
        {
            return accessPointsList.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "Eec").AsBool() == value);
        }

        public static IEnumerable<string> FilterByFrequency(IProductService productService, string value, IEnumerable<string> mlfbList)
        {
            // Any value other than the 2.4 GHz key selects antennas usable at 5 GHz.
            if (value == "IwlanConfigurator.Frequency.Frequency24")
            {
                return mlfbList.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "AntennaUserableFor2GHz").AsBool());
            }

            return mlfbList.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "AntennaUserableFor5GHz").AsBool());
        }

        public static IEnumerable<string> FilterByHasAntennaConnectionCount(IProductService productService, IEnumerable<string> filteredAntennas)
        {
            // Antennas with no AntennaConnectionsCount value are removed.
            return filteredAntennas.Where(mlfb => !productService.GetArticlePropertyValue(mlfb, "AntennaConnectionsCount").IsNull);
        }

        public static IEnumerable<string> FilterByInternalAntenna(IProductService productService, bool value, IEnumerable<string> filteredAntennas)
        {
            // true keeps antennas with an internal antenna count; false keeps those with
            // connectors and no internal count, so articles lacking both are in neither result.
            if (value)
            {
                return filteredAntennas.Where(mlfb => !productService.GetArticlePropertyValue(mlfb, "AntennaInternalCount").IsNull);
            }

            return filteredAntennas.Where(mlfb => !productService.GetArticlePropertyValue(mlfb, "AntennaConnectionsCount").IsNull && productService.GetArticlePropertyValue(mlfb, "AntennaInternalCount").IsNull);
        }

        public static IEnumerable<string> FilterByIpcf(IProductService productService, IEnumerable<string> articleList, bool value, bool clientMode = false)
        {
            string propertyKey = "IpcfMcAp";
            // clientMode switches from the access point property to the client property, so the
            // same filter serves both device roles.
            if (clientMode)
            {
                propertyKey = "IpcfMcclient";
            }

            return articleList.Where(mlfb => productService.GetArticlePropertyValue(mlfb, propertyKey).AsBool() == value);
        }

        public static IEnumerable<string> FilterByPlacement(IProductService productService, IEnumerable<string> mlfbs, string placementOptionValue)
        {
            // Materialized once because the list is enumerated both by the protection class query
            // and by the Except or Where that follows.
            var iwlanList = mlfbs.ToList();

            // ProtectionClass must be text like "IP65": characters 2 and 3 are parsed, e.g. "IP65"
            // gives 65 and "IP30" gives 30. Values of 60 or more join this list, and a shorter or
            // non-numeric value makes int.Parse throw during enumeration.
            IEnumerable<string> outdoorAndCabornetList = iwlanList.Where(mlfb => int.Parse(productService.GetArticlePropertyValue(mlfb, "ProtectionClass").AsString().Substring(2, 2)) >= 60);

            switch (placementOptionValue)
            {
                case "IwlanConfigurator.Placement.Cabinet":
                    // Cabinet means protection below 60, that is, every article not in the list
                    // above.
                    return iwlanList.Except(outdoorAndCabornetList);

                case "IwlanConfigurator.Placement.Indoor":
                    // Indoor and Outdoor both need protection of at least 60 and are told apart
                    // only by the W780_Outdoor product line.
                    return outdoorAndCabornetList.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "IWlanProductLine").AsString() != "W780_Outdoor");

                case "IwlanConfigurator.Placement.Outdoor":
                    return outdoorAndCabornetList.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "IWlanProductLine").AsString() == "W780_Outdoor");
            }

            throw new IwlanConfiguratorException("Placemnt type not found.");
        }

        public static IEnumerable<string> FilterByRealTime(IProductService productService, IEnumerable<string> mlfbs, bool needRealTimeOptionValue, bool isAccessPoint)
        {
            var mlfbsList = mlfbs.ToList();
            var realTimeMlfbs = new List<string>();
            // Two fixed articles are set aside, but only when the list is not of access points.
            if (!isAccessPoint)
            {
                realTimeMlfbs.AddRange(mlfbsList.Intersect(new List<string> { "6GK5722-1FC00-0AA0", "6GK5722-1FC00-0AB0" }));
            }

            // Without real time, those set-aside articles are removed and nothing else changes.
            if (!needRealTimeOptionValue)
            {
                return mlfbsList.Except(realTimeMlfbs);
            }

            // With real time, the rest must support C-PLUG, while the set-aside articles are
            // appended whether or not they do.
            mlfbsList = mlfbsList.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "CanUseCPlug").AsBool()).ToList();
            return mlfbsList.Concat(realTimeMlfbs);
        }

        public static IEnumerable<string> FilterByRedundancy(IProductService productService, IEnumerable<string> accessPointsList, bool needRedundancy)
        {
            // false returns the input untouched; true keeps articles with more than one radio
            // card.
            return !needRedundancy ? accessPointsList : accessPointsList.Where(mlfb => productService.GetArticlePropertyValue(mlfb, "RadioCardsCount").AsInt() > 1);
        }

        public static string GetCountry(IProductService productService, ILocaleAppComponent localeAppComponent, string mlfb)
        {
            // Checks USA, then Israel, then rest of world; an article with any other
            // second-to-last character, such as 'D', returns null.
            if (FilterArticlesByUsa(mlfb.Yield()).Any())
            {
                return "United States";
            }

            if (FilterArticlesByIsrael(mlfb.Yield()).Any())
            {
                return "Israel";
            }

            if (!FilterArticlesByRow(mlfb.Yield()).Any())
            {
                return null;
            }

            CultureInfo currentCulture = localeAppComponent.CurrentCulture;
            // Rest-of-world articles take their country from the current culture's two-letter
            // language code via CultureCountryMapping, and null when no culture is set.
            return currentCulture == null ? null : IwlanConstantLists.CultureCountryMapping.FirstOrDefault(mapping => mapping.Key == currentCulture.TwoLetterISOLanguageName).Value;
        }

        /// <summary>
        /// Builds a product line name from the article number: characters 4 and 5 form the series
        /// and character 9 the placement; e.g. "78" with 'G' gives "W780_Indoor".
        /// </summary>
        public static string GetDeviceProductLine(string mlfb, IProductService productService)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                return null;
            }

            bool isIndoor = mlfb.Substring(9, 1) == "G";
            string ingressProtection = productService.GetPropertyValueById(mlfb, "ProtectionClass").AsString();
            // 'F' means cabinet unless the protection class is IP65 or IP65/67, which counts as
            // outdoor; any other character also counts as outdoor.
            bool isCabinet = mlfb.Substring(9, 1) == "F" && ingressProtection != "IP65" && ingressProtection != "IP65/67";

            bool isOutdoor = !isIndoor && !isCabinet;
            // Exactly one of the three flags is true, and concatenating null strings yields empty
            // text, so only one placement word remains.
            string placement = (isIndoor ? "Indoor" : null) + (isCabinet ? "Cabinet" : null) + (isOutdoor ? "Outdoor" : null);
            return "W" + mlfb.Substring(4, 2) + string.Format("0_{0}", placement);
        }

        public static bool IsController(IProductService productService, string mlfb)
        {
            return productService.GetArticlePropertyValue(mlfb, "IWlanProductLine").AsString() == Controller;
        }

        /// <summary>
        /// Matches FilterByControllerCountry: returns true only for the controller that method
        /// returns for the same country.
        /// </summary>
        public static bool IsControllerAvailableInCountry(string mlfb, string country)
        {
            switch (country)
            {
                case "United States":
                case "Canada":
                case "Colombia":
                case "Ecuador":
                case "Mexico":
                case "Puerto Rico":
                    return "6GK5711-0XC00-1AB0" == mlfb;
                case "Japan":
                    return "6GK5711-0XC00-1AD0" == mlfb;
            }

            return "6GK5711-0XC00-1AA0" == mlfb;
        }

        public static bool IsControllerBased(IProductService productService, string mlfb)
        {
            return productService.GetArticlePropertyValue(mlfb, "CentralManaged").AsBool();
        }

        public static bool IsIsrael(string countryOptionValue)
        {
            return countryOptionValue == "Israel";
        }

        public static bool IsRow(string countryOptionValue)
        {
            // Rest of world is everything that is neither USA nor Israel, so unknown or null
            // values count as rest of world.
            return !IsUsa(countryOptionValue) && !IsIsrael(countryOptionValue);
        }

        public static bool IsScalanceWDevice(IProductService productService, string mlfb)
        {
            return productService.IsMemberOfArticleGroup(mlfb, "ScalanceW");
        }

        public static bool IsUsa(string countryOptionValue)
        {
            // "Bahamas, The" is grouped with the United States.
            return countryOptionValue == "Bahamas, The" || countryOptionValue == "United States";
        }
    }
}
