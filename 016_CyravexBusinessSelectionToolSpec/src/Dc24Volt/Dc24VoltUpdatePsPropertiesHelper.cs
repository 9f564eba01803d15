/*
 * Selects and checks power supplies for the Dc24Volt network using product data. It builds records
 * for every concrete power supply article, then narrows them by required load current, input
 * voltage type, article filters and device type. It also works out how much current a network
 * needs: the network consumption is raised by a reserve percentage, then scaled by a concurrency
 * factor percentage, both read from the power supply device's stored properties. Product data is
 * fetched again through the service locator on each call. String helpers convert between device
 * types, concurrency factors and their text ids.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Specific.Dc24Volt
{
    public static class Dc24VoltUpdatePsPropertiesHelper
    {
        /// <summary>
        /// Text ids naming the two rows built by CalculateConsumptionDatas: load current and peak
        /// current.
        /// </summary>
        private const string LoadCurrentTextId = "NetworkViewer.Dc24Volt.RequiredLoadCurrentDevice";
        private const string PeakCurrentTextId = "NetworkViewer.Dc24Volt.RequiredPeakCurrentDevice";

        public const string ChooseLargerPowerSupply = "NetworkViewer.Dc24Volt.ChooseLargerPowerSupply";
        public const string ChooseConcretePowerSupply = "NetworkViewer.Dc24Volt.ChooseConcretePowerSupply";

        /// <summary>
        /// Compared with the caller's selection in GetSufficientPowerSuppliesWithInputVoltageType;
        /// any other value applies no phase filter.
        /// </summary>
        public const string OnePhaseAc = "InputTension.OnePhaseAC";
        public const string ThreePhaseAc = "InputTension.ThreePhaseAC";

        public const string NetworkInterface_1LPlus = "1L+";
        public const string NetworkInterface_2LPlus = "2L+";

        /// <summary>
        /// Keys and values are all distinct, so ConvertFromTextIdToDeviceType can reverse a lookup
        /// by taking the first matching value.
        /// </summary>
        private static readonly Dictionary<string, string> DeviceTypeToDbText = new Dictionary<string, string>
        {
            {"SitopCompact", "ProductLine.Selection.SitopCompact"},
            {"SitopLite", "ProductLine.Selection.SitopLite"},
            {"SitopModular", "ProductLine.Selection.SitopModular"},
            {"SitopPsu8600", "ProductLine.Selection.SitopPSU8600"},
            {"LogoPower", "ProductLine.Selection.LOGO"},
            {"SitopSmart", "ProductLine.Selection.SitopSmart" },
        };


        /// <summary>
        /// Except is deferred, so the power supply device types are enumerated again each time this
        /// sequence is used; Except also drops duplicate ids.
        /// </summary>
        private static readonly IEnumerable<string> ConcretePowerSupplyDeviceTypes =
            DeviceTypes.PowerSupplies.GetAll().Except(new[]
            {
                //"PowerSupply" is the device which is choosen by default (stating the input tension only) - but it doesn't have any concrete infos like output current 
                "PowerSupply"
            });

        /// <summary>
        /// Adds voltageType once when any sufficient supply matches the predicate.
        /// GetSufficientPowerSupplies also returns the supplies with the highest output current, so
        /// a non-empty list can pass even when no supply reaches the required current.
        /// </summary>
        public static void AddVoltageType(
           ICollection<string> inputVoltageTypes,
           List<PowerSupplyData> allConcretePowerSupplyDatas,
           double requiredLoadCurrent,
           string voltageType,
           Func<PowerSupplyData, bool> predicate)
        {
            if (GetSufficientPowerSupplies(allConcretePowerSupplyDatas, requiredLoadCurrent).Any(predicate))
            {
                inputVoltageTypes.Add(voltageType);
            }
        }

        /// <summary>
        /// concurrencyFactor is a percentage: 10 A at a factor of 80 gives 10 × 80 × 0.01 = 8 A.
        /// </summary>
        private static double ApplyConcurrencyFactor(double current, int concurrencyFactor)
        {
            return current * Convert.ToDouble(concurrencyFactor) * 0.01;
        }

        /// <summary>
        /// Reads the selected supply's output current, the stored concurrency factor, the network
        /// currents and the stored reserve, in that order. A missing or unparsable concurrency
        /// factor throws before the network is queried.
        /// </summary>
        public static List<PowerSupplyConsumptionData> CalculateConsumptionData(IDc24VoltCalculationService calculationService, ISolutionGraph solutionGraph, Device powerSupply)
        {
            var actualLoadCurrent = GetActualLoadCurrent(solutionGraph, powerSupply);
            var concurrencyFactor = GetPersistentConcurrencyFactor(powerSupply);
            var consumptionInNetwork = GetRequiredCurrentsFromNetwork(calculationService, solutionGraph, powerSupply);
            var reserveInPercent = GetPersistentLoadCurrentReserve(powerSupply);

            return CalculateConsumptionDatas(concurrencyFactor, consumptionInNetwork, reserveInPercent,
                actualLoadCurrent);
        }

        /// <summary>
        /// Returns exactly two rows, load current first and peak current second, sharing the same
        /// reserve, factor and supply output. For example, 10 A consumption, reserve 20, factor 80
        /// and a 10 A supply give a target of 9.6 A and a Difference of 0.4 A. A negative
        /// Difference means the supply delivers less than the target.
        /// </summary>
        public static List<PowerSupplyConsumptionData> CalculateConsumptionDatas(int concurrencyFactor, CurrentConsumptionInfo consumptionInNetwork, double reserveInPercent, double outputCurrent)
        {
            var currentConsumptionWithMargin = GetRequiredCurrent(reserveInPercent, consumptionInNetwork.CurrentConsumption, concurrencyFactor);
            var currentConsumptionMaxWithMargin = GetRequiredCurrent(reserveInPercent, consumptionInNetwork.CurrentConsumptionMax, concurrencyFactor);

            var requiredLoadCurrentData = new PowerSupplyConsumptionData(LoadCurrentTextId, consumptionInNetwork.CurrentConsumption, reserveInPercent, concurrencyFactor, currentConsumptionWithMargin, outputCurrent, consumptionInNetwork.CurrentConsumptionValid);
            var requiredPeakCurrentData = new PowerSupplyConsumptionData(PeakCurrentTextId, consumptionInNetwork.CurrentConsumptionMax, reserveInPercent, concurrencyFactor, currentConsumptionMaxWithMargin, outputCurrent, consumptionInNetwork.CurrentConsumptionMaxValid);
            return new List<PowerSupplyConsumptionData>{requiredLoadCurrentData, requiredPeakCurrentData};
        }

        /// <summary>
        /// Accepts only multiples of 10 from 0 to 100 and throws ArgumentException for any other
        /// value. ConcurrencyStringToInt is its exact inverse.
        /// </summary>
        public static string ConcurrencyIntToString(int value)
        {
            switch (value)
            {
                case 0:
                    return "ConcurrencyFactor.0";
                case 10:
                    return "ConcurrencyFactor.10";
                case 20:
                    return "ConcurrencyFactor.20";
                case 30:
                    return "ConcurrencyFactor.30";
                case 40:
                    return "ConcurrencyFactor.40";
                case 50:
                    return "ConcurrencyFactor.50";
                case 60:
                    return "ConcurrencyFactor.60";
                case 70:
                    return "ConcurrencyFactor.70";
                case 80:
                    return "ConcurrencyFactor.80";
                case 90:
                    return "ConcurrencyFactor.90";
                case 100:
                    return "ConcurrencyFactor.100";
                default:
                    throw new ArgumentException("unknown ConcurrencyFactor value");
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive; null or unknown text falls to the default case and
        /// throws ArgumentException.
        /// </summary>
        public static int ConcurrencyStringToInt(string value)
        {
            switch (value)
            {
                case "ConcurrencyFactor.0":
                    return 0;
                case "ConcurrencyFactor.10":
                    return 10;
                case "ConcurrencyFactor.20":
                    return 20;
                case "ConcurrencyFactor.30":
                    return 30;
                case "ConcurrencyFactor.40":
                    return 40;
                case "ConcurrencyFactor.50":
                    return 50;
                case "ConcurrencyFactor.60":
                    return 60;
                case "ConcurrencyFactor.70":
                    return 70;
                case "ConcurrencyFactor.80":
                    return 80;
                case "ConcurrencyFactor.90":
                    return 90;
                case "ConcurrencyFactor.100":
                    return 100;
                default:
                    throw new ArgumentException("unknown ConcurrencyFactor value");
            }
        }

        /// <summary>
        /// Returns null for a device type with no entry; a null device type throws
        /// ArgumentNullException from the dictionary lookup.
        /// </summary>
        public static string ConvertFromDeviceTypeToTextId(string deviceType)
        {
            return DeviceTypeToDbText.ContainsKey(deviceType) ? DeviceTypeToDbText[deviceType] : null;
        }

        /// <summary>
        /// ContainsValue is checked first, so First never throws; an unknown text id returns null.
        /// </summary>
        public static string ConvertFromTextIdToDeviceType(string textId)
        {
            return DeviceTypeToDbText.ContainsValue(textId) ? DeviceTypeToDbText.First(pair => pair.Value.Equals(textId)).Key : null;
        }

        /// <summary>
        /// Reloads all product data through GetConcretePowerSupplyDataForDevice on every call.
        /// </summary>
        private static double GetActualLoadCurrent(ISolutionGraph solutionGraph, Device powerSupply)
        {
            var powerSupplyData = GetConcretePowerSupplyDataForDevice(solutionGraph, powerSupply);
            double outputCurrent = 0; //there is no powersupply -> consumers have no power -> should be recognized by consumer
            if (powerSupplyData != null)
            {
                outputCurrent = powerSupplyData.OutputCurrent;
            }
            return outputCurrent;
        }

        /// <summary>
        /// Builds one record per article of each concrete device type, then fills in output current
        /// and phase flags from product properties. Missing properties read as 0 or false, so the
        /// final filter drops articles without a positive output current or without an AC input
        /// type. The returned sequence filters the materialized list lazily.
        /// </summary>
        public static IEnumerable<PowerSupplyData> GetAllConcretePowerSupplyData()
        {
            //get all concrete power supply datas
            var powerSupplyDatas =
                ConcretePowerSupplyDeviceTypes.SelectMany(GetPowerSupplyDatasForDeviceType).ToList();

            //add concrete values out of productService
            foreach (var powerSupplyData in powerSupplyDatas)
            {
                var mlfb = powerSupplyData.Mlfb;
                powerSupplyData.OutputCurrent = GetDoubleProperty(mlfb, "OutputCurrent");
                powerSupplyData.HasOnePhaseAc = GetBooleanProperty(mlfb, "OnePhaseAC");
                powerSupplyData.HasThreePhaseAc = GetBooleanProperty(mlfb, "ThreePhaseAC");
            }

            return powerSupplyDatas.Where(p => p.OutputCurrent > 0 && (p.HasOnePhaseAc || p.HasThreePhaseAc));
        }

        /// <summary>
        /// With withNull true, yields 11 texts for 0 to 100; with false, 10 texts for 10 to 100.
        /// For example, Range(1, 10) gives n = 1..10 and texts from ConcurrencyFactor.10 to
        /// ConcurrencyFactor.100.
        /// </summary>
        public static List<string> GetAllConcurrencyFactors(bool withNull)
        {
            var start = withNull ? 0 : 1;
            var count = withNull ? 11 : 10;
            return Enumerable.Range(start, count).Select(n => $"ConcurrencyFactor.{n * 10}").ToList();
        }

        /// <summary>
        /// Yields one-phase first, then three-phase.
        /// </summary>
        public static IEnumerable<string> GetAllInputTensions()
        {
            yield return OnePhaseAc;
            yield return ThreePhaseAc;
        }

        /// <summary>
        /// Unknown device types become null entries rather than being removed, so the result has
        /// one entry per input.
        /// </summary>
        public static IEnumerable<string> GetAllPowerSupplyDeviceTypes(List<string> deviceTypes)
        {
            return deviceTypes.Select(ConvertFromDeviceTypeToTextId);
        }

        /// <summary>
        /// A property missing from the product data reads as false.
        /// </summary>
        private static bool GetBooleanProperty(string mlfb, string propertyKey)
        {
            var productService = ServiceLocator.Current.GetInstance<IProductService>();

            var outputCurrentValueWithUnit = productService.GetPropertyValueById(mlfb, propertyKey, false);
            return null != outputCurrentValueWithUnit && outputCurrentValueWithUnit.AsBool();
        }

        /// <summary>
        /// Returns null if the device is null or has no power supply article. Also returns null if
        /// no loaded record matches both its device type id and the article number, for example
        /// when the article was filtered out for lacking a positive output current.
        /// </summary>
        public static PowerSupplyData GetConcretePowerSupplyDataForDevice(ISolutionGraph solutionGraph, Device device)
        {
            if (null == device)
            {
                return null;
            }

            var powerSupply = Dc24VoltNetworkHelper.GetPowerSupplyArticle(device, solutionGraph);
            if (null == powerSupply)
            {
                return null;
            }

            return GetAllConcretePowerSupplyData().FirstOrDefault(
                data => data.DeviceType == device.DeviceTypeId && data.Mlfb == powerSupply.Mlfb);
        }

        /// <summary>
        /// Filters in order: sufficient current (including the highest-current supplies), input
        /// voltage type, removal of articles excluded by the two MlfbFilterHelper calls, then
        /// device type. A null or empty selectedDeviceType accepts any device type. The result
        /// keeps the order from the sufficiency filter.
        /// </summary>
        public static IEnumerable<PowerSupplyData> GetCurrentlyAvailableMlfbs(
            List<PowerSupplyData> allConcretePowerSupplyDatas,
            double requiredLoadCurrent, string selectedDeviceType, string selectedInputVoltageType)
        {

            var sufficientPowerSupplies = GetSufficientPowerSuppliesWithInputVoltageType(allConcretePowerSupplyDatas,
                requiredLoadCurrent, selectedInputVoltageType).ToList();
            var mlfbs = sufficientPowerSupplies.Select(data => data.Mlfb);

            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            var noSiplus = MlfbFilterHelper.ExceptSiplus(productService, mlfbs);
            var noForeign = MlfbFilterHelper.ExceptForeignProduct(productService, noSiplus);

            return sufficientPowerSupplies.Where(powerSupplyData =>
                (string.IsNullOrEmpty(selectedDeviceType) ||
                 powerSupplyData.DeviceType == selectedDeviceType) && noForeign.Contains(powerSupplyData.Mlfb));
        }

        /// <summary>
        /// A property missing from the product data reads as 0.
        /// </summary>
        private static double GetDoubleProperty(string mlfb, string propertyKey)
        {
            var productService = ServiceLocator.Current.GetInstance<IProductService>();

            var outputCurrentValueWithUnit = productService.GetPropertyValueById(mlfb, propertyKey, false);
            return outputCurrentValueWithUnit?.AsDouble() ?? 0;
        }

        /// <summary>
        /// The stored property must hold the number itself, such as "80"; the text id form
        /// "ConcurrencyFactor.80" throws FormatException. A non-string value becomes null through
        /// the as cast and throws.
        /// </summary>
        public static int GetPersistentConcurrencyFactor(Device powerSupply)
        {
            var concurrencyFactor = powerSupply.Properties["Dc24VoltConcurrencyFactor"] as string;
            if (concurrencyFactor == null)
            {
                throw new Exception("ConcurrencyFactor-Property is null");
            }

            return int.Parse(concurrencyFactor, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Stored as a percentage such as "20", which GetRequiredCurrent turns into a factor of
        /// 1.2. Parsing uses the invariant culture, so "2.5" means 2.5 percent.
        /// </summary>
        public static double GetPersistentLoadCurrentReserve(Device powerSupply)
        {
            var loadCurrentReserve = powerSupply.Properties["LoadCurrentReserve"] as string;
            if (loadCurrentReserve == null)
            {
                throw new Exception("LoadCurrentReserve-Property is null");
            }
            return double.Parse(loadCurrentReserve, NumberStyles.Any, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Reuses the sufficiency filter with a required current of zero, then applies the input
        /// voltage filter.
        /// </summary>
        public static IEnumerable<PowerSupplyData> GetPowerSuppliesForInputVoltageType(List<PowerSupplyData> allConcretePowerSupplyData, string selectedInputVoltageType)
        {
            return GetSufficientPowerSuppliesWithInputVoltageType(allConcretePowerSupplyData, 0, selectedInputVoltageType);
        }

        /// <summary>
        /// DefaultIfEmpty makes the maximum 0 for an empty list instead of throwing. Every record
        /// tied at the maximum is returned, so outputs 5, 20 and 20 A return both 20 A records.
        /// </summary>
        private static IEnumerable<PowerSupplyData> GetPowerSuppliesWithHighestOutputCurrent(List<PowerSupplyData> allConcretePowerSupplyDatas)
        {
            var outputCurrents =
                allConcretePowerSupplyDatas.Select(powerSupplyData => powerSupplyData.OutputCurrent);
            var maxOutputCurrent = outputCurrents.DefaultIfEmpty().Max();

            var powerSuppliesWithMaximalOutputCurrent =
                allConcretePowerSupplyDatas.Where(powerSupplyData => powerSupplyData.OutputCurrent.GreaterThanOrEqual(maxOutputCurrent));
            return powerSuppliesWithMaximalOutputCurrent;
        }

        /// <summary>
        /// Keeps only recommended editions in the PowerSupply article group. Each record starts
        /// with zero output current and no phase flags until GetAllConcretePowerSupplyData fills
        /// them in.
        /// </summary>
        private static IEnumerable<PowerSupplyData> GetPowerSupplyDatasForDeviceType(string deviceTypeId)
        {
            var productService = ServiceLocator.Current.GetInstance<IProductService>();


            return productService
                .GetArticlesForDeviceType(deviceTypeId, false, EditionsFilterMode.Recommended, true)
                .Where(mlfb => productService.IsMemberOfArticleGroup(mlfb, "PowerSupply"))
                .Select(mlfb => new PowerSupplyData { DeviceType = deviceTypeId, Mlfb = mlfb });
        }

        /// <summary>
        /// Reserve first, then concurrency: 10 A with reserve 20 and factor 80 gives 10 × 1.2 = 12
        /// A, then 12 × 0.8 = 9.6 A.
        /// </summary>
        public static double GetRequiredCurrent(double reserveInPercent, double networkConsumption, int concurrencyFactor)
        {
            return ApplyConcurrencyFactor(networkConsumption * (1 + reserveInPercent / 100),
                concurrencyFactor);
        }

        /// <summary>
        /// A null device, or one without a connected network, yields zero current and zero peak,
        /// both marked valid. Otherwise the service supplies both values, and the valid flags are
        /// still always true.
        /// </summary>
        public static CurrentConsumptionInfo GetRequiredCurrentsFromNetwork(IDc24VoltCalculationService calculationService, ISolutionGraph solutionGraph, Device device)
        {
            if (null == device)
            {
                return new CurrentConsumptionInfo(0, true, 0, true);
            }

            var network = Dc24VoltNetworkHelper.GetNetworkConnectedToDevice(device, solutionGraph);
            if (null == network)
            {
                return new CurrentConsumptionInfo(0, true, 0, true);
            }

            var current = calculationService.GetCurrentConsumption(solutionGraph, network);
            var peakCurrent = calculationService.GetCurrentConsumptionMax(solutionGraph, network);

            return new CurrentConsumptionInfo(current, true, peakCurrent, true);
        }

        /// <summary>
        /// Union adds the supplies with the highest output current to those that meet the
        /// requirement, so a non-empty list never gives an empty result. Union uses
        /// PowerSupplyData.Equals and GetHashCode to drop a record found in both parts. For
        /// example, with outputs of 5, 10 and 20 A, a 25 A requirement gives only the 20 A supply,
        /// and an 8 A requirement gives 10 and 20 A, with the 20 A record listed once.
        /// </summary>
        public static IEnumerable<PowerSupplyData> GetSufficientPowerSupplies(
            List<PowerSupplyData> allConcretePowerSupplyDatas,
            double requiredLoadCurrent)
        {
            var powerSuppliesWithSufficientOutputCurrent =
                allConcretePowerSupplyDatas.Where(psd => IsPowerSupplySufficient(psd, requiredLoadCurrent));
            var powerSuppliesWithHighestOutputCurrent =
                GetPowerSuppliesWithHighestOutputCurrent(allConcretePowerSupplyDatas);

            return powerSuppliesWithSufficientOutputCurrent.Union(powerSuppliesWithHighestOutputCurrent);
        }

        /// <summary>
        /// The voltage filter runs after the highest-current supplies are added, so the result is
        /// empty when none of them has the selected input type. Any selection other than the two
        /// constants, including null, applies no phase filter.
        /// </summary>
        public static IEnumerable<PowerSupplyData> GetSufficientPowerSuppliesWithInputVoltageType(List<PowerSupplyData> allConcretePowerSupplyDatas,
           double requiredLoadCurrent, string selectedInputVoltageType)
        {
            var sufficientPowerSupplies = GetSufficientPowerSupplies(allConcretePowerSupplyDatas, requiredLoadCurrent);
            if (selectedInputVoltageType == OnePhaseAc)
            {
                return sufficientPowerSupplies.Where(powerSupplyData => powerSupplyData.HasOnePhaseAc);
            }
            if (selectedInputVoltageType == ThreePhaseAc)
            {
                return sufficientPowerSupplies.Where(powerSupplyData => powerSupplyData.HasThreePhaseAc);
            }
            return sufficientPowerSupplies;
        }

        /// <summary>
        /// A null record is never sufficient.
        /// </summary>
        public static bool IsPowerSupplySufficient(PowerSupplyData powerSupplyData, double requiredLoadCurrent)
        {
            return null != powerSupplyData && powerSupplyData.OutputCurrent.GreaterThanOrEqual(requiredLoadCurrent);
        }

        /// <summary>
        /// Looks up IsRedundancyDisabled using the record's device type as the id, not its article
        /// number. Redundancy counts as enabled when the property is absent or false; a null record
        /// returns false.
        /// </summary>
        public static bool IsRedundancyEnabled(PowerSupplyData powerSupply)
        {
            if (null == powerSupply)
            {
                return false;
            }
            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            var isRedundancyDisabled = productService.GetPropertyValueById(powerSupply.DeviceType, "IsRedundancyDisabled", false);
            return isRedundancyDisabled.IsNull || !isRedundancyDisabled.AsBool();
        }
    }

    /// <summary>
    /// Immutable row for one kind of current; Difference is fixed at construction as actual minus
    /// target.
    /// </summary>
    public class PowerSupplyConsumptionData
    {
        public PowerSupplyConsumptionData(string name, double networkCurrentConsumption, double loadCurrentReserve, int concurrencyFactor, double targetConsumption, double actualConsumption, bool canCalculateLoadCurrent)
        {
            Name = name;
            NetworkCurrentConsumption = networkCurrentConsumption;
            LoadCurrentReserve = loadCurrentReserve;
            ConcurrencyFactor = concurrencyFactor;
            TargetConsumption = targetConsumption;
            ActualConsumption = actualConsumption;
            Difference = actualConsumption - TargetConsumption;
            CanCalculateLoadCurrent = canCalculateLoadCurrent;
        }

        public double ActualConsumption { get; }
        public bool CanCalculateLoadCurrent { get; }
        public int ConcurrencyFactor { get; }
        public double Difference { get; }
        public double LoadCurrentReserve { get; }
        public string Name { get; }
        public double NetworkCurrentConsumption { get; }
        public double TargetConsumption { get; }
    }

    /// <summary>
    /// DeviceType defaults to the generic "PowerSupply" type; GetPowerSupplyDatasForDeviceType
    /// overwrites both defaults.
    /// </summary>
    public class PowerSupplyData : IComparable
    {
        public PowerSupplyData()
        {
            DeviceType = "PowerSupply";
            Mlfb = "6EP1XXX-XXXXX";
        }

        public string DeviceType { get; set; }
        public bool HasOnePhaseAc { get; set; }
        public bool HasThreePhaseAc { get; set; }
        public string Mlfb { get; set; }
        public double OutputCurrent { get; set; }

        #region IComparable

        /// <summary>
        /// Orders by output current only, so records with equal current compare as 0 even when
        /// Equals is false. Any object that is not a PowerSupplyData, including null, returns -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is PowerSupplyData))
            {
                return -1;
            }
            if (OutputCurrent > ((PowerSupplyData)obj).OutputCurrent)
            {
                return 1;
            }
            if (OutputCurrent < ((PowerSupplyData)obj).OutputCurrent)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Value equality over all five properties; only called from Equals(object), after null and
        /// type checks.
        /// </summary>
        protected bool Equals(PowerSupplyData other)
        {
            return string.Equals(DeviceType, other.DeviceType) &&
                   HasOnePhaseAc.Equals(other.HasOnePhaseAc) &&
                   HasThreePhaseAc.Equals(other.HasThreePhaseAc) &&
                   string.Equals(Mlfb, other.Mlfb) &&
                   OutputCurrent.Equals(other.OutputCurrent);
        }

        /// <summary>
        /// Requires the exact same runtime type, so an instance of a derived type never equals a
        /// base instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((PowerSupplyData)obj);
        }

        /// <summary>
        /// Combines the same five properties as Equals using multiply-by-397 and XOR, unchecked so
        /// overflow wraps. Because the properties are settable, changing a record after adding it
        /// to a hash-based set leaves it stored under its old hash.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = DeviceType != null ? DeviceType.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ HasOnePhaseAc.GetHashCode();
                hashCode = (hashCode * 397) ^ HasThreePhaseAc.GetHashCode();
                hashCode = (hashCode * 397) ^ (Mlfb != null ? Mlfb.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ OutputCurrent.GetHashCode();
                return hashCode;
            }
        }

        #endregion
    }
}
