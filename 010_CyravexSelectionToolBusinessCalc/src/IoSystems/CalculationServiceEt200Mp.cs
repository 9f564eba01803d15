/*
 * Answers named limit calculations for an ET 200MP device. CalculateAsResult maps a value name to
 * one CalculationResult, CalculateDetails maps a name to a detail DataTable, and
 * CalculateCurrentConsumption returns per-article 24 V consumption. Most values are delegated with
 * the inherited ProductService to CalculationHelper, DetailedCalculationHelper or
 * CalculationHelperDc24V. Maximum limits are read as product properties of the interface module or
 * power module. A missing module gives a null value in the expected unit, and a missing property
 * gives that null value with Warning status.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.IoSystems
{
    /// <summary>
    /// Keeps no per-call state; every calculation reads the solution graph and ProductService
    /// again.
    /// </summary>
    internal class CalculationServiceEt200Mp : CalculationServiceBase
    {
        public CalculationServiceEt200Mp(IProductService productService) : base(productService)
        {
        }

        /// <summary>
        /// Article groups excluded from Limits.ModuleCount.Current: a plugged module belonging to
        /// any of these groups is not counted.
        /// </summary>
        private static IEnumerable<string> NotForModuleCount
        {
            get
            {
                yield return "Powermodule";
                yield return "PowerSupply";
                yield return "Cpu";
                yield return "Interfacemodule";
            }
        }

        /// <summary>
        /// This wrapper and the ones that follow pass the device, graph and ProductService
        /// unchanged to CalculationHelper and return its result as is.
        /// </summary>
        private CalculationResult CalculateAdressSpaceInput(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateAdressSpaceInput(device, solutionGraph, ProductService);
        }

        private CalculationResult CalculateAdressSpaceOutput(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateAdressSpaceOutput(device, solutionGraph, ProductService);
        }

        private CalculationResult CalculateDeviceDimensionDepth(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDeviceDimensionDepth(device, solutionGraph, ProductService);
        }

        private CalculationResult CalculateDeviceDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDimensionHeight(currentDevice, solutionGraph, ProductService);
        }

        private CalculationResult CalculateDeviceDimensionModulesWidth(Device currentDevice,
            ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDimensionModulesWidth(currentDevice, solutionGraph, ProductService);
        }

        private CalculationResult CalculateDeviceDimensionWidth(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDeviceDimensionWidth(currentDevice, solutionGraph, ProductService);
        }

        private CalculationResult CalculateDeviceWeight(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDimensionWeight(device, solutionGraph, ProductService);
        }

        private CalculationResult CalculateInputOutputSignals(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateInputOutputSignals(device, solutionGraph, ProductService);
        }

        /// <summary>
        /// Derives the load current from the summed power of all power segments, converted to
        /// amperes and rounded to three decimals.
        /// </summary>
        private CalculationResult CalculateLoadPowerCurrent(Device device, ISolutionGraph solutionGraph)
        {
            var pluggedModules = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device).ToList();
            // With no plugged modules, or with no module in the Powermodule group, the result is a
            // null ampere value rather than zero.
            if (!pluggedModules.Any())
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
            }
            var powerModule = pluggedModules.FirstOrDefault(
                module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule"));
            if (null == powerModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
            }
            // The segment table comes from the same call that serves Limist.PowerSegments, so the
            // two values agree.
            var powerSegmentsCalculationResult = CalculatePowerSegements(device, solutionGraph);
            var powerSegments = (DataTable) powerSegmentsCalculationResult.Value;
            var sumPowerOfAllSegement = ValueWithUnit.CreateNull(Unit.Watt);
            foreach (DataRow row in powerSegments.Rows)
            {
                // Rows with fewer than three cells are skipped; in the remaining rows, cell 1 is
                // cast to CalculationResult and its value with unit is added to the running sum.
                if (row.ItemArray.Length < 3)
                {
                    continue;
                }
                var powerInSegment = (CalculationResult) row.ItemArray[1];
                var powerWithUnit = powerInSegment.ValueWithUnit;
                sumPowerOfAllSegement = sumPowerOfAllSegement + powerWithUnit;
            }
            // For example, segments of 12 W and 6 W sum to 18 W, which the helper converts to a
            // current; that current is then rounded to three decimals.
            var result = CalculationHelper.ConvertPowerToCurrentFor24VModule(sumPowerOfAllSegement);
            return new CalculationResult(result.Round(3));
        }

        /// <summary>
        /// Uses the first Powermodule in the order GetModulesPluggedInRacks returns, so with
        /// several power modules only that first one sets the limit.
        /// </summary>
        private CalculationResult CalculateLoadPowerMax(Device device, ISolutionGraph solutionGraph)
        {
            var pluggedModules = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device).ToList();
            if (!pluggedModules.Any())
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Watt));
            }
            var powerModule = pluggedModules.FirstOrDefault(
                module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule"));
            if (null == powerModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Watt));
            }
            // Returns the power module's MaxSumCurrent property; a null property is passed on with
            // Warning status so the missing product data shows.
            var maxCurrent = ProductService.GetArticlePropertyValue(powerModule.Mlfb, "MaxSumCurrent");
            if (maxCurrent.IsNull)
            {
                return new CalculationResult(maxCurrent, CalculationStatus.Warning);
            }
            return new CalculationResult(maxCurrent);
        }

        /// <summary>
        /// The maximum input address space is the interface module's MaxAdressSpace property. No
        /// interface module gives a null bit value, and a null property gives Warning.
        /// </summary>
        private CalculationResult CalculateMaxAdressSpaceInput(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);
            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
            }
            var maxAdressSpace = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxAdressSpace");
            if (maxAdressSpace.IsNull)
            {
                return new CalculationResult(maxAdressSpace, CalculationStatus.Warning);
            }
            return new CalculationResult(maxAdressSpace);
        }

        /// <summary>
        /// Reads the same MaxAdressSpace property as the input limit, so both maxima report the
        /// same figure.
        /// </summary>
        private CalculationResult CalculateMaxAdressSpaceOutput(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);
            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
            }
            var maxAdressSpace = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxAdressSpace");
            if (maxAdressSpace.IsNull)
            {
                return new CalculationResult(maxAdressSpace, CalculationStatus.Warning);
            }
            return new CalculationResult(maxAdressSpace);
        }

        /// <summary>
        /// The maximum module count is the interface module's MaxModuleCountPerRack property, with
        /// the same null and Warning handling.
        /// </summary>
        private CalculationResult CalculateMaxModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);
            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
            }
            var maxModuleCount = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxModuleCountPerRack");
            if (maxModuleCount.IsNull)
            {
                return new CalculationResult(maxModuleCount, CalculationStatus.Warning);
            }
            return new CalculationResult(maxModuleCount);
        }

        /// <summary>
        /// Counts plugged modules whose article groups share none with NotForModuleCount. For
        /// example, a rack with an interface module, a power module and three modules in other
        /// groups counts 3.
        /// </summary>
        private CalculationResult CalculateModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return new CalculationResult(ValueWithUnit.Create(
                DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice).Count(
                    mod => !ProductService.GetArticleGroupNames(mod.Mlfb).Intersect(NotForModuleCount).Any()),
                Unit.Number));
        }

        private CalculationResult CalculatePowerLoss(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculatePowerLoss(currentDevice, solutionGraph, ProductService);
        }

        private CalculationResult CalculatePowerSegements(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculatePowerSegements(device, solutionGraph, ProductService, false);
        }

        /// <summary>
        /// Returns the last interface module found in the device's racks. The null-conditional
        /// gives null when the helper returns null, and LastOrDefault gives null for an empty
        /// collection.
        /// </summary>
        private Article GetInterfaceModule(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var interfaceModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(currentDevice,
                "Interfacemodule", solutionGraph, ProductService);
            return interfaceModules?.LastOrDefault();
        }

        /// <summary>
        /// Keys here are section names such as Limits.ModuleCount, not the .Current and .Max names
        /// used by CalculateAsResult.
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
                    return DetailedCalculationHelper.CalculateDetailedModulePowerLossWithPs(device, solutionGraph, ProductService);
                case "Limits.AdressSpace":
                    return DetailedCalculationHelper.CalculateDetailedAdressSpaceForEt200(device, solutionGraph, ProductService);
                case "Limist.PowerSegments":
                    return DetailedCalculationHelper.CalculateDetailedPowerSegments(device, solutionGraph, ProductService);
                case "Limits.CurrentConsumption":
                    return CalculationHelperDc24V.CalculateDetailedCurrentConsumptionForArticlesInRack(ProductService, solutionGraph, device);
            }
            // An unknown name yields an empty table, whereas CalculateAsResult throws.
            return new DataTable();
        }

        /// <summary>
        /// Each key must match the caller's string exactly, including its spelling, or the call
        /// ends in the exception below.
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
                case "Limist.PowerSegments":
                    return CalculatePowerSegements(device, solutionGraph);
                case "Limits.LoadPower.Current":
                    return CalculateLoadPowerCurrent(device, solutionGraph);
                case "Limits.LoadPower.Max":
                    return CalculateLoadPowerMax(device, solutionGraph);
                case "Limits.DeviceDimensionModules.Width":
                    return CalculateDeviceDimensionModulesWidth(device, solutionGraph);
                case "Limits.Weight.Current":
                    return CalculateDeviceWeight(device, solutionGraph);
                case "Limits.CurrentConsumption":
                    return CalculationHelperDc24V.CalculateCurrentConsumptionSummaryForArticlesInRack(
                        ProductService, solutionGraph, device);
            }
            throw new CalculationServiceException("Calculation ET 200Mp for " + valueName + " not possible!");
        }

        /// <summary>
        /// Delegated unchanged to CalculationHelperDc24V.CalculateCurrentConsumptionInRack.
        /// </summary>
        public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article,
            ISolutionGraph solutionGraph)
        {
            return CalculationHelperDc24V.CalculateCurrentConsumptionInRack(ProductService, solutionGraph, article);
        }
    }
}
