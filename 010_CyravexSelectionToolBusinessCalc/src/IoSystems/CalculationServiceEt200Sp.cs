/*
 * Computes limit values and detail tables for one device in a solution graph by reading the
 * modules plugged into its racks and looking up their article properties through the inherited
 * ProductService. CalculateAsResult and CalculateDetails turn a value name into a call to a
 * private calculator or a shared helper. The results are CalculationResult values or DataTables
 * whose cells are CalculationResult objects. Address space totals handle technology modules,
 * energy meters and other signal modules separately. Load groups are built by walking slots in
 * order and starting a new group at each infeeding base unit or 500V module, and the public static
 * IsFull methods reuse those groups to test whether an inserted module would exceed the group's
 * maximum sum current.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Calculation.Motion;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.IoSystems
{
    /// <summary>
    /// calculation service
    /// </summary>
    public class CalculationServiceEt200Sp : CalculationServiceBase
    {
        /// <summary>
        /// Fixed 2-byte input address space charged for each energy meter whenever an "ImBasic"
        /// module is plugged in the device, replacing the per-module helper value.
        /// </summary>
        private static readonly ValueWithUnit SpezialEnergyMeterAdressSpaceInput = ValueWithUnit.Create(2, Unit.Byte);
        /// <summary>
        /// Output counterpart of the fixed energy meter value, used under the same "ImBasic"
        /// condition.
        /// </summary>
        private static readonly ValueWithUnit SpezialEnergyMeterAdressSpaceOutput = ValueWithUnit.Create(2, Unit.Byte);
        /// <summary>
        /// Article groups whose modules get no row in the detailed module count table.
        /// </summary>
        private readonly List<string> _notPeripheryModules = new List<string> { "PowerSupply", "Interfacemodule" };

        /// <summary>
        /// Inclusive upper bound on the device's TemperatureMax. Together with horizontal mounting,
        /// it allows the larger "MaxSumCurrent500V" limit instead of "MinimumMaxSumCurrent500V".
        /// </summary>
        private static readonly ValueWithUnit MaxTemperatureForExtendedMaxSumCurrent500V = ValueWithUnit.Create(50, Unit.Degree);

        public CalculationServiceEt200Sp(IProductService productService) : base(productService)
        {
        }

        /// <summary>
        /// Sums the current input address space from three parts: plain signal modules, technology
        /// modules through their helper, and energy meters through GetEnergyMeterAdressSpaceInput.
        /// Modules in an input group add their NormalModuleInput value. Modules only in an output
        /// group add their own "AdressSpaceInput" property. Modules in neither group add nothing.
        /// </summary>
        private CalculationResult CalculateAdressSpaceInput(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var racks = DeviceHelper.GetRacks(solutionGraph, currentDevice).ToList();
            // racks.First() needs the device to have at least one rack, or it throws.
            var modules = RackHelper.GetPluggedModules(solutionGraph, racks.First()).ToList();
            // Only the first rack and, when present, the second rack are read. Modules in a third
            // or later rack do not count toward this total.
            if (racks.Count > 1)
            {
                modules = modules.Concat(RackHelper.GetPluggedModules(solutionGraph, racks.Skip(1).First())).ToList();
            }

            var signalInputModules = ArticleGroup.SignalInputModules.ToList();
            var signalOutputModules = ArticleGroup.SignalOutputModules.ToList();

            // Technology modules and energy meters are split off first so the Except chain keeps
            // them out of the per-module loop and they are not counted twice.
            var technologyModules = modules.Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "TechnologyModule")).ToList();
            var energyMeterModules = modules.Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "EnergyMeter")).ToList();
            var otherModules = modules.Except(technologyModules).Except(energyMeterModules);

            var energyMeterAdressSpace = GetEnergyMeterAdressSpaceInput(currentDevice, solutionGraph, energyMeterModules);

            // DefaultIfEmpty gives Sum one null bit element when no technology module is plugged.
            var technologyModulesAdressSpace = technologyModules.Select(module => AddressSpaceHelperEt200Sp.TechnologyModuleInput(ProductService, module))
                                                           .DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Bit)).Sum();

            ValueWithUnit result = ValueWithUnit.CreateNull(Unit.Bit);

            foreach (var module in otherModules)
            {
                var articleGroups = ProductService.GetArticleGroupNames(module.Mlfb).ToList();
                // A module that is in both an input and an output group takes only this branch, so
                // its NormalModuleInput value is used.
                if (articleGroups.Intersect(signalInputModules).Any())
                {
                    result += AddressSpaceHelperEt200Sp.NormalModuleInput(ProductService, module);
                }
                else if (articleGroups.Intersect(signalOutputModules).Any())
                {
                    result += ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceInput");
                }
            }

            // The three partial sums are combined only once at the end. This lets each part start
            // from its own null bit value.
            result = result + technologyModulesAdressSpace + energyMeterAdressSpace;

            return new CalculationResult(result);
        }

        /// <summary>
        /// Output counterpart of CalculateAdressSpaceInput. It collects modules from all racks
        /// through SolutionProductHelper instead of only the first two. It routes technology
        /// modules through CalculateTechnologyModuleAddressSpace instead of a per-module helper.
        /// </summary>
        private CalculationResult CalculateAdressSpaceOutput(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var signalInputModules = ArticleGroup.SignalInputModules.ToList();
            var signalOutputModules = ArticleGroup.SignalOutputModules.ToList();
            // Interface modules become candidates here. They only add address space if they also
            // belong to an input or output group in the loop below.
            var signalInterfaceModules = new List<string> { "Interfacemodule" }.ToList();
            var signalModules = signalInputModules.Concat(signalOutputModules).Concat(signalInterfaceModules).ToList();

            var usedModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> { "TechnologyModule" }, solutionGraph, ProductService).ToList();
            var energyMeterModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> { "EnergyMeter" }, solutionGraph, ProductService).ToList();

            var technologyModulesAdressSpace = ValueWithUnit.CreateNull(Unit.Bit);

            // The technology sum is computed only when at least one technology module is plugged.
            // Otherwise it stays a null bit value.
            if (usedModules.Any())
            {
                technologyModulesAdressSpace = CalculateTechnologyModuleAddressSpace(usedModules);
            }

            var energyMeterAdressSpace = GetEnergyMeterAdressSpaceOutput(currentDevice, solutionGraph, energyMeterModules);

            // Technology modules and energy meters are removed again so that their separately
            // computed address space is not added a second time.
            var ioModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, signalModules, solutionGraph, ProductService)
                                                 .Except(usedModules).Except(energyMeterModules);

            var result = ValueWithUnit.CreateNull(Unit.Bit);

            foreach (var module in ioModules)
            {
                var articleGroups = ProductService.GetArticleGroupNames(module.Mlfb).ToList();
                // Output is tested first, so a module in both groups adds its NormalModuleOutput
                // value. An input-only module adds its own "AdressSpaceOutput" property.
                if (articleGroups.Intersect(signalOutputModules).Any())
                {
                    result += AddressSpaceHelperEt200Sp.NormalModuleOutput(ProductService, module);
                }
                else if (articleGroups.Intersect(signalInputModules).Any())
                {
                    result += ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceOutput");
                }
            }

            result = result + technologyModulesAdressSpace + energyMeterAdressSpace;

            return new CalculationResult(result);
        }

        /// <summary>
        /// calculates the given value in solution Graph
        /// </summary>
        /// <param name="valueName"></param>
        /// <param name="device"></param>
        /// <param name="solutionGraph"></param>
        /// <returns></returns>
        public override CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            // Each value name maps to exactly one calculator. Most limits come as a ".Current" and
            // ".Max" pair computed independently.
            switch(valueName)
            {
                case "Limits.ModuleCount.Current":
                    return CalculateModuleCount(device, solutionGraph);

                case "Limits.ModuleCount.Max":
                    return CalculateMaxModuleCount(device, solutionGraph);

                case "Limits.ReferenceDataAdressSpace.Current":
                    return CalculateReferenceDataAdressSpace();

                case "Limits.ReferenceDataAdressSpace.Max":
                    return CalculateMaxReferenceDataAdressSpace(device, solutionGraph);

                case "Limits.BackplaneBusWidth.Current":
                    return CalculateBackplaneBusWidth(device, solutionGraph);

                case "Limits.BackplaneBusWidth.Max":
                    return CalculateMaxBackplaneBusWidth(device, solutionGraph);

                case "Limits.DeviceDimension.Width":
                    return CalculateDeviceDimensionWidth(device, solutionGraph);

                case "Limits.DeviceDimensionModules.Width":
                    return CalculateDeviceDimensionModuleWidth(device, solutionGraph);

                case "Limits.DeviceDimension.Height":
                    return CalculateDeviceDimensionHeight(device, solutionGraph);

                case "Limits.DeviceDimension.Depth":
                    return CalculateDeviceDimensionDepth(device, solutionGraph);

                case "Limits.DataUpdateTime.Current":
                    return CalculateDataUpdateTime();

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

                case "Limits.LoadGroupCurrent":
                    return CalculateLoadGroupCurrent(device, solutionGraph);

                case "Limits.LoadGroupCurrent500V":
                    return CalculateLoadGroup500V(device, solutionGraph);

                case "Limits.InputOutputSignals":
                    return CalculateInputOutputSignals(device, solutionGraph);

                case "Limits.MotionCpuLoad":
                    return CalculateMotionCpuLoadSum(device, solutionGraph);

                case "Limits.MotionProcessingTime.Typic":
                    return CalculateMotionProcessingTime(device, solutionGraph);

                case "Limits.CurrentConsumption":
                    // Current consumption is summed by the shared 24 V helper over the articles in
                    // the device's racks.
                    return CalculationHelperDc24V.CalculateCurrentConsumptionSummaryForArticlesInRack(ProductService, solutionGraph, device);

                case "Limits.SafetyReactionTime.Max":
                    return CalculateSafetyReactionTime(device, solutionGraph);
                // An unknown value name throws here, while CalculateDetails returns an empty
                // DataTable for unknown names.
                default:
                    throw new CalculationServiceException("Calculation ET 200Sp for " + valueName + " not possible!");
            }
        }

        /// <summary>
        /// Sums the "Width" property, in meters, of every module plugged in the device's racks
        /// except interface modules.
        /// </summary>
        private CalculationResult CalculateBackplaneBusWidth(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice)
                    .Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule") == false)
                    .Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Width")), Unit.Meter);
        }

        public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
        {
            // The rack-based consumption of the article is passed through CalculateNormalFromMax
            // before it is returned.
            return CalculationHelperDc24V.CalculateNormalFromMax(CalculationHelperDc24V.CalculateCurrentConsumptionInRack(ProductService, solutionGraph, article));
        }

        private static CalculationResult CalculateDataUpdateTime()
        {
            // A constant 1 ms, regardless of the device or its modules.
            return new CalculationResult(ValueWithUnit.Create(1, Unit.MilliSecond));
        }

        /// <summary>
        /// Builds one row per signal, interface or technology module across the device's ordered
        /// racks. Each row holds order number, slot, current and maximum input space, and current
        /// and maximum output space. Current cells get Warning status when neither "AdressSpace"
        /// nor the direction-specific property exists. They hold a null string when the module has
        /// no relevant value for that direction.
        /// </summary>
        private DataTable CalculateDetailedAdressSpace(Device device, ISolutionGraph solutionGraph)
        {
            var racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);

            var columns = new[]
                              {
                                    "Limits.OrderNumber", 
                                    "MDC.CO.Slot", 
                                    "Limits.AdressSpaceIn.Current", 
                                    "Limits.AdressSpaceIn.Max", 
                                    "Limits.AdressSpaceOut.Current", 
                                    "Limits.AdressSpaceOut.Max"
                                };
            var result = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length, columns);
            // A rack name is appended to the slot text only when the device has more than one
            // rack. For example, slot 3 in rack "R1" becomes "3(R1)".
            var appendRack = racks.Count > 1;

            foreach (var rack in racks)
            {
                var modules = RackHelper.GetPluggedModules(solutionGraph, rack).ToList();
                // A module qualifies for a row when any of its article groups is a signal module
                // group, "Interfacemodule" or "TechnologyModule".
                var articleGroups = ArticleGroup.SignalModules.Concat(new List<string> { "Interfacemodule", "TechnologyModule" });
                foreach (var module in modules)
                {
                    var currentArticleGroups = ProductService.GetArticleGroupNames(module.Mlfb).ToList();
                    if (articleGroups.ToList().Intersect(currentArticleGroups).Any())
                    {
                        // The Complete flags drive the cell status (Ok or Warning). The Relevant
                        // flags decide whether the cell shows the accumulated value or a null
                        // string.
                        var isInputComplete = true;
                        var isOutputComplete = true;
                        var isInputRelevant = false;
                        var isOutputRelevant = false;
                        var inputValue = ValueWithUnit.CreateNull(Unit.Bit);
                        var outputValue = ValueWithUnit.CreateNull(Unit.Bit);

                        // Technology values are added first. A technology module that is also in a
                        // signal group accumulates both contributions.
                        if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "TechnologyModule"))
                        {
                            inputValue += AddressSpaceHelperEt200Sp.TechnologyModuleInput(ProductService, module);
                            outputValue += AddressSpaceHelperEt200Sp.TechnologyModuleOutput(ProductService, module);
                            isInputRelevant = true;
                            isOutputRelevant = true;
                        }

                        // "Interfacemodule" is added to both lists, so an interface module is
                        // handled as both an input and an output module.
                        var inputArticleGroups = ArticleGroup.SignalInputModules.Concat(new List<string> { "Interfacemodule" });
                        var outputArticleGroups = ArticleGroup.SignalOutputModules.Concat(new List<string> { "Interfacemodule" });

                        if (currentArticleGroups.Intersect(inputArticleGroups).Any())
                        {
                            var adressSpaceValue = ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpace");
                            var adressSpaceInputValue = ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceInput");
                            // Data counts as incomplete only when both properties are missing. One
                            // of the two is enough to keep status Ok.
                            if (adressSpaceValue == null && null == adressSpaceInputValue)
                            {
                                isInputComplete = false;
                            }
                            inputValue += AddressSpaceHelperEt200Sp.NormalModuleInput(ProductService, module);
                            isInputRelevant = true;

                            // For an input-only module, the output cell takes its own
                            // "AdressSpaceOutput" property, which mirrors the totals in
                            // CalculateAdressSpaceOutput.
                            if (currentArticleGroups.Intersect(outputArticleGroups).Any() == false)
                            {
                                outputValue += ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceOutput");
                                isOutputRelevant = true;
                            }
                        }

                        if (currentArticleGroups.Intersect(outputArticleGroups).Any())
                        {
                            var adressSpaceValue = ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpace");
                            var adressSpaceOutputValue = ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceOutput");

                            if (adressSpaceValue == null && adressSpaceOutputValue == null)
                            {
                                isOutputComplete = false;
                            }
                            outputValue += AddressSpaceHelperEt200Sp.NormalModuleOutput(ProductService, module);
                            isOutputRelevant = true;

                            // For an output-only module, the input cell takes its own
                            // "AdressSpaceInput" property.
                            if (currentArticleGroups.Intersect(inputArticleGroups).Any() == false)
                            {
                                inputValue += ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceInput");
                                isInputRelevant = true;
                            }
                        }

                        // Energy meter values are assigned, not added, so they replace anything
                        // accumulated above. The "ImBasic" check looks only at the modules of the
                        // current rack, while GetEnergyMeterAdressSpaceInput and
                        // GetEnergyMeterAdressSpaceOutput search the whole device.
                        if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "EnergyMeter"))
                        {
                            if (modules.FirstOrDefault(moduleItem => ProductService.IsMemberOfArticleGroup(moduleItem.Mlfb, "ImBasic")) == null)
                            {
                                inputValue = AddressSpaceHelperEt200Sp.EnergyMeterModuleInput(ProductService, module);
                                outputValue = AddressSpaceHelperEt200Sp.EnergyMeterModuleOutput(ProductService, module);
                            }
                            else
                            {
                                inputValue = SpezialEnergyMeterAdressSpaceInput;
                                outputValue = SpezialEnergyMeterAdressSpaceOutput;
                            }
                            isInputRelevant = true;
                            isOutputRelevant = true;
                        }

                        var moduleSlot = ArticleHelper.GetSlot(solutionGraph, module).SlotPositionInRack.ToString(CultureInfo.InvariantCulture);

                        if (appendRack)
                        {
                            moduleSlot += rack.Name != null ? '(' + rack.Name + ')' : string.Empty;
                        }

                        // Maximum values are filled only for interface modules. Every other module
                        // gets null bit values in both max columns.
                        var maxAdressSpaceValues = GetMaxAdressSpaceInputOutput(module.Mlfb);
                        var extensionValue = ValueWithUnit.CreateNull(Unit.Bit);

                        // On a multi-rack device, a module that is a Cpu but not an OpenController
                        // adds its "MaxAddressSpaceExtension" to both maximum columns.
                        if (racks.Count > 1 && ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu") &&
                            ProductService.IsMemberOfArticleGroup(module.Mlfb, "OpenController") == false)
                        {
                            extensionValue += ProductService.GetArticlePropertyValue(module.Mlfb, "MaxAddressSpaceExtension");
                        }

                        var orderNumber = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
                        var slot = new CalculationResult(ValueWithUnit.Create(moduleSlot, Unit.String));
                        var currentAddressSpaceInput = isInputRelevant ? new CalculationResult(inputValue, isInputComplete ? CalculationStatus.Ok : CalculationStatus.Warning)
                                                                    : new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                        var maxAddressSpaceInput = new CalculationResult(maxAdressSpaceValues.Item1 + extensionValue);

                        var currentAddressSpaceOutput = isOutputRelevant ? new CalculationResult(outputValue, isOutputComplete ? CalculationStatus.Ok : CalculationStatus.Warning)
                                                                    : new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                        var maxAddressSpaceOutput = new CalculationResult(maxAdressSpaceValues.Item2 + extensionValue);

                        // Values must be added in the same order as the columns declared above.
                        result.Rows.Add(orderNumber, slot, currentAddressSpaceInput, maxAddressSpaceInput, currentAddressSpaceOutput, maxAddressSpaceOutput);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Lists every module of every 24 V load group with its slot position, its group number in
        /// the count column and its current. The max column is a null string, because the limit per
        /// group is shown by CalculateLoadGroupCurrent.
        /// </summary>
        private DataTable CalculateDetailedGroupCurrent(Device device, ISolutionGraph solutionGraph)
        {
            var columns = new[]
                              {
                                    "Limits.OrderNumber", 
                                    "MDC.CO.Slot", 
                                    "Limits.LoadGroupTable.Count",
                                    "Limits.LoadGroupTable.Current",
                                    "Limits.LoadGroupTable.Max"
                                };

            var result = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length, columns);

            var loadGroups = GetLoadGroups(device, solutionGraph, ProductService).ToList();

            // No load group gives a table that has columns but no rows.
            if (loadGroups.Count <= 0)
            {
                return result;
            }

            foreach (var loadGroup in loadGroups)
            {
                foreach (var module in loadGroup.Modules.ToList())
                {
                    var moduleSlot = ArticleHelper.GetSlot(solutionGraph, module).SlotPositionInRack.ToString(CultureInfo.InvariantCulture);

                    var moduleCurrent = ValueWithUnit.CreateNull(Unit.Ampere);
                    bool isDataComplete = true;

                    // A non-relay module's current is its own "SumCurrent" setting, parsed as
                    // ampere, plus the article's "CurrentConsumtion". A relay output module uses
                    // "RelayCurrentConsumption" instead.
                    if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "DigitalOutputRelay") == false)
                    {
                        var currentSum = ValueWithUnit.Create(module.Properties.GetKeyValue("SumCurrent") as string, Unit.Ampere);
                        var currentUsage = ProductService.GetArticlePropertyValue(module.Mlfb, "CurrentConsumtion");

                        // Data is incomplete only when both the setting and the consumption
                        // property are missing.
                        if (null == currentSum && null == currentUsage)
                        {
                            isDataComplete = false;
                        }

                        moduleCurrent += currentSum;
                        moduleCurrent += currentUsage;
                    }
                    else
                    {
                        var relayCurrent = ProductService.GetArticlePropertyValue(module.Mlfb, "RelayCurrentConsumption");
                        if (null == relayCurrent)
                        {
                            isDataComplete = false;
                        }
                        moduleCurrent += relayCurrent;
                    }

                    var articleGroups = ProductService.GetArticleGroupNames(module.Mlfb).ToList();
                    var orderNumber = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
                    var slot = new CalculationResult(ValueWithUnit.Create(moduleSlot, Unit.String));
                    var count = new CalculationResult(ValueWithUnit.Create(loadGroup.Count, Unit.Number));
                    // CalculateModuleCurrent blanks the value for 230V non-relay modules and for
                    // incomplete data.
                    var current = CalculateModuleCurrent(isDataComplete, moduleCurrent.AsUnit(Unit.Ampere), articleGroups);
                    var max = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                    result.Rows.Add(orderNumber, slot, count, current, max);
                }
            }

            return result;
        }

        /// <summary>
        /// Lists every module of every 500V load group. Unlike the 24 V table, the slot column
        /// shows the slot Name, and the current comes only from the module's "SumCurrent500V"
        /// setting with status always Ok.
        /// </summary>
        private DataTable CalculateDetailedGroupCurrent500V(Device device, ISolutionGraph solutionGraph)
        {
            var columns = new[]
                              {
                                    "Limits.OrderNumber", 
                                    "MDC.CO.Slot", 
                                    "Limits.LoadGroupTable.Count",
                                    "Limits.LoadGroupTable.Current",
                                    "Limits.LoadGroupTable.Max"
                                };

            var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length, columns);

            var loadGroups = GetLoadGroups500V(device, solutionGraph, ProductService).ToList();

            // No 500V group gives a table that has columns but no rows.
            if (loadGroups.Count <= 0)
            {
                return dataTable;
            }

            foreach (var loadGroup in loadGroups)
            {
                foreach (var module in loadGroup.Modules.ToList())
                {
                    var moduleSlot = ArticleHelper.GetSlot(solutionGraph, module).Name;
                    var current = ValueWithUnit.Create(module.Properties.GetKeyValue("SumCurrent500V") as string, Unit.Ampere);

                    var orderNumber = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
                    var slot = new CalculationResult(ValueWithUnit.Create(moduleSlot, Unit.String));
                    var count = new CalculationResult(ValueWithUnit.Create(loadGroup.Count, Unit.Number));
                    var sumCurrent = new CalculationResult(current.AsUnit(Unit.Ampere), CalculationStatus.Ok);
                    var max = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                    dataTable.Rows.Add(orderNumber, slot, count, sumCurrent, max);
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Starts from the shared detailed dimension table. When an interface module is plugged, it
        /// merges in one extra row for the fixed article number "6ES7193-6PA00-0AA0" with that
        /// article's height, width and depth.
        /// </summary>
        private DataTable CalculateDetailedModuleDimensions(Device device, ISolutionGraph solutionGraph)
        {
            var result = DetailedCalculationHelper.CalculateDetailedModuleDimensions(device, solutionGraph, ProductService);

            // Only the first non-extension rack is searched, through GetPluggedModules.
            var interfaceModule = GetPluggedModules(device, solutionGraph).ToList().FirstOrDefault(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"));

            if (null == interfaceModule)
            {
                return result;
            }

            var columns = new[]
                              {
                                    "Limits.OrderNumber", 
                                    "MDC.CO.Slot", 
                                    "Limits.DeviceDimension.Height", 
                                    "Limits.DeviceDimensionModules.Width", 
                                    "Limits.DeviceDimension.Depth", 
                                    "Limits.DeviceDimension.Width"
                                };
            var table = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length, columns);
            var height = ProductService.GetArticlePropertyValue("6ES7193-6PA00-0AA0", "Height");
            var width = ProductService.GetArticlePropertyValue("6ES7193-6PA00-0AA0", "Width");
            var depth = ProductService.GetArticlePropertyValue("6ES7193-6PA00-0AA0", "Depth");
            // ExtendedCalculationResult links the order number cell to the plugged interface
            // module.
            var orderNumber = new ExtendedCalculationResult(ValueWithUnit.Create("6ES7193-6PA00-0AA0", Unit.String), interfaceModule);
            var extension = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
            // A missing height or width marks its cell Warning. Depth keeps the default status
            // even when missing.
            var heightColumn = new CalculationResult(height, height == null ? CalculationStatus.Warning : CalculationStatus.Ok);
            var widthColumn = new CalculationResult(width, width == null ? CalculationStatus.Warning : CalculationStatus.Ok);
            var depthColumn = new CalculationResult(depth);
            var maxValue = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

            table.Rows.Add(orderNumber, extension, heightColumn, widthColumn, depthColumn, maxValue);
            // Merge adds the extra row to the helper's table, which it matches by column name.
            result.Merge(table);

            return result;
        }

        /// <summary>
        /// Maps a value name to the calculator of its detail table. An unknown name yields an empty
        /// DataTable instead of an exception.
        /// </summary>
        public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            switch(valueName)
            {
                case "Limits.ModuleCount":
                    return CalculateDetailsModuleCount(device, solutionGraph);

                case "Limits.DeviceDimension":
                    return CalculateDetailedModuleDimensions(device, solutionGraph);

                case "Limits.InputOutputSignals":
                    return DetailedCalculationHelper.CalculateDetailedDigitalAnalogInputOutput(device, solutionGraph, ProductService);

                case "Limits.PowerLoss":
                    return DetailedCalculationHelper.CalculateDetailedModulePowerLoss(device, solutionGraph, ProductService);

                case "Limits.AdressSpace":
                    return CalculateDetailedAdressSpace(device, solutionGraph);

                case "Limist.PowerSegments":
                    return DetailedCalculationHelper.CalculateDetailedPowerSegments(device, solutionGraph, ProductService);

                case "Limits.Weight":
                    return DetailedCalculationHelper.CalculateDetailedModuleWeight(device, solutionGraph, ProductService);

                case "Limits.BackplaneBusWidth":
                    return DetailedCalculationHelper.CalculateDetailedBackplaneBusWidth(device, solutionGraph, ProductService);

                case "Limits.LoadGroupCurrent":
                    return CalculateDetailedGroupCurrent(device, solutionGraph);

                case "Limits.LoadGroupCurrent500V":
                    return CalculateDetailedGroupCurrent500V(device, solutionGraph);

                case "Limits.CurrentConsumption":
                    return CalculationHelperDc24V.CalculateDetailedCurrentConsumptionForArticlesInRack(ProductService, solutionGraph, device);

                case "Limits.MotionCpuLoad":
                    return MotionCalculationHelper.CalculateDetailedMotionCpuLoad(ProductService, solutionGraph, device);

                case "Limits.SafetyReactionTime.Max":
                    return CalculationHelperSafetyReactionTime.CalculateDetailedLimits(solutionGraph, device);

                default:
                    return new DataTable();
            }
        }

        /// <summary>
        /// One row per plugged module that is not a power supply or interface module. Each row
        /// counts 1, and the max column holds a null string.
        /// </summary>
        private DataTable CalculateDetailsModuleCount(Device device, ISolutionGraph solutionGraph)
        {
            var racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);
            var columns = new[]
                              {
                                    "Limits.OrderNumber", 
                                    "MDC.CO.Slot", 
                                    "Limits.ModuleCount.Current", 
                                    "Limits.ModuleCount.Max"
                                };
            var result = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length, columns);
            var appendRack = racks.Count > 1;

            foreach (var rack in racks)
            {
                foreach (var module in RackHelper.GetPluggedModules(solutionGraph, rack))
                {
                    // The _notPeripheryModules list is compared with all of the module's article
                    // groups, so membership in any one of them excludes the module.
                    if (ProductService.GetArticleGroupNames(module.Mlfb).Intersect(_notPeripheryModules).Any() == false)
                    {
                        var moduleSlot = ArticleHelper.GetSlot(solutionGraph, module).SlotPositionInRack.ToString(CultureInfo.InvariantCulture);

                        if (appendRack)
                        {
                            moduleSlot += rack.Name != null ? '(' + rack.Name + ')' : string.Empty;
                        }

                        var orderNumber = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
                        var slot = new CalculationResult(ValueWithUnit.Create(moduleSlot, Unit.String));
                        var current = new CalculationResult(ValueWithUnit.Create(1, Unit.Number));
                        var max = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                        result.Rows.Add(orderNumber, slot, current, max);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads only the modules of the first non-extension rack. An empty rack gives a null meter
        /// value. Missing "Depth" values are filtered out before CalculateDimensionInDouble
        /// combines the rest.
        /// </summary>
        private CalculationResult CalculateDeviceDimensionDepth(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var modules = GetPluggedModules(currentDevice, solutionGraph).ToList();

            if (!modules.Any())
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
            }

            var depths = modules.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Depth")).Where(depth => depth != null);

            return CalculationHelper.CalculateDimensionInDouble(depths);
        }

        /// <summary>
        /// Takes the largest per-module height from CalculateModuleHeight, and any Warning from a
        /// module carries over to the result. The start value is 0 m, so a device with no modules
        /// gives 0 m rather than a null value. Example: heights 0.117 m and 0.141 m give 0.141 m.
        /// </summary>
        private CalculationResult CalculateDeviceDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var modules = GetPluggedModules(currentDevice, solutionGraph);
            var maxHeight = ValueWithUnit.Create("0", Unit.Meter);
            var calculationStatus = CalculationStatus.Ok;
            foreach (var module in modules)
            {
                var moduleHeight = CalculateModuleHeight(solutionGraph, module);
                if (moduleHeight.Item1 > maxHeight)
                {
                    maxHeight = moduleHeight.Item1;
                }

                if (moduleHeight.Item2 == CalculationStatus.Warning)
                {
                    calculationStatus = CalculationStatus.Warning;
                }
            }
            return new CalculationResult(maxHeight, calculationStatus);
        }

        /// <summary>
        /// Reads "HeighWithReferenceLabel" for the given article. A null value is still returned,
        /// but with Warning status. A null article throws ArgumentNullException.
        /// </summary>
        private CalculationResult CalculateDeviceDimensionHeightWithReferenceLabel(Article currentArticle)
        {
            if (null == currentArticle)
            {
                throw new ArgumentNullException(nameof(currentArticle));
            }

            var height = ProductService.GetArticlePropertyValue(currentArticle.Mlfb, "HeighWithReferenceLabel");
            if (height.IsNull)
            {
                return new CalculationResult(height, CalculationStatus.Warning);
            }

            return new CalculationResult(height);
        }

        /// <summary>
        /// Sums the "Width" of the modules in the first non-extension rack. When that sum is
        /// positive and an interface module is plugged, it adds the width of article
        /// "6ES7193-6PA00-0AA0". Example: 0.015 m + 0.015 m + 0.05 m = 0.08 m, plus that article's
        /// width.
        /// </summary>
        private CalculationResult CalculateDeviceDimensionModuleWidth(Device device, ISolutionGraph solutionGraph)
        {
            var modules = GetPluggedModules(device, solutionGraph).ToList();

            if (!modules.Any())
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
            }

            var deviceDimensionModuleWidth
                = CalculationHelper.CalculateTotalSumFromPropertiesInDouble(modules.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Width")), 
                                                                            Unit.Meter);

            var width = deviceDimensionModuleWidth.ValueWithUnit;

            // A total that is zero or not greater than zero is returned unchanged, without the
            // extra article width.
            if (!(width > ValueWithUnit.Create(0, Unit.Meter)))
            {
                return deviceDimensionModuleWidth;
            }

            var isInterfaceModulePlugged = modules.Any(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"));

            if (isInterfaceModulePlugged == false)
            {
                return deviceDimensionModuleWidth;
            }

            var serverModuleWidth = ProductService.GetArticlePropertyValue("6ES7193-6PA00-0AA0", "Width");

            if (!serverModuleWidth.IsNull)
            {
                width += serverModuleWidth;
            }
            else
            {
                // A missing width for the fixed article is treated as an error and throws, instead
                // of returning a warning.
                throw new CalculationServiceException("Width not found in DataBase for ServerModule MLFB=6ES7193-6PA00-0AA0");
            }

            // The status of the module sum is kept, so a Warning from missing module widths
            // survives the added width.
            return new CalculationResult(width, deviceDimensionModuleWidth.Status);
        }

        private CalculationResult CalculateDeviceDimensionWidth(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDeviceDimensionWidth(currentDevice, solutionGraph, ProductService);
        }

        private CalculationResult CalculateInputOutputSignals(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateInputOutputSignals(device, solutionGraph, ProductService);
        }

        /// <summary>
        /// Builds a 500V table with one row per group: group number, slot name of the supplying
        /// module, summed current and maximum current. The limit key is chosen once per device
        /// through CanUseExtendedMaxSumCurrent500V. Without groups, the result is a single advice
        /// column holding one null row.
        /// </summary>
        private CalculationResult CalculateLoadGroup500V(Device device, ISolutionGraph solutionGraph)
        {
            var entries = new DataTable();
            var loadGroupModules = GetLoadGroups500V(device, solutionGraph, ProductService).ToList();
            var canUseExtendedMaxSumCurrent = CanUseExtendedMaxSumCurrent500V(device);
            if (loadGroupModules.Count > 0)
            {
                entries.Columns.Add(new DataColumn("Limits.LoadGroupTable.Count", typeof(CalculationResult)));
                entries.Columns.Add(new DataColumn("MDC.CO.Slot", typeof(CalculationResult)));
                entries.Columns.Add(new DataColumn("Limits.LoadGroupTable.Current", typeof(CalculationResult)));
                entries.Columns.Add(new DataColumn("Limits.LoadGroupTable.Max", typeof(CalculationResult)));

                foreach (var loadGroup in loadGroupModules)
                {
                    // Each module's "SumCurrent500V" setting is read as a string, converted to
                    // ampere and summed. The helper's status is passed on to the current cell.
                    var current = CalculationHelper
                        .CalculateTotalSumFromPropertiesInDouble(
                        loadGroup.Modules.ToList().Select(module => module.Properties.GetKeyValue("SumCurrent500V") as string).ToValueWithUnits(Unit.Ampere), Unit.Ampere);

                    var currentCalculationResult
                        = new CalculationResult(current.ValueWithUnit.AsUnit(Unit.Ampere), current.Status);

                    var moduleWithSupply = loadGroup.ModuleWithSupply;
                    // The limit comes from the module that starts the group, the one whose base
                    // unit supplies 500V.
                    var maxCurrent = GetMaxSumCurrent500V(moduleWithSupply.Mlfb, canUseExtendedMaxSumCurrent);
                    var slot = ArticleHelper.GetSlot(solutionGraph, moduleWithSupply).Name;

                    entries.Rows.Add(new CalculationResult(ValueWithUnit.Create(loadGroup.Count, Unit.Number)),
                                     new CalculationResult(ValueWithUnit.Create(slot, Unit.String)),
                                     currentCalculationResult,
                                     new CalculationResult(maxCurrent.AsUnit(Unit.Ampere), CalculationStatus.Ok));
                }
            }
            else
            {
                entries.Columns.Add(new DataColumn("Limits.LoadGroupTable.AdviceNoLoadGroup", typeof(CalculationResult)));
                entries.Rows.Add(new CalculationResult(ValueWithUnit.CreateNull(Unit.String)));
            }

            return new CalculationResult(entries);
        }

        /// <summary>
        /// Berechnet für den gegebenen Stromgruppen-fähigen Artikel, den maximalen Stromfluss im Inhalt der Stromgruppe.
        /// Der Inhalt der Stromgruppe wird durch das als <paramref name="nextModule"/> gegebene Modul erweitert.
        /// Anschließend wird geprüft ob der Maximale Grenzwert im Inhalt der Stromgruppe überschritten wird.
        /// </summary>
        /// <param name="currentDevice">das aktuelle Device</param>
        /// <param name="solutionGraph">Graph mit allen Komponenten der Lösung</param>
        /// <param name="nextModule">das eingefügte Modul</param>
        /// <param name="productService">ProductService</param>
        public static bool CalculateLoadGroup500VIsFull(Device currentDevice, ISolutionGraph solutionGraph, Module nextModule, IProductService productService)
        {
            // Checks only the last 500V group. Having no group counts as full (true), and a group
            // with no modules counts as not full. The limit is read from the group's first module.
            // The sum uses the article property "SumCurrent500V" of each module, not the module
            // setting read by the tables.
            var loadGroupModules = GetLoadGroups500V(currentDevice, solutionGraph, productService).ToList();
            if (loadGroupModules.Count == 0)
            {
                return true;
            }
            var group = loadGroupModules[loadGroupModules.Count - 1];
            var module = group.Modules.FirstOrDefault();
            if (null == module)
            {
                return false;
            }
            var modulesList = group.Modules.ToList().Concat(nextModule).ToList();
            var maxSum = CalculateMaxSumCurrent500V(productService, currentDevice, module.Mlfb);
            // The comparison is strict. With a limit of 10 A, a group at 6 A plus an inserted 4 A
            // gives exactly 10 A and returns false.
            return CalculateSumCurrent500V(productService, modulesList) > maxSum; 
        }

        /// <summary>
        /// Builds one row per 24 V load group: group number, base unit slot name, total current and
        /// "MaxSumCurrent" of the base unit. The table gets Warning status when any group has a
        /// non-relay module without current data. No groups gives the advice table from
        /// CreateEmptyLoadGroupsTable.
        /// </summary>
        private CalculationResult CalculateLoadGroupCurrent(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var loadGroups = GetLoadGroups(currentDevice, solutionGraph, ProductService).ToList();

            if (loadGroups.Count <= 0)
            {
                return CreateEmptyLoadGroupsTable();
            }

            var isAllDataComplete = true;
            var table = new DataTable();
            table.Columns.Add(new DataColumn("Limits.LoadGroupTable.Count", typeof(CalculationResult)));
            table.Columns.Add(new DataColumn("MDC.CO.Slot", typeof(CalculationResult)));
            table.Columns.Add(new DataColumn("Limits.LoadGroupTable.Current", typeof(CalculationResult)));
            table.Columns.Add(new DataColumn("Limits.LoadGroupTable.Max", typeof(CalculationResult)));

            foreach (var loadGroup in loadGroups)
            {
                var modules = loadGroup.Modules.ToList().Where(module =>
                {
                    var articleGroups = ProductService.GetArticleGroupNames(module.Mlfb).ToList();
                    // Modules that support up to 230V and are not relay outputs are left out of
                    // the group's current and out of the completeness check.
                    if (articleGroups.Contains("SupportsVoltageUpTo230V") && !articleGroups.Contains("DigitalOutputRelay"))
                    {
                        return false;
                    }
                    return true;
                }).ToList();

                // The &= operator keeps the flag false once any group fails the check.
                isAllDataComplete &= CheckIfNoRelaysModulesPropertiesAreComplete(modules);

                // The total combines the sum currents and the consumption of the filtered modules,
                // through CalculateTotalCurrent.
                var current = CalculateTotalCurrent(ProductService, modules).AsUnit(Unit.Ampere);
                var maxCurrent = CalculateMaxSumCurrent(ProductService, loadGroup.BaseUnit.Mlfb).AsUnit(Unit.Ampere);
                var slot = ArticleHelper.GetSlot(solutionGraph, loadGroup.BaseUnit).Name;

                table.Rows.Add(new CalculationResult(ValueWithUnit.Create((double)loadGroup.Count, Unit.Number)),
                               new CalculationResult(ValueWithUnit.Create(slot, Unit.String)),
                               new CalculationResult(current),
                               new CalculationResult(maxCurrent));
            }

            var calculationStatus = isAllDataComplete ? CalculationStatus.Ok : CalculationStatus.Warning;
            return new CalculationResult(table, calculationStatus);
        }

        /// <summary>
        /// Berechnet für den gegebenen Stromgruppen-fähigen Artikel, den maximalen Stromfluss im Inhalt der Stromgruppe.
        /// Der Inhalt der Stromgruppe wird durch das als <paramref name="nextModule"/> gegebene Modul erweitert.
        /// Anschließend wird geprüft ob der Maximale Grenzwert im Inhalt der Stromgruppe überschritten wird.
        /// </summary>
        /// <param name="currentDevice">das aktuelle Device</param>
        /// <param name="solutionGraph">Graph mit allen Komponenten der Lösung</param>
        /// <param name="nextModule">das eingefügte Modul</param>
        /// <param name="productService">ProductService</param>
        public static bool CalculateLoadGroupIsFull(Device currentDevice, ISolutionGraph solutionGraph, Module nextModule, IProductService productService)
        {
            // Tests only the last 24 V load group. Having no group counts as full. The inserted
            // module is appended to that group's modules, and the total is compared with the base
            // unit's "MaxSumCurrent".
            var loadGroups = GetLoadGroups(currentDevice, solutionGraph, productService).ToList();
            if (loadGroups.Count == 0)
            {
                return true;
            }

            var group = loadGroups[loadGroups.Count - 1];

            var modulesList = group.Modules.ToList();

            string bu = group.BaseUnit.Mlfb;

            var currentModulesList = modulesList.Concat(nextModule).ToList();
            var maxValue = CalculateMaxSumCurrent(productService, bu);
            return LoadGroupIsFull(productService, currentModulesList, maxValue);
        }

        /// <summary>
        /// Berechnet für den gegebenen Stromgruppen-fähigen Artikel, den maximalen Stromfluss im Inhalt der Stromgruppe.
        /// Der Inhalt der Stromgruppe wird durch die als <paramref name="nextModuleMlfb"/> gegebene Artikelnummer erweitert.
        /// Anschließend wird geprüft ob der Maximale Grenzwert im Inhalt der Stromgruppe überschritten wird.
        /// </summary>
        /// <param name="currentDevice">das aktuelle Device</param>
        /// <param name="solutionGraph">Graph mit allen Komponenten der Lösung</param>
        /// <param name="slot">Slot des BU mit erweitertem Einspeisungsmodul</param>
        /// <param name="nextModuleMlfb">Artikelnummer des eingefügten Moduls</param>
        /// <param name="productService">ProductService</param>
        public static bool CalculateLoadGroupIsFull(Device currentDevice, ISolutionGraph solutionGraph, Slot slot, string nextModuleMlfb, IProductService productService)
        {
            // Walks slot positions downward, starting below the given slot, until a position holds
            // a base unit with infeed. That base unit supplies the limit. Each visited position's
            // module, including the one on the infeed base unit, joins the list. If no infeed base
            // unit is found, the limit stays a null ampere value. Example: a slot at position 5
            // checks positions 4, 3, 2 and 1. Position 0 is never read.
            int pos = slot.SlotPositionInRack - 1;
            List<Module> modulesList = new List<Module>();
            bool searching = true;
            ValueWithUnit maxValue = ValueWithUnit.CreateNull(Unit.Ampere);
            // pos and searching are shared across racks and are not reset. Once the first rack has
            // walked down to position 0, later racks add nothing.
            foreach (var rack in CalculationHelper.GetNonExtensionRacks(currentDevice, solutionGraph))
            {
                while (searching && pos > 0)
                {
                    foreach (var article in SlotHelper.GetArticles(solutionGraph, solutionGraph.GetSlot(rack, pos), false, false))
                    {
                        if (IsBuWithInfeed(productService, article))
                        {
                            maxValue = CalculateMaxSumCurrent(productService, article.Mlfb);
                            searching = false;
                        }
                        // The module is looked up once for each article in the slot. The Contains
                        // check keeps it from being added again when a slot holds several
                        // articles.
                        var module = solutionGraph.GetModule(solutionGraph.GetSlot(rack, pos));
                        if (false == modulesList.Contains(module) && null != module)
                        {
                            modulesList.Add(module);
                        }
                    }
                    pos -= 1;
                }
            }
            // A Module built from the article number stands for the module being inserted.
            var currentModulesList = modulesList.Concat(new Module(nextModuleMlfb)).ToList();
            return LoadGroupIsFull(productService, currentModulesList, maxValue);
        }

        /// <summary>
        /// Prüft ob der maximale Grenzwert im Inhalt der Stromgruppe überschritten wird.
        /// </summary>
        /// <param name="device">das aktuelle Device</param>
        /// <param name="solutionGraph">Graph mit allen Komponenten der Lösung</param>
        /// <param name="module">Das Modul welches geprüft werden soll</param>
        /// <param name="productService">ProductService</param>
        public static bool CalculateLoadGroupIsFullTillModule(Device device, ISolutionGraph solutionGraph, Module module, IProductService productService)
        {
            // Finds the 24 V group that holds the given module and checks the modules taken by
            // Until up to that module against the base unit's "MaxSumCurrent". Having no group
            // counts as full. A module that is in no group returns false.
            var loadGroups = GetLoadGroups(device, solutionGraph, productService).ToList();
            if (loadGroups.Count == 0)
            {
                return true;
            }

            var loadGroup = loadGroups.FirstOrDefault(group => group.Modules.Contains(module));

            if (loadGroup == null)
            {
                return false;
            }

            // ReferenceEquals compares instances, so the list is cut at this very module object,
            // not at an equal one.
            var modulesList = loadGroup.Modules.ToList().Until(loadGroupModule => ReferenceEquals(loadGroupModule, module)).ToList();

            var bu = loadGroup.BaseUnit.Mlfb;

            var maxValue = CalculateMaxSumCurrent(productService, bu);
            return LoadGroupIsFull(productService, modulesList, maxValue);
        }

        /// <summary>
        /// Reads "MaxAdressSpaceInput" from the first interface module. A Cpu that is not an
        /// OpenController adds "MaxAddressSpaceExtension" when the device has more than one rack.
        /// Without an interface module, the result is a null bit value with default status.
        /// </summary>
        private CalculationResult CalculateMaxAdressSpaceInput(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);
            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
            }

            var adressSpaceInput = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxAdressSpaceInput");

            if (ProductService.IsMemberOfArticleGroup(interfaceModule.Mlfb, "Cpu") &&
                ProductService.IsMemberOfArticleGroup(interfaceModule.Mlfb, "OpenController") == false &&
                DeviceHelper.GetRacks(solutionGraph, currentDevice).Count() > 1)
            {
                adressSpaceInput += ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxAddressSpaceExtension");
            }

            return new CalculationResult(adressSpaceInput);
        }

        /// <summary>
        /// Output counterpart of CalculateMaxAdressSpaceInput. It uses "MaxAdressSpaceOutput" and
        /// the same extension rule.
        /// </summary>
        private CalculationResult CalculateMaxAdressSpaceOutput(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);
            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
            }

            var adressSpaceOutput = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxAdressSpaceOutput");

            if (ProductService.IsMemberOfArticleGroup(interfaceModule.Mlfb, "Cpu") &&
                ProductService.IsMemberOfArticleGroup(interfaceModule.Mlfb, "OpenController") == false &&
                DeviceHelper.GetRacks(solutionGraph, currentDevice).Count() > 1)
            {
                adressSpaceOutput += ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxAddressSpaceExtension");
            }

            return new CalculationResult(adressSpaceOutput);
        }

        /// <summary>
        /// Like the other max limits that read one interface property, a missing interface module
        /// or property yields the null default with Warning status.
        /// </summary>
        private CalculationResult CalculateMaxBackplaneBusWidth(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);
            return GetIntPropertyValueOrDefault(ProductService, interfaceModule, "MaxBackplaneBusWidth", ValueWithUnit.CreateNull(Unit.Meter));
        }

        private CalculationResult CalculateMaxModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);
            return GetIntPropertyValueOrDefault(ProductService, interfaceModule, "MaxModuleCount", ValueWithUnit.CreateNull(Unit.Number));
        }

        private CalculationResult CalculateMaxReferenceDataAdressSpace(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);
            return GetIntPropertyValueOrDefault(ProductService, interfaceModule, "MaxReferenceDataAdressSpace", ValueWithUnit.CreateNull(Unit.Bit));
        }

        private static ValueWithUnit CalculateMaxSumCurrent(IProductService productService, string mlfb)
        {
            // The article's "MaxSumCurrent" property, returned unchanged. It serves as the group
            // limit for a base unit and as the fallback current in GetSumCurrent.
            return productService.GetArticlePropertyValue(mlfb, "MaxSumCurrent");
        }

        private static ValueWithUnit CalculateMaxSumCurrent500V(IProductService productService, Device device, string mlfb)
        {
            // Uses the same device rule as CalculateLoadGroup500V, so the IsFull check and the
            // table apply the same limit key.
            if (CanUseExtendedMaxSumCurrent500V(device))
            {
                return productService.GetArticlePropertyValue(mlfb, "MaxSumCurrent500V");
            }
            return productService.GetArticlePropertyValue(mlfb, "MinimumMaxSumCurrent500V");
        }

        private CalculationResult CalculateModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // The module count leaves out interface modules and power supplies, as done by the
            // shared helper.
            return CalculationHelper.CalculateModulesCountWithoutInterfaceModulePowerSupply(currentDevice, solutionGraph, ProductService);
        }

        /// <summary>
        /// For a module that supports up to 230V and is not a relay output, it returns a null
        /// ampere value with Ok, because such modules do not load the group. Incomplete data gives
        /// a null value with default status. Otherwise, it returns the computed current with Ok.
        /// </summary>
        private static CalculationResult CalculateModuleCurrent(bool isDataComplete, ValueWithUnit moduleCurrent, IList<string> articleGroups)
        {
            if (articleGroups.Contains("SupportsVoltageUpTo230V") && !articleGroups.Contains("DigitalOutputRelay"))
            {
                moduleCurrent = ValueWithUnit.CreateNull(Unit.Ampere);
                return new CalculationResult(moduleCurrent, CalculationStatus.Ok);
            }

            if (!isDataComplete)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
            }
            return new CalculationResult(moduleCurrent, CalculationStatus.Ok);
        }

        /// <summary>
        /// Sums "CurrentConsumtion" over non-relay modules and "RelayCurrentConsumption" over relay
        /// output modules, as plain doubles. Example: non-relay modules at 0.02 A and 0.03 A plus
        /// one relay at 0.1 A give 0.15.
        /// </summary>
        private static double CalculateModuleCurrentUsage(IProductService productService, IList<Module> modulesList)
        {
            var moduleCurrentUsageSum =
                modulesList
                    .Where(module => IsNotDigitalOutputRelay(productService, module))
                    .Sum(module => productService.GetArticlePropertyValue(module.Mlfb, "CurrentConsumtion").AsDouble());

            var moduleRelayCurrentUsageSum =
                modulesList
                    .Where(module => !IsNotDigitalOutputRelay(productService, module))
                    .Sum(module => productService.GetArticlePropertyValue(module.Mlfb, "RelayCurrentConsumption").AsDouble());

            return moduleCurrentUsageSum + moduleRelayCurrentUsageSum;
        }

        /// <summary>
        /// If any accessory of the module is article "6ES7193-6LF30-0AW0", heights come from
        /// "HeighWithReferenceLabel". Otherwise they come from "Height". Base unit accessories are
        /// read first, and when there are several, the last one wins. Only when no positive height
        /// results does the module's own article get used. A Warning can only come from the
        /// reference label path.
        /// </summary>
        private Tuple<ValueWithUnit, CalculationStatus> CalculateModuleHeight(ISolutionGraph solutionGraph, Module module)
        {
            var height = ValueWithUnit.Create("0", Unit.Meter);
            var accessories = solutionGraph.GetAccessories(module).ToList();
            var hasReferenceLable = accessories.Any(accessory => "6ES7193-6LF30-0AW0" == accessory.Mlfb);
            var calculationStatus = CalculationStatus.Ok;

            foreach (var accessory in accessories.Where(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "BaseUnit")))
            {
                if (hasReferenceLable)
                {
                    var result = CalculateDeviceDimensionHeightWithReferenceLabel(accessory);
                    height = result.ValueWithUnit;
                    if (result.Status == CalculationStatus.Warning)
                    {
                        calculationStatus = CalculationStatus.Warning;
                    }
                }
                else
                {
                    height = ProductService.GetArticlePropertyValue(accessory.Mlfb, "Height");
                }
            }

            // This fallback runs both when the module has no base unit accessory and when the base
            // unit's height is not positive.
            if (height <= ValueWithUnit.Create("0", Unit.Meter))
            {
                if (hasReferenceLable)
                {
                    var result = CalculateDeviceDimensionHeightWithReferenceLabel(module);
                    height = result.ValueWithUnit;
                    if (result.Status == CalculationStatus.Warning)
                    {
                        calculationStatus = CalculationStatus.Warning;
                    }
                }
                else
                {
                    height = ProductService.GetArticlePropertyValue(module.Mlfb, "Height");
                }
            }
            return Tuple.Create(height, calculationStatus);
        }

        /// <summary>
        /// Returns the tallest module height in the rack. Height statuses are dropped here. A null
        /// rack, a rack with Mlfb "ET-200AL-Rack", a rack without a device, or an empty rack each
        /// gives a null meter value.
        /// </summary>
        public override ValueWithUnit CalculateModulesHeight(Rack rack, ISolutionGraph solutionGraph)
        {
            if (null == rack)
            {
                return ValueWithUnit.CreateNull(Unit.Meter);
            }

            if ("ET-200AL-Rack" == rack.Mlfb)
            {
                return ValueWithUnit.CreateNull(Unit.Meter);
            }

            var device = solutionGraph.GetDevice(rack);
            if(null == device)
            {
                return ValueWithUnit.CreateNull(Unit.Meter);
            }

            var modules = RackHelper.GetPluggedModules(solutionGraph, rack).ToList();

            if (!modules.Any())
            {
                return ValueWithUnit.CreateNull(Unit.Meter);
            }

            var maxHeight
                = modules.Select(module => CalculateModuleHeight(solutionGraph, module)).Select(tuple => tuple.Item1).DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Meter)).Max();

            return maxHeight;
        }

        /// <summary>
        /// Uses the same guards as CalculateModulesHeight for a null rack and for Mlfb
        /// "ET-200AL-Rack", then leaves the summing to the shared width helper.
        /// </summary>
        public override ValueWithUnit CalculateModulesWidth(Rack rack, ISolutionGraph solutionGraph)
        {
            if (null == rack)
            {
                return ValueWithUnit.CreateNull(Unit.Meter);
            }

            if ("ET-200AL-Rack" == rack.Mlfb)
            {
                return ValueWithUnit.CreateNull(Unit.Meter);
            }

            return CalculationHelper.CalculateModulesWidth(rack, solutionGraph, ProductService);
        }

        /// <summary>
        /// Berechnet die anliegende Verlustleistung für den Bereich der Baugruppe GSD(Device)
        /// </summary>
        /// <param name="currentDevice">Aktuelle Bereich der Baugruppe GSD(Device)</param>
        /// <param name="solutionGraph">Graph mit allen Komponenten einer Lösung</param>
        /// <returns></returns>
        private CalculationResult CalculatePowerLoss(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Delegates to the shared helper, which covers the modules of the device's racks.
            return CalculationHelper.CalculatePowerLoss(currentDevice, solutionGraph, ProductService);
        }

        private static CalculationResult CalculateReferenceDataAdressSpace()
        {
            // A fixed 99-bit value, independent of the device and its modules.
            return new CalculationResult(ValueWithUnit.Create(99, Unit.Bit));
        }

        private CalculationResult CalculateSafetyReactionTime(Device device, ISolutionGraph solutionGraph)
        {
            // The shared safety helper computes the reaction time for the device, and the result
            // gets the default status.
            return new CalculationResult(CalculationHelperSafetyReactionTime.CalculateSafetyReactionTime(solutionGraph, ProductService, device));
        }

        /// <summary>
        /// Sums GetSumCurrent over non-relay modules. Relay modules contribute only through
        /// CalculateModuleCurrentUsage. An empty or all-relay list gives a null ampere value from
        /// DefaultIfEmpty.
        /// </summary>
        private static ValueWithUnit CalculateSumCurrent(IProductService productService, IEnumerable<Module> modulesList)
        {
            return modulesList.Where(module => IsNotDigitalOutputRelay(productService, module))
                              .Select(module => GetSumCurrent(productService, module))
                              .ToList().DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Ampere)).Sum();
        }

        /// <summary>
        /// Starts at 0 A and adds each module's article property "SumCurrent500V", so an empty list
        /// gives 0 A rather than a null value.
        /// </summary>
        private static ValueWithUnit CalculateSumCurrent500V(IProductService productService, IEnumerable<Module> modules)
        {
            var result = ValueWithUnit.Create("0", Unit.Ampere);
            foreach (var module in modules)
            {
                var tmpValue = productService.GetArticlePropertyValue(module.Mlfb, "SumCurrent500V");
                result += tmpValue;
            }
            return result;
        }

        /// <summary>
        /// Keeps every technology module except counting modules set to "TmModeMotionControl" in
        /// "TmOperationMode". Kept modules add their "AdressSpaceOutput" property, and each
        /// excluded module counts a fixed 4 bytes. Example: with one excluded module, the fixed
        /// part is 1 × 4 byte, plus the output space of the rest.
        /// </summary>
        private ValueWithUnit CalculateTechnologyModuleAddressSpace(List<Module> technologyModules)
        {
            var usedModulesFiltered = technologyModules
                .Where(mod => !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "CountModule") || !(mod.Properties.GetKeyValue("TmOperationMode") as string == "TmModeMotionControl"))
                .ToList();

            var sumAddressSpaceOutModules = usedModulesFiltered.Select(module => GetIntPropertyValue(ProductService, module, "AdressSpaceOutput"))
                                                           .DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Bit)).Sum();

            // Except keeps only the motion control counting modules, which are the ones filtered
            // out above.
            var sumAddressSpaceModules = ValueWithUnit.Create(technologyModules.Except(usedModulesFiltered).Count(), Unit.Number) * ValueWithUnit.Create(4, Unit.Byte)
                + sumAddressSpaceOutModules;

            return sumAddressSpaceModules;
        }

        /// <summary>
        /// The total is the sum currents plus the consumption of the modules. For example, a 2 A
        /// sum current and 0.05 A of consumption give 2.05 A, which LoadGroupIsFull compares with
        /// the limit.
        /// </summary>
        private static ValueWithUnit CalculateTotalCurrent(IProductService productService, IList<Module> modulesList)
        {
            var totalCurrentSum = CalculateSumCurrent(productService, modulesList);
            var totalCurrentUsage = ValueWithUnit.Create(CalculateModuleCurrentUsage(productService, modulesList), Unit.Ampere);

            return totalCurrentSum + totalCurrentUsage;
        }

        /// <summary>
        /// Returns true only when "InstallationPosition" is exactly "horizontal" and
        /// "TemperatureMax" is present and at most 50 degrees. Example: horizontal at 50 gives
        /// true, horizontal at 55 gives false, and vertical or a missing temperature gives false.
        /// </summary>
        private static bool CanUseExtendedMaxSumCurrent500V(Device device)
        {
            var mounting = device.Properties.GetKeyValue("InstallationPosition") as string;

            if (string.IsNullOrEmpty(mounting))
            {
                return false;
            }

            var maximumTemperature = device.Properties.GetKeyValueAsInt32("TemperatureMax");
            
            if (maximumTemperature == null)
            {
                return false;
            }
            var maximumTemperatureValue = ValueWithUnit.Create(maximumTemperature.Value, Unit.Degree);

            return mounting == "horizontal" && maximumTemperatureValue <= MaxTemperatureForExtendedMaxSumCurrent500V;
        }

        /// <summary>
        /// A non-relay module makes the data incomplete only when it lacks all three values: the
        /// article's "MaxSumCurrent", the module's "SumCurrent" setting and the article's
        /// "CurrentConsumtion". Relay modules are not checked.
        /// </summary>
        private bool CheckIfNoRelaysModulesPropertiesAreComplete(IEnumerable<Module> modulesList)
        {
            var isAllDataComplete = true;

            foreach (var module in modulesList.Where(module => IsNotDigitalOutputRelay(ProductService, module)))
            {
                if (null == ProductService.GetArticlePropertyValue(module.Mlfb, "MaxSumCurrent") &&
                    null == module.Properties.GetKeyValue("SumCurrent") &&
                    null == ProductService.GetArticlePropertyValue(module.Mlfb, "CurrentConsumtion")) 
                {
                    isAllDataComplete = false;
                }
            }
            return isAllDataComplete;
        }

        /// <summary>
        /// Shape shared with the empty case of CalculateLoadGroup500V: one advice column holding
        /// one null row.
        /// </summary>
        private static CalculationResult CreateEmptyLoadGroupsTable()
        {
            var entries = new DataTable();

            entries.Columns.Add(new DataColumn("Limits.LoadGroupTable.AdviceNoLoadGroup", typeof(CalculationResult)));
            entries.Rows.Add(new CalculationResult(ValueWithUnit.CreateNull(Unit.String)));

            return new CalculationResult(entries);
        }

        /// <summary>
        /// No energy meter gives a null bit value. Without any "ImBasic" module in the device, the
        /// per-module helper values are summed. Otherwise each meter counts the fixed 2 bytes.
        /// Example: three meters next to an "ImBasic" module give 3 × 2 = 6 bytes.
        /// </summary>
        private ValueWithUnit GetEnergyMeterAdressSpaceInput(Device currentDevice, ISolutionGraph solutionGraph, List<Module> energyMeterModules)
        {
            if (!energyMeterModules.Any())
            {
                return ValueWithUnit.CreateNull(Unit.Bit);
            }

            if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> { "ImBasic" }, solutionGraph, ProductService).FirstOrDefault() == null)
            {
                return energyMeterModules.Select(module => AddressSpaceHelperEt200Sp.EnergyMeterModuleInput(ProductService, module))
                                         .DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Bit)).Sum();
            }
            return SpezialEnergyMeterAdressSpaceInput * ValueWithUnit.Create(energyMeterModules.Count, Unit.Number);
        }

        /// <summary>
        /// Same rule as GetEnergyMeterAdressSpaceInput for output. Here the "ImBasic" lookup runs
        /// before the empty check, so it happens even when no meter is plugged.
        /// </summary>
        private ValueWithUnit GetEnergyMeterAdressSpaceOutput(Device currentDevice, ISolutionGraph solutionGraph, List<Module> energyMeterModules)
        {
            var technologyModuleImBasic = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> { "ImBasic" }, solutionGraph, ProductService).FirstOrDefault();

            if (!energyMeterModules.Any())
            {
                return ValueWithUnit.CreateNull(Unit.Bit);
            }

            if (technologyModuleImBasic == null)
            {
                return energyMeterModules.Select(module => AddressSpaceHelperEt200Sp.EnergyMeterModuleOutput(ProductService, module))
                                         .DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Bit)).Sum();
            }
            return SpezialEnergyMeterAdressSpaceOutput * ValueWithUnit.Create(energyMeterModules.Count, Unit.Number);
        }

        /// <summary>
        /// Returns the first "Interfacemodule" member plugged in the device's racks. It returns
        /// null when the helper returns null or finds none, and every max limit that needs the
        /// interface module handles that null.
        /// </summary>
        private Article GetInterfaceModule(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var results = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> { "Interfacemodule" },
                                                                                        solutionGraph, ProductService);

            if (null == results)
            {
                return null;
            }
            return results.FirstOrDefault();
        }

        private static ValueWithUnit GetIntPropertyValue(IProductService productService, Article article, string propertyKey)
        {
            // Returns the article property unchanged, whatever its unit.
            return productService.GetArticlePropertyValue(article.Mlfb, propertyKey);
        }

        /// <summary>
        /// The Warning result with the default value covers both a null article and a property that
        /// is null as a reference.
        /// </summary>
        private static CalculationResult GetIntPropertyValueOrDefault(IProductService productService, Article article, string propertyKey, ValueWithUnit defaultValue)
        {
            var errorResult = new CalculationResult(defaultValue, CalculationStatus.Warning);
            if (null == article)
            {
                return errorResult;
            }

            var power = productService.GetArticlePropertyValue(article.Mlfb, propertyKey);
            if (null != power)
            {
                return new CalculationResult(power);
            }
            return errorResult;
        }

        /// <summary>
        /// Walks non-extension racks and their slots by position. A slot holding a "BaseUnit" whose
        /// "Einspeisung" is "Mit" closes the previous group and starts a new numbered one. Each
        /// slot's module joins the open list unless the slot holds an interface module. The list
        /// carries across racks. Example: slot 1 interface, 2 infeed with A, 3 B, 4 infeed with C
        /// gives group 1 {A, B} and group 2 {C}.
        /// </summary>
        public static IEnumerable<LoadGroupAccessory> GetLoadGroups(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
        {
            var loadGroups = new List<LoadGroupAccessory>();
            int count = 0;
            var modulesList = new List<Module>();

            var racks = solutionGraph.GetRacks(currentDevice).Where(ra => ra.RackType != "Extension");

            foreach (var rack in racks)
            {
                var slots = solutionGraph.GetSlots(rack).OrderBy(s => s.SlotPositionInRack);

                foreach (var slot in slots)
                {
                    var interfaceModuleFlag = false;
                    var articles = SlotHelper.GetArticles(solutionGraph, slot, false, false);
                    foreach (var article in articles)
                    {
                        if (productService.IsMemberOfArticleGroup(article.Mlfb, "Interfacemodule"))
                        {
                            interfaceModuleFlag = true;
                        }

                        if (productService.IsMemberOfArticleGroup(article.Mlfb, "BaseUnit") &&
                            productService.GetArticlePropertyValue(article.Mlfb, "Einspeisung").AsString() == "Mit")
                        {
                            // Modules collected before the first infeed base unit are discarded,
                            // because count is still 0 and the list is replaced.
                            if (modulesList.Count > 0 && count > 0)
                            {
                                loadGroups[count - 1].Modules = modulesList;
                            }
                            modulesList = new List<Module>();
                            count += 1;
                            loadGroups.Add(new LoadGroupAccessory((Accessory)article, count));
                        }
                    }

                    // The check comes after the base unit test, so the module sitting on an infeed
                    // base unit opens its new group.
                    if (interfaceModuleFlag == false)
                    {
                        var moduleInSlot = solutionGraph.GetModule(slot);
                        if (null != moduleInSlot)
                        {
                            modulesList.Add(moduleInSlot);
                        }
                    }
                }
            }

            // The last open list is assigned after the loop, because no later base unit closes it.
            if (modulesList.Count != 0 && count > 0)
            {
                loadGroups[count - 1].Modules = modulesList;
            }

            return loadGroups;
        }

        /// <summary>
        /// Walks all racks, including extension racks, and their slots in the order GetSlots
        /// returns them. A "Module500V" module whose base unit is in "WithInfeed500V" starts a new
        /// group. Any module outside "Module500V" closes the open list. Example: A with infeed,
        /// then B (500V), then C (not 500V) gives group 1 {A, B}.
        /// </summary>
        public static IEnumerable<LoadGroupModule> GetLoadGroups500V(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
        {
            var loadGroups = new List<LoadGroupModule>();
            int count = 0;

            var modulesList = new List<Module>();

            foreach (var rack in solutionGraph.GetRacks(currentDevice))
            {
                foreach (var slot in solutionGraph.GetSlots(rack))
                {
                    var module = solutionGraph.GetModule(slot);

                    // Empty slots are skipped, so they neither close nor extend a group.
                    if (null == module)
                    {
                        continue;
                    }

                    if (productService.IsMemberOfArticleGroup(module.Mlfb, "Module500V") && ModuleHasBaseUnitWithInfeed500V(module, solutionGraph, productService))
                    {
                        if (modulesList.Count > 0 && count > 0)
                        {
                            loadGroups[count - 1].Modules = modulesList;
                        }
                        modulesList = new List<Module>();
                        count += 1;
                        loadGroups.Add(new LoadGroupModule(module, count));
                    }

                    if (productService.IsMemberOfArticleGroup(module.Mlfb, "Module500V") == false)
                    {
                        if (modulesList.Count > 0 && count > 0)
                        {
                            loadGroups[count - 1].Modules = modulesList;
                        }
                        modulesList = new List<Module>();
                    }
                    else
                    {
                        // The module that starts a group is also added here, because it belongs to
                        // "Module500V".
                        modulesList.Add(module);
                    }
                }
            }

            if (modulesList.Count != 0 && count > 0)
            {
                loadGroups[count - 1].Modules = modulesList;
            }

            return loadGroups;
        }

        /// <summary>
        /// Non-interface modules get a pair of null bit values. Interface modules get their
        /// "MaxAdressSpaceInput" and "MaxAdressSpaceOutput" properties.
        /// </summary>
        private Tuple<ValueWithUnit, ValueWithUnit> GetMaxAdressSpaceInputOutput(string mlfb)
        {
            if (ProductService.IsMemberOfArticleGroup(mlfb, "Interfacemodule") == false)
            {
                return new Tuple<ValueWithUnit, ValueWithUnit>(ValueWithUnit.CreateNull(Unit.Bit), ValueWithUnit.CreateNull(Unit.Bit));
            }

            var adressSpaceInput = ProductService.GetArticlePropertyValue(mlfb, "MaxAdressSpaceInput");
            var addressSpaceOutput = ProductService.GetArticlePropertyValue(mlfb, "MaxAdressSpaceOutput");

            return new Tuple<ValueWithUnit, ValueWithUnit>(adressSpaceInput, addressSpaceOutput);
        }

        private ValueWithUnit GetMaxSumCurrent500V(string mlfb, bool canUseExtendendMaxSumCurrent)
        {
            // The flag comes from CanUseExtendedMaxSumCurrent500V and picks between the extended
            // and the minimum 500V limit.
            var key = canUseExtendendMaxSumCurrent ? "MaxSumCurrent500V" : "MinimumMaxSumCurrent500V";
            return ProductService.GetArticlePropertyValue(mlfb, key);
        }

        private static IEnumerable<Module> GetPluggedModules(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Only the first rack whose Type is not "Extension" is used, so depth, width and the
            // interface module lookup in CalculateDetailedModuleDimensions ignore other racks.
            var rack = DeviceHelper.GetRacks(solutionGraph, currentDevice, false).FirstOrDefault(ra => ra.Type != "Extension");
            return RackHelper.GetPluggedModules(solutionGraph, rack);
        }

        private static ValueWithUnit GetSumCurrent(IProductService productService, Module module)
        {
            // The module's own "SumCurrent" setting, parsed as ampere, is preferred. When it is
            // null, the article's "MaxSumCurrent" is used instead.
            var currentSum = ValueWithUnit.Create(module.Properties.GetKeyValue("SumCurrent") as string, Unit.Ampere);

            if (false == currentSum.IsNull)
            {
                return currentSum;
            }

            return CalculateMaxSumCurrent(productService, module.Mlfb);
        }

        /// <summary>
        /// gibt <c>true</c> wenn das Artikel ein BaseUnit mit Einspeisung , wenn nicht <c>false</c>
        /// </summary>
        /// <param name="productService">ProductService</param>
        /// <param name="article">article</param>
        public static bool IsBuWithInfeed(IProductService productService, Article article)
        {
            // Both conditions must hold: membership in "BaseUnit" and an "Einspeisung" property
            // equal to "Mit".
            var isBuWithInfeed = productService.IsMemberOfArticleGroup(article.Mlfb, "BaseUnit");
            var infeed = productService.GetArticlePropertyValue(article.Mlfb, "Einspeisung").AsString() == "Mit";
            return isBuWithInfeed && infeed;
        }

        /// <summary>
        /// gibt <c>true</c> wenn das Artikel ein BaseUnit mit Einspeisung , wenn nicht <c>false</c>
        /// </summary>
        /// <param name="productService">ProductService</param>
        /// <param name="article">article</param>
        public static bool IsBuWithInfeed500V(IProductService productService, Article article)
        {
            // Decided only by membership in the "WithInfeed500V" article group.
            return productService.IsMemberOfArticleGroup(article.Mlfb, "WithInfeed500V");
        }

        /// <summary>
        /// gibt <c>true</c> wenn das Modul Mitglied ein Stromgruppe ist , wenn nicht <c>false</c>
        /// </summary>
        /// <param name="module">Modul</param>
        /// <param name="device">Device</param>
        /// <param name="solutionGraph">Graph mit allen Komponenten einer Lösung</param>
        /// <param name="productService">ProductService</param>
        public static bool IsMemberOf500VLoadGroup(Module module, Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            // Rebuilds all 500V groups on each call and matches the module through Contains on
            // each group's list.
            return GetLoadGroups500V(device, solutionGraph, productService).Any(lg => lg.Modules.Contains(module));
        }

        private static bool IsNotDigitalOutputRelay(IProductService productService, Module module)
        {
            return !productService.IsMemberOfArticleGroup(module.Mlfb, "DigitalOutputRelay");
        }

        private static bool LoadGroupIsFull(IProductService productService, IList<Module> modules, ValueWithUnit maxSumCurrent)
        {
            // Strictly greater, so a total equal to the limit does not count as full.
            return CalculateTotalCurrent(productService, modules) > maxSumCurrent;
        }

        private static bool ModuleHasBaseUnitWithInfeed500V(Module module, ISolutionGraph solutionGraph, IProductService productService)
        {
            // Only the first "BaseUnit" accessory of the module is checked. A module without one
            // cannot start a 500V group.
            var baseUnit = solutionGraph.GetAccessories(module).FirstOrDefault(ac => productService.IsMemberOfArticleGroup(ac.Mlfb, "BaseUnit"));

            if (null == baseUnit)
            {
                return false;
            }

            return IsBuWithInfeed500V(productService, baseUnit);
        }
    }
}
