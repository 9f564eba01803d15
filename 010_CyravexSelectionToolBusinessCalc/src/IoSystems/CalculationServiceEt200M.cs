/*
 * Answers named limit queries for an ET 200M device by dispatching each value name to a method
 * that either delegates to shared calculation helpers or computes the value itself from the
 * modules plugged into the device's racks. Per-module article data comes from the product service
 * supplied through the constructor and held by the base class as ProductService. Maximum values
 * are read from the interface module found in the racks, while current values are summed over the
 * plugged modules. Summing methods skip entries with missing data and mark the result InvalidData
 * instead of failing, so the caller still gets a partial total.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Units;
using JetBrains.Annotations;

namespace Cyravex.SelectionTool.Business.Calculation.IoSystems
{
    /// <summary>
    /// Service implementation to calculate all values for Et 200M systems
    /// </summary>
    internal partial class CalculationServiceEt200M : CalculationServiceBase
    {
        /// <summary>
        /// Width of 80 mm, exposed as a shared static value for other code.
        /// </summary>
        public static readonly ValueWithUnit ActivBusArticleWidth = ValueWithUnit.Create(80, Unit.MilliMeter);

        /// <summary>
        /// This are group names that does not make up a module. 
        /// These modules are consistency modules which are plugged into a rack.
        /// </summary>
        private static IEnumerable<string> NotForModuleCount
        {
            // The iterator yields these four group names afresh on each enumeration;
            // CalculateModuleCount intersects them with a module's group names, so the strings
            // must equal the names the product service returns, with the same case.
            get
            {
                yield return "PowerSupply";
                yield return "Interfacemodule";
                yield return "SeparatorModule";
                yield return "DummyModule";
            }
        }

        /// <summary>
        /// The product service passed here is what every ProductService lookup in this class uses.
        /// </summary>
        public CalculationServiceEt200M(IProductService productService)
            : base(productService)
        {
        }

        [PublicAPI]
        private CalculationResult CalculateAdressSpaceInput(Device device, ISolutionGraph solutionGraph)
        {
            // Delegates to the shared helper; only the dispatch in CalculateAsResult reaches this
            // method.
            return CalculationHelper.CalculateAdressSpaceInput(device, solutionGraph, ProductService);
        }

        [PublicAPI]
        private CalculationResult CalculateAdressSpaceOutput(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateAdressSpaceOutput(device, solutionGraph, ProductService);
        }

        /// <summary>
        /// Matches valueName exactly and case-sensitively; any name not listed throws
        /// CalculationServiceException, unlike CalculateDetails, which returns an empty table for
        /// unknown names.
        /// </summary>
        public override CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            switch (valueName)
            {
                case "Limits.ModuleCount.Current":
                    return CalculateModuleCount(device, solutionGraph);
                case "Limits.ModuleCount.Max":
                    return CalculateMaxModuleCount(device, solutionGraph);
                case "Limits.DeviceDimension.Width":
                    return CalculateDeviceDimensionWidth(device, solutionGraph);
                case "Limits.DeviceDimension.Height":
                    return CalculateDeviceDimensionHeight(device, solutionGraph);
                case "Limits.DeviceDimension.Depth":
                    return CalculateDeviceDimensionDepth(device, solutionGraph);
                case "Limits.PowerLoss.Typic":
                    return CalculatePowerLoss(device, solutionGraph);
                case "Limits.AdressSpaceIn.Current":
                    return CalculateAdressSpaceInput(device, solutionGraph);
                case "Limits.AdressSpaceIn.Max":
                    return CalculateMaxAdressSpaceInput(device, solutionGraph);
                case "Limits.AdressSpaceOut.Current":
                    return CalculateAdressSpaceOutput(device, solutionGraph);
                case "Limits.AdressSpaceOut.Max":
                    return CalculateMaxAdressSpaceOutput(device, solutionGraph);
                case "Limits.InputOutputSignals":
                    return CalculateInputOutputSignals(device, solutionGraph);
                case "Limits.BackplaneBusCurrent.Current":
                    return CalculateBackplaneBusCurrentCurrent(device, solutionGraph);
                case "Limits.BackplaneBusCurrent.Max":
                    return CalculateBackplaneBusCurrentMax(device, solutionGraph);
                case "Limits.LoadPower.Current":
                    return CalculateLoadPowerCurrent(device, solutionGraph);
                case "Limits.DeviceDimensionModules.Width":
                    return CalculateDeviceDimensionModulesWidth(device, solutionGraph);
                case "Limits.Weight.Current":
                    return CalculateDeviceWeight(device, solutionGraph);
                case "Limits.CurrentConsumption":
                    // Current consumption has no local method and is summed over the rack articles
                    // by the DC 24 V helper.
                    return CalculationHelperDc24V.CalculateCurrentConsumptionSummaryForArticlesInRack(ProductService, solutionGraph, device);
                default:
                    throw new CalculationServiceException("Calculation ET 200M for " + valueName + " not possible!");
            }
        }

        [PublicAPI]
        private CalculationResult CalculateBackplaneBusCurrentCurrent(Device device, ISolutionGraph solutionGraph)
        {
            // The query is lazy and runs only in the loop below, where each module contributes its
            // CurrentConsumptionBackplaneBus value; CPU and interface modules are filtered out
            // because CalculateBackplaneBusCurrentMax treats the interface module's
            // CurrentSupplyBackplaneBus as the available budget.
            IEnumerable<ValueWithUnit> currentWithoutCpu =
                DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device)
                    .Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu")
                                     && !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"))
                    .Select(rackModule => ProductService.GetArticlePropertyValue(rackModule.Mlfb, "CurrentConsumptionBackplaneBus"));

            var calculationStatus = CalculationStatus.Ok;
            // The sum starts as a null ampere value, so a rack holding only excluded modules
            // returns that null value with status Ok.
            var sum = ValueWithUnit.CreateNull(Unit.Ampere);

            foreach (var value in currentWithoutCpu)
            {
                // A missing value marks the whole result InvalidData but the loop goes on; for
                // modules with 0.1 A, no value and 0.2 A the result is 0.3 A flagged InvalidData.
                if (null == value)
                {
                    calculationStatus = CalculationStatus.InvalidData;
                    continue;
                }

                sum += value;
            }

            return new CalculationResult(sum, calculationStatus);
        }

        [PublicAPI]
        private CalculationResult CalculateBackplaneBusCurrentMax(Device device, ISolutionGraph solutionGraph)
        {
            // The maximum comes from the last interface module found; with none plugged, a null
            // ampere value is returned with the constructor's default status.
            var interfaceModule = GetInterfaceModule(device, solutionGraph);

            if (null == interfaceModule)
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));

            ValueWithUnit supplyBackplaneBus = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "CurrentSupplyBackplaneBus");

            // The interface module exists but its article has no supply value, so the null value
            // is returned flagged InvalidData.
            if (supplyBackplaneBus.IsNull)
                return new CalculationResult(supplyBackplaneBus, CalculationStatus.InvalidData);

            return new CalculationResult(supplyBackplaneBus);
        }

        /// <summary>
        /// Every article first gets its in-rack consumption from the DC 24 V helper; articles in
        /// the Cpu group return that value as is, and all others are passed through
        /// CalculateNormalFromMax.
        /// </summary>
        public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
        {
            var currentPerArticle = CalculationHelperDc24V.CalculateCurrentConsumptionInRack(ProductService, solutionGraph, article);
            if (ProductService.IsMemberOfArticleGroup(article.Mlfb, "Cpu"))
                return currentPerArticle;

            return CalculationHelperDc24V.CalculateNormalFromMax(currentPerArticle);
        }

        /// <summary>
        /// Detail keys are the value names without their .Current or .Max suffix, and each key
        /// builds a table covering both.
        /// </summary>
        public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            switch (valueName)
            {
                case "Limits.ModuleCount":
                    return DetailedCalculationHelper.CalculateDetailedModuleCount(device, solutionGraph, ProductService);
                case "Limits.DeviceDimension":
                    return DetailedCalculationHelper.CalculateDetailedModuleDimensions(device, solutionGraph, ProductService);
                case "Limits.InputOutputSignals":
                    return DetailedCalculationHelper.CalculateDetailedDigitalAnalogInputOutput(device, solutionGraph, ProductService);
                case "Limits.PowerLoss":
                    return DetailedCalculationHelper.CalculateDetailedModulePowerLoss(device, solutionGraph, ProductService);
                case "Limits.AdressSpace":
                    return DetailedCalculationHelper.CalculateDetailedAdressSpaceForEt200(device, solutionGraph, ProductService);
                case "Limits.BackplaneBusCurrent":
                    return DetailedCalculationHelper.CalculateDetailedBackplaneBusCurrent(device, solutionGraph, ProductService);
                case "Limits.CurrentConsumption":
                    return CalculationHelperDc24V.CalculateDetailedCurrentConsumptionForArticlesInRack(ProductService, solutionGraph, device);
                default:
                    // An unknown name yields an empty table instead of an exception.
                    return new DataTable();
            }
        }

        [PublicAPI]
        private CalculationResult CalculateDeviceDimensionDepth(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDeviceDimensionDepth(device, solutionGraph, ProductService);
        }

        [PublicAPI]
        private CalculationResult CalculateDeviceDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDimensionHeight(currentDevice, solutionGraph, ProductService);
        }

        [PublicAPI]
        private CalculationResult CalculateDeviceDimensionWidth(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDeviceDimensionWidth(currentDevice, solutionGraph, ProductService);
        }

        [PublicAPI]
        private CalculationResult CalculateDeviceWeight(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDimensionWeight(device, solutionGraph, ProductService);
        }

        [PublicAPI]
        private CalculationResult CalculateInputOutputSignals(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateInputOutputSignals(device, solutionGraph, ProductService);
        }

        [PublicAPI]
        private CalculationResult CalculateLoadPowerCurrent(Device device, ISolutionGraph solutionGraph)
        {
            // The module list is materialised once because it is enumerated up to three times
            // below, by Any, FirstOrDefault and the summing loop.
            var modulesPluggedInRacks = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device).ToList();
            if (!modulesPluggedInRacks.Any())
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
            }

            // Only the first module in the Powermodule group is used, and only for its concurrency
            // factor; without one the result is a null ampere value.
            Module powerModule = modulesPluggedInRacks.FirstOrDefault(
                module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule"));

            if (null == powerModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
            }

            // The factor is read from the module instance's properties, not from the article data,
            // as a percentage string; it falls back to "100" when the key is missing or the stored
            // value is not a string.
            var concurrencyFactor = powerModule.Properties.GetKeyValue("ConcurrencyFactor") as string ?? "100";

            var calculationStatus = CalculationStatus.Ok;
            var sumValue = ValueWithUnit.CreateNull(Unit.Ampere);
            // Every plugged module is summed, the power module included; a module without a
            // SumCurrent string is skipped and the result flagged InvalidData.
            foreach (Module module in modulesPluggedInRacks)
            {
                var currentLoadSum = module.Properties.GetKeyValue("SumCurrent") as string;
                if (currentLoadSum == null)
                {
                    calculationStatus = CalculationStatus.InvalidData;
                    continue;
                }

                sumValue += ValueWithUnit.Create(currentLoadSum, Unit.Ampere);
            }

            // The sum is scaled by the factor in percent, so a 2.0 A total with factor "80" gives
            // 2.0 × 80 / 100 = 1.6 A.
            sumValue *= ValueWithUnit.Create(concurrencyFactor, Unit.Number);
            sumValue /= ValueWithUnit.Create(100, Unit.Number);

            return new CalculationResult(sumValue, calculationStatus);
        }

        [PublicAPI]
        private CalculationResult CalculateMaxAdressSpaceInput(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Reads the interface module's MaxAdressSpaceInput article property; with no interface
            // module a null value in Bit is returned.
            var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);

            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
            }

            var numberOfBytes = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxAdressSpaceInput");

            // A missing property is returned as the null value flagged InvalidData.
            if (numberOfBytes.IsNull)
                return new CalculationResult(numberOfBytes, CalculationStatus.InvalidData);

            return new CalculationResult(numberOfBytes);
        }

        [PublicAPI]
        private CalculationResult CalculateMaxAdressSpaceOutput(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Same steps as the input variant, but reads MaxAdressSpaceOutput.
            var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);
            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
            }

            var numberOfBytes = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxAdressSpaceOutput");

            if(numberOfBytes.IsNull)
                return new CalculationResult(numberOfBytes, CalculationStatus.InvalidData);

            return new CalculationResult(numberOfBytes);
        }

        [PublicAPI]
        private CalculationResult CalculateMaxModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // The permitted module count is the interface module's MaxModuleCount property; the
            // null and InvalidData cases work as in the address space maxima.
            var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);
            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
            }

            var numberOfModules = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxModuleCount");

            if(numberOfModules.IsNull)
                return new CalculationResult(numberOfModules, CalculationStatus.InvalidData);

            return new CalculationResult(numberOfModules);
        }

        [PublicAPI]
        private CalculationResult CalculateModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Counts only modules whose article groups share none of the NotForModuleCount names;
            // a rack with a power supply, an interface module and two I/O modules gives 2.
            return new CalculationResult(
                    ValueWithUnit.Create(
                            DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice)
                                        .Count(mod => !ProductService.GetArticleGroupNames(mod.Mlfb).Intersect(NotForModuleCount).Any()),
                            Unit.Number));
        }

        [PublicAPI]
        private CalculationResult CalculatePowerLoss(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculatePowerLoss(currentDevice, solutionGraph, ProductService);
        }

        private IEnumerable<Article> GetActiveBackPlaneBusArticles(ISolutionGraph solutionGraph, Device device)
        {
            // Looks only at the first rack the helper returns, collects every Accessory in the
            // BusModule group from its slots, and uses Distinct so an article reached through more
            // than one slot appears once.
            var busArticleNames = (from slot in RackHelper.GetSlots(solutionGraph, DeviceHelper.GetRacks(solutionGraph, device, false).FirstOrDefault())
                from articleOnRack in SlotHelper.GetArticles(solutionGraph, slot, false, false)
                where articleOnRack is Accessory
                where ProductService.IsMemberOfArticleGroup(articleOnRack.Mlfb, "BusModule")
                select articleOnRack).Distinct().ToList();

            // This call throws CalculationServiceException if the device has no rack; a redundant
            // bundle module, if plugged, is appended as a new Article built from its Mlfb.
            var redundantBundle = GetRedundantBundleModule(ProductService, solutionGraph, device);
            if (null != redundantBundle)
            {
                busArticleNames.Add(new Article(redundantBundle.Mlfb));
            }

            return busArticleNames;
        }

        private Article GetInterfaceModule(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Gets the modules in the Interfacemodule group plugged into the device's racks.
            IEnumerable<Module> interfaceModuleCollection = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(currentDevice, "Interfacemodule", solutionGraph, ProductService);
            if (null == interfaceModuleCollection)
            {
                return null;
            }

            // When several interface modules are plugged, the last one in the helper's order is
            // used; null or empty input yields null, which every caller turns into a null result.
            return interfaceModuleCollection.LastOrDefault();
        }

        private static IEnumerable<Module> GetPluggedPowerSupplyModules(IProductService productService, ISolutionGraph solutionGraph, Device currentDevice)
        {
            // The rack check runs as soon as the method is called, but the Where filter below is
            // lazy and runs only when the caller enumerates the result.
            Rack rack = DeviceHelper.GetRacks(solutionGraph, currentDevice, false).FirstOrDefault();
            if (null == rack)
            {
                throw new CalculationServiceException($"No rack set for device {currentDevice.Name}");
            }

            return RackHelper.GetPluggedModules(solutionGraph, rack)
				.Where(module => productService.IsMemberOfArticleGroup(module.Mlfb, "PowerSupply"));
        }

        private ValueWithUnit GetPluggedPowerSupplyModulesWidth(ISolutionGraph solutionGraph, Device device)
        {
            IEnumerable<Module> powerSupplyModules = GetPluggedPowerSupplyModules(ProductService, solutionGraph, device);
            // Starts from zero metres rather than a null value, so a rack without power supplies
            // yields 0 m.
            var width = ValueWithUnit.Create(0, Unit.Meter);

            foreach (Module powerSupplyModule in powerSupplyModules)
            {
                // Each power supply's Width article property is added as returned, with no null or
                // IsNull check.
                ValueWithUnit moduleWidth = ProductService.GetArticlePropertyValue(powerSupplyModule.Mlfb, "Width");
                width += moduleWidth;
            }

            return width;
        }

        private static Module GetRedundantBundleModule(IProductService productService, ISolutionGraph solutionGraph, Device currentDevice)
        {
            // Throws when the device has no rack; otherwise returns the first RedundantBundle
            // module on the first rack, or null if none is plugged.
            Rack rack = DeviceHelper.GetRacks(solutionGraph, currentDevice, false).FirstOrDefault();
            if (null == rack)
            {
                throw new CalculationServiceException($"No rack set for device {currentDevice.Name}");
            }

            return RackHelper.GetPluggedModules(solutionGraph, rack)
                .FirstOrDefault(module => productService.IsMemberOfArticleGroup(module.Mlfb, "RedundantBundle"));
        }

        private static bool IsDeviceRedundancyEnabled(Device currentDevice)
        {
            // Redundancy counts as enabled when either device flag is true, whether for the
            // interface module or for the power supply.
            var isInterfaceModuleRedundant = currentDevice.Properties.GetKeyValueAsBool("RedundantInterfacemodule");
            var isPowerSupplyRedundant = currentDevice.Properties.GetKeyValueAsBool("RedundantPowerSupply");
            return isInterfaceModuleRedundant || isPowerSupplyRedundant;
        }
    }
}
