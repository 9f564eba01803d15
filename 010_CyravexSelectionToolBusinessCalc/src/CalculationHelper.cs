/*
 * Computes the figures a hardware selection tool reports for one configured device: input and
 * output address space in bits, signal counts, dimensions, weight, power loss, backplane bus
 * current, power segments, extension rack counts and temperature checks. Most public methods
 * collect the device's racks or plugged modules from the ISolutionGraph through the helper
 * classes. They then look up one article property per module through IProductService, keyed by the
 * module's Mlfb, and fold the values with the shared aggregators further down. Those aggregators
 * pair the value with a CalculationStatus that becomes Incomplete when a looked-up value is
 * missing. Table-shaped results are DataTables of CalculationResult cells wrapped in one
 * CalculationResult. The class holds no mutable state, only two constant keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation
{
    public static class CalculationHelper
    {
        /// <summary>
        /// Value of a module's InputSize property that marks it as measuring resistance;
        /// CalculateAnalogInputCount then reads a different channel-count property for that module.
        /// </summary>
        const string InputSizeResistance = "Resistance";
        /// <summary>
        /// Key of the module-level property (read with Module.GetProperty, not from the product
        /// data) that holds the configured input size.
        /// </summary>
        const string InputSize = "InputOutput.InputSize";

        /// <summary>
        /// Adds the width of one fixed extra article to an already computed width, but only for
        /// ET200_SP devices; other device types get the basis value and status back unchanged. A
        /// device or product service of null throws, while a null basis result is not checked.
        /// </summary>
        private static CalculationResult AddSpecialModuleWidth(CalculationResult basisCalculationResult, Device device, IProductService productService)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (productService == null)
            {
                throw new ArgumentNullException("productService");
            }

            // The cast assumes the basis result carries a ValueWithUnit as its Value;
            // CalculateDimensionModulesWidth builds it that way.
            var basisWidth = (ValueWithUnit)basisCalculationResult.Value;
            var deviceType = device.DeviceTypeId;
            // Only this device type gets the extra width; the article number looked up below is
            // fixed.
            if (deviceType == "ET200_SP")
            {
                // Get Width for the Server-Module
                var widthServerModule = productService.GetArticlePropertyValue("6ES7193-6PA00-0AA0", "Width");

                // if no Width for ServerModule
                if (null == widthServerModule)
                {
                    // A missing width for the extra article keeps the basis width but marks the
                    // result Incomplete, so the caller still sees a number and knows it is short.
                    return new CalculationResult(basisWidth, CalculationStatus.Incomplete);
                }
                basisWidth += widthServerModule;
            }
            // Keeps the status of the basis result, so an Incomplete rack width stays Incomplete
            // after the extra width is added.
            return new CalculationResult(basisWidth, basisCalculationResult.Status);
        }

        /// <summary>
        /// Input address space of one analog module is channel count times resolution. For example,
        /// 8 channels at a resolution of 16 bit give 128 bit.
        /// </summary>
        public static ValueWithUnit CalculateAdressSpaceAnalogInput(Module countModule, IProductService productService)
        {
            var analogInputCount = productService.GetArticlePropertyValue(countModule.Mlfb,
                "AnalogInputCount");

            // Resolution comes from AnalogInputResolution, or from AnalogResolution when the first
            // is missing.
            var analogInputResolution = GetAnalogInputResolution(countModule.Mlfb, productService);

            // If either factor is missing, the module counts as 0 bit instead of yielding a null
            // product; the callers track completeness separately.
            if (analogInputCount.IsNull || analogInputResolution.IsNull)
            {
                return ValueWithUnitExtensions.As(0, Unit.Bit);
            }

            // The unit of the result is the product of the resolution unit and the count unit as
            // the unit library forms it.
            return analogInputResolution * analogInputCount;
        }

        /// <summary>
        /// Output counterpart of CalculateAdressSpaceAnalogInput: channel count times output
        /// resolution, with AnalogResolution as the fallback resolution, and 0 bit when either is
        /// missing.
        /// </summary>
        public static ValueWithUnit CalculateAdressSpaceAnalogOutput(Module countModule, IProductService productService)
        {
            var analogOutputCount = productService.GetArticlePropertyValue(countModule.Mlfb,
                "AnalogOutputCount");

            var analogOutputResolution = GetAnalogOutputResolution(countModule.Mlfb, productService);

            if (analogOutputCount.IsNull || analogOutputResolution.IsNull)
            {
                return ValueWithUnitExtensions.As(0, Unit.Bit);
            }

            return analogOutputResolution * analogOutputCount;
        }

        /// <summary>
        /// Each digital input channel takes one bit, so a module with 16 inputs contributes 16 bit;
        /// a missing count gives 0 bit.
        /// </summary>
        public static ValueWithUnit CalculateAdressSpaceDigitalInput(Module countModule, IProductService productService)
        {
            var digitalInputCount = productService.GetArticlePropertyValue(countModule.Mlfb,
                "DigitalInputCount");

            if (digitalInputCount.IsNull)
            {
                return ValueWithUnitExtensions.As(0, Unit.Bit);
            }

            // Multiplying by a one-bit value turns the plain channel count into a value in bits.
            return digitalInputCount * ValueWithUnit.Create("1", Unit.Bit);
        }

        /// <summary>
        /// Digital output address space is one bit per output channel.
        /// </summary>
        public static ValueWithUnit CalculateAdressSpaceDigitalOutput(Module countModule, IProductService productService)
        {
            var digitalOutputCount = productService.GetArticlePropertyValue(countModule.Mlfb,
                "DigitalOutputCount");

            // The count goes through AsInt and then back to text, which is parsed as a bit value,
            // so 32 outputs give "32" bit.
            return digitalOutputCount.AsInt().ToString().As(Unit.Bit);
        }

        /// <summary>
        /// Total input address space in bits of all address-relevant modules plugged into the
        /// device's racks, with Complete status only when every needed count was found. A null
        /// device, graph or service gives 0 bit.
        /// </summary>
        public static CalculationResult CalculateAdressSpaceInput(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            // The three null guards return 0 bit through the single-argument constructor, without
            // setting the Incomplete status explicitly.
            if (null == device)
            {
                return new CalculationResult("0".As(Unit.Bit));
            }

            if (null == solutionGraph)
            {
                return new CalculationResult("0".As(Unit.Bit));
            }

            if (null == productService)
            {
                return new CalculationResult("0".As(Unit.Bit));
            }

            // Only modules in these article groups take part; modules in other groups, such as
            // power supplies, add no address space.
            var moduleGroups = new List<String> { "ElectronicModule", "TechnologyModule", "Module400V", "Cpu" };

            // Returns the modules of the device that sit in racks and belong to at least one of
            // the listed groups.
            var pluggedModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, moduleGroups, solutionGraph, productService);

            // Starts as Complete and is cleared when a module lacks the channel count its branch
            // needs.
            var countAllValues = true;
            var result = "0".As(Unit.Bit);
            foreach (var countModule in pluggedModules)
            {
                // A module that states its input address space directly uses that value, and the
                // group-based branches below are skipped for it.
                var analogInputSpace = productService.GetArticlePropertyValue(countModule.Mlfb, "AdressSpaceInput");

                // The branches are tried in order, so a module in several groups is counted once,
                // by the first branch that matches: direct value, then digital, then analog, then
                // CPU.
                if (!analogInputSpace.IsNull)
                {
                    result += analogInputSpace;
                }
                else if (productService.IsMemberOfArticleGroup(countModule.Mlfb, "DigitalInput") || productService.IsMemberOfArticleGroup(countModule.Mlfb, "DigitalInputOutput"))
                {
                    // A missing count clears the complete flag, but
                    // CalculateAdressSpaceDigitalInput still adds 0 bit for it, so the sum stays
                    // usable.
                    if (null == productService.GetArticlePropertyValue(countModule.Mlfb, "DigitalInputCount"))
                    {
                        countAllValues = false;
                    }

                    // Modules in the DigitalInputOutput group are counted here and again on the
                    // output side, once for each direction.
                    result += CalculateAdressSpaceDigitalInput(countModule, productService);
                }
                else if (productService.IsMemberOfArticleGroup(countModule.Mlfb, "AnalogInput"))
                {
                    // Same rule for analog inputs: a missing channel count marks the total
                    // Incomplete and adds 0 bit.
                    if (null == productService.GetArticlePropertyValue(countModule.Mlfb, "AnalogInputCount"))
                    {
                        countAllValues = false;
                    }

                    // Adds channel count times resolution for this module.
                    result += CalculateAdressSpaceAnalogInput(countModule, productService);
                }
                else if (productService.IsMemberOfArticleGroup(countModule.Mlfb, "Cpu"))
                {
                    // A CPU can bring its own onboard digital and analog inputs, so both counts
                    // are needed for a complete result.
                    if (null == productService.GetArticlePropertyValue(countModule.Mlfb, "DigitalInputCount")
                        || null == productService.GetArticlePropertyValue(countModule.Mlfb, "AnalogInputCount"))
                    {
                        countAllValues = false;
                    }

                    if (productService.IsMemberOfArticleGroup(countModule.Mlfb, "Interfacemodule"))
                    {
                        countAllValues = true;
                    }

                    // Onboard digital and analog inputs of the CPU are both added; each adds 0 bit
                    // when its data is missing.
                    result += CalculateAdressSpaceDigitalInput(countModule, productService);
                    result += CalculateAdressSpaceAnalogInput(countModule, productService);
                }
            }

            // One missing count anywhere makes the whole total Incomplete, although the summed
            // number is still returned.
            var status = countAllValues ? CalculationStatus.Complete : CalculationStatus.Incomplete;

            return new CalculationResult(result, status);
        }

        /// <summary>
        /// Output counterpart of CalculateAdressSpaceInput: the same module groups, the same branch
        /// order and the same completeness rule, using the output properties and helpers.
        /// </summary>
        public static CalculationResult CalculateAdressSpaceOutput(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == device)
            {
                return new CalculationResult("0".As(Unit.Bit));
            }

            if (null == solutionGraph)
            {
                return new CalculationResult("0".As(Unit.Bit));
            }

            if (null == productService)
            {
                return new CalculationResult("0".As(Unit.Bit));
            }

            var moduleGroups = new List<String> { "ElectronicModule", "TechnologyModule", "Module400V", "Cpu" };

            var pluggedModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, moduleGroups, solutionGraph, productService);

            var result = "0".As(Unit.Bit);
            var countAllValues = true;
            foreach (var countModule in pluggedModules)
            {
                // A directly stated output address space takes precedence over the per-channel
                // calculation.
                var analogOutputSpace = productService.GetArticlePropertyValue(countModule.Mlfb, "AdressSpaceOutput");

                if (!analogOutputSpace.IsNull)
                {
                    result += analogOutputSpace;
                }
                else if (productService.IsMemberOfArticleGroup(countModule.Mlfb, "DigitalOutput") || productService.IsMemberOfArticleGroup(countModule.Mlfb, "DigitalInputOutput"))
                {
                    if (null == productService.GetArticlePropertyValue(countModule.Mlfb, "DigitalOutputCount"))
                    {
                        countAllValues = false;
                    }

                    result += CalculateAdressSpaceDigitalOutput(countModule, productService);
                }
                else if (productService.IsMemberOfArticleGroup(countModule.Mlfb, "AnalogOutput"))
                {
                    if (null == productService.GetArticlePropertyValue(countModule.Mlfb, "AnalogOutputCount"))
                    {
                        countAllValues = false;
                    }

                    result += CalculateAdressSpaceAnalogOutput(countModule, productService);
                }
                else if (productService.IsMemberOfArticleGroup(countModule.Mlfb, "Cpu"))
                {
                    if (null == productService.GetArticlePropertyValue(countModule.Mlfb, "DigitalOutputCount")
                        || null == productService.GetArticlePropertyValue(countModule.Mlfb, "AnalogOutputCount"))
                    {
                        countAllValues = false;
                    }

                    if (productService.IsMemberOfArticleGroup(countModule.Mlfb, "Interfacemodule"))
                    {
                        countAllValues = true;
                    }

                    result += CalculateAdressSpaceDigitalOutput(countModule, productService);
                    result += CalculateAdressSpaceAnalogOutput(countModule, productService);
                }
            }
            // The status reflects every module visited, not only the last one.
            var status = countAllValues ? CalculationStatus.Complete : CalculationStatus.Incomplete;
            return new CalculationResult(result, status);
        }

        /// <summary>
        /// Returns the analog input channel count for each module; modules configured for
        /// resistance measurement use the resistance-thermometer channel count instead. A null
        /// sequence is treated as empty.
        /// </summary>
        private static IEnumerable<ValueWithUnit> CalculateAnalogInputCount(IProductService productService, IEnumerable<Module> filteredAiModules)
        {
            // The list is built once so the sequence is not enumerated twice by All and Select.
            var moduleList = filteredAiModules?.ToList() ?? new List<Module>();
            // When no module has the resistance setting, each module uses the plain
            // AnalogInputCount; the result stays lazy and queries the service when it is
            // enumerated.
            if (moduleList.All(module => module.GetProperty(InputSize) as string != InputSizeResistance))
            {
                return moduleList.Select(aiModule => productService.GetArticlePropertyValue(aiModule.Mlfb, "AnalogInputCount"));
            }
            // Mixed case: each module picks its property by its own setting, so a resistance
            // module with 4 thermometer channels counts 4 even if its plain count is 8.
            return moduleList.Select(
                aiModule => ((aiModule.GetProperty(InputSize) as string) != InputSizeResistance)
                    ? productService.GetArticlePropertyValue(aiModule.Mlfb, "AnalogInputCount")
                    : productService.GetArticlePropertyValue(aiModule.Mlfb, "AnalogInputCountResistanceThermometer")).ToList();
        }

        /// <summary>
        /// Builds one table row per rack of the device: a text naming the rack and its current
        /// source, the summed backplane bus current of the rack's non-CPU modules in ampere, and
        /// the maximum current the source can supply.
        /// </summary>
        public static CalculationResult CalculateBackplaneBusCurrentForS7300OrS7MEc(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            // Get Racks by Order           
            var racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);
            // The column names are the keys the rows are read by; each cell holds a
            // CalculationResult.
            var resultTable = new DataTable();
            resultTable.Columns.Add(new DataColumn("Limits.BackplaneBusCurrentSource", typeof(CalculationResult)));
            resultTable.Columns.Add(new DataColumn("Limits.BackplaneBusCurrent.Current", typeof(CalculationResult)));
            resultTable.Columns.Add(new DataColumn("Limits.BackplaneBusCurrent.Max", typeof(CalculationResult)));

            // Table Data
            foreach (var rack in racks)
            {
                var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack).ToList();
                // CPUs are left out of the consumer sum. A rack whose modules lack the consumption
                // property still gets a sum, marked Incomplete.
                var rackSumCurrent = CalculateTotalSumFromPropertiesInDouble(pluggedModules.Where(module => !productService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"))
                                                    .Select(rackModule => productService.GetArticlePropertyValue(rackModule.Mlfb, "CurrentConsumptionBackplaneBus")), Unit.Ampere);
                var rackCalculationResult = rackSumCurrent.ValueWithUnit;

                // Text such as "Rack 0: <source name>", where the source name comes from the
                // plugged modules.
                var orderText = string.Format("{0}: {1}", rack.Name, DetailedCalculationHelper.GetSourceName(pluggedModules, productService));

                var rackOrderText = orderText.As(Unit.String);
                // The supply limit depends on the device and on the modules in this rack.
                var sourceSupplyCurrent = DetailedCalculationHelper.GetMaxCurrentForS7300OrS7mEC(device, productService, pluggedModules);

                var calculationResult = new CalculationResult(rackCalculationResult, rackSumCurrent.Status);
                // Cell order must match the column order: source text, consumed current, maximum
                // current.
                resultTable.Rows.Add(new CalculationResult(rackOrderText), calculationResult, new CalculationResult(sourceSupplyCurrent));
            }

            // The table is returned even when there are no racks; it then has columns but no rows.
            return new CalculationResult(resultTable);
        }

        /// <summary>
        /// Device depth is the largest Depth of any module plugged into its racks, not a sum. Null
        /// inputs or a device without modules give 0 m and Incomplete.
        /// </summary>
        public static CalculationResult CalculateDeviceDimensionDepth(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == device)
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            if (null == solutionGraph)
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            if (null == productService)
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            // The list is materialised so the empty check and the later projection see the same
            // modules.
            var modulesInRacks = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device).ToList();

            if (!modulesInRacks.Any())
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            // Missing depths count as 0 m and make the result Incomplete; see
            // CalculateDimensionInDouble.
            return CalculateDimensionInDouble(modulesInRacks.Select(module => productService.GetArticlePropertyValue(module.Mlfb, "Depth")));
        }

        /// <summary>
        /// Device width as the largest Width among the device's racks. This overload takes its
        /// racks from GetNonExtensionRacks, which drops racks whose Type is "Extension", while the
        /// overload with the other parameter order asks DeviceHelper.GetRacks instead.
        /// </summary>
        public static CalculationResult CalculateDeviceDimensionWidth(IProductService productService, Device currentDevice, ISolutionGraph solutionGraph)
        {
            if (null == currentDevice)
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            if (null == solutionGraph)
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            if (null == productService)
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            // Racks that are pseudo articles in the product data have no real size and are
            // excluded before the maximum is taken.
            var racks = GetNonExtensionRacks(currentDevice, solutionGraph).Where(rack => !productService.IsMemberOfArticleGroup(rack.Mlfb, "PseudoArticle")).ToList();

            if (!racks.Any())
            {
                // No real racks give 0 m without the Incomplete status, unlike the null-argument
                // guards above.
                return new CalculationResult("0".As(Unit.Meter));
            }

            return CalculateDimensionInDouble(racks.Select(
                rack => productService.GetArticlePropertyValue(rack.Mlfb, "Width")));
        }

        /// <summary>
        /// Same calculation as the overload above, but the racks come from DeviceHelper.GetRacks
        /// with false as the third argument. Callers pick the overload by parameter order, so
        /// swapping arguments changes which rack set is used.
        /// </summary>
        public static CalculationResult CalculateDeviceDimensionWidth(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == currentDevice)
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            if (null == solutionGraph)
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            if (null == productService)
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            // Pseudo-article racks are removed here too before the widths are looked up.
            var racks = DeviceHelper.GetRacks(solutionGraph, currentDevice, false).Where(rack => !productService.IsMemberOfArticleGroup(rack.Mlfb, "PseudoArticle")).ToList();

            if (!racks.Any())
            {
                return new CalculationResult("0".As(Unit.Meter));
            }

            return CalculateDimensionInDouble(racks.Select(
                rack => productService.GetArticlePropertyValue(rack.Mlfb, "Width")));
        }

        /// <summary>
        /// Device height is the tallest module plugged into its racks, with the same guards and 0 m
        /// Incomplete results as the depth calculation.
        /// </summary>
        public static CalculationResult CalculateDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == currentDevice)
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            if (null == solutionGraph)
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            if (null == productService)
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            var modulesInRacks = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice).ToList();

            if (!modulesInRacks.Any())
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            return CalculateDimensionInDouble(modulesInRacks.Select(
                module => productService.GetArticlePropertyValue(module.Mlfb, "Height")));
        }

        /// <summary>
        /// Returns the largest of the given dimensions, with Complete status only when none was
        /// missing. For example, widths 0.1 m, missing and 0.2 m become 0.1 m, 0 m Incomplete and
        /// 0.2 m, giving 0.2 m Incomplete.
        /// </summary>
        public static CalculationResult CalculateDimensionInDouble(IEnumerable<ValueWithUnit> modulesProperties)
        {
            var results = new List<CalculationResult>();
            var countAllValues = true;
            foreach (var modulesProperty in modulesProperties)
            {
                // A missing value takes part as 0 m so it can never win the maximum, but it still
                // lowers the status.
                if (modulesProperty.IsNull)
                {
                    results.Add(new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete));
                    countAllValues = false;
                }
                else
                {
                    results.Add(new CalculationResult(modulesProperty));
                }
            }

            // An empty input gives 0 m Incomplete instead of a maximum over nothing.
            if (!results.Any())
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            // The comparison used by Max is the one ValueWithUnit provides.
            var max = results.Select(item => item.ValueWithUnit).Max();
            var status = countAllValues ? CalculationStatus.Complete : CalculationStatus.Incomplete;
            return new CalculationResult(max, status);
        }

        /// <summary>
        /// Variant of CalculateDimensionInDouble that takes the maximum over the results' Value
        /// objects and then returns the first result holding that value. A missing entry is
        /// recognised by a null reference here, not by IsNull.
        /// </summary>
        public static CalculationResult CalculateDimensionInInt(IEnumerable<ValueWithUnit> modulesProperties)
        {
            var results = new List<CalculationResult>();
            var countAllValues = true;
            foreach (var modulesProperty in modulesProperties)
            {
                if (null == modulesProperty)
                {
                    results.Add(new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete));
                    countAllValues = false;
                }
                else
                {
                    results.Add(new CalculationResult(modulesProperty));
                }
            }

            if (!results.Any())
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            // The maximum is taken over the boxed Value objects, so it relies on how those
            // compare.
            var maxProperty = results.Max(item => item.Value);
            // Reference or Equals match picks the first result with the maximum; its ValueWithUnit
            // is what is returned.
            var max = results.First(item => item.Value == maxProperty);
            var status = countAllValues ? CalculationStatus.Complete : CalculationStatus.Incomplete;
            return new CalculationResult(max.ValueWithUnit, status);
        }

        /// <summary>
        /// Sums module widths per rack and returns the widest rack, plus the extra ET200_SP width
        /// from AddSpecialModuleWidth. For example, rack A with 15 mm and 20 mm modules and rack B
        /// with one 50 mm module give max(35 mm, 50 mm) = 50 mm.
        /// </summary>
        public static CalculationResult CalculateDimensionModulesWidth(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
        {
            // A device with no plugged modules gives 0 m Incomplete before any rack lookup.
            var modulesInRacks = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice).ToList();

            if (!modulesInRacks.Any())
            {
                return new CalculationResult("0".As(Unit.Meter), CalculationStatus.Incomplete);
            }

            var rackWidth = new Dictionary<Rack, CalculationResult>();

            // for each rack get deviceDimensionModulesWidth and get the rackMaximum
            // then set point for point and get the maximum
            foreach (var countModule in modulesInRacks)
            {
                // The module's rack is found through the first incoming slot whose source is not
                // the module itself, and that slot's rack; First throws if the module has no such
                // slot.
                var rack = SlotHelper.GetRack(solutionGraph, ModuleHelper.GetSlotsIncomming(solutionGraph, countModule).First(s => s.Source as Module != countModule));
                var sum = "0".As(Unit.Meter);
                // The running sum for the rack is carried in the dictionary between modules, so
                // each module adds to what the earlier modules of the same rack left.
                if (rackWidth.ContainsKey(rack))
                {
                    sum += (ValueWithUnit)rackWidth[rack].Value;
                }
                var moduleWidth = productService.GetArticlePropertyValue(countModule.Mlfb, "Width");
                // A missing width leaves the rack sum unchanged and stores it with Incomplete
                // status.
                if (null == moduleWidth)
                {
                    rackWidth.SetKeyValue(rack, new CalculationResult(sum, CalculationStatus.Incomplete));
                }
                else
                {
                    sum += moduleWidth;
                    rackWidth.SetKeyValue(rack, new CalculationResult(sum));
                }
            }

            // The overall status is Complete only if every rack entry is complete.
            var status = rackWidth.Values.All(rack => rack.IsCompleted) ? CalculationStatus.Complete : CalculationStatus.Incomplete;
            // The widest rack's sum is passed on so the extra module width can be added for the
            // matching device type.
            return AddSpecialModuleWidth(new CalculationResult(rackWidth.Values.Select(v => v.ValueWithUnit).Max(), status),
                                         currentDevice, productService);
        }

        /// <summary>
        /// Device weight is the sum of the Weight of all articles plugged into its racks, with
        /// Incomplete status when any weight is missing. A device with no articles gives 0 g
        /// Incomplete.
        /// </summary>
        public static CalculationResult CalculateDimensionWeight(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            var modulesProperties = DeviceHelper.GetArticlesPluggedInRacks(solutionGraph, device).Select(
                module => productService.GetArticlePropertyValue(module.Mlfb, "Weight")).ToList();

            if (!modulesProperties.Any())
            {
                return new CalculationResult("0".As(Unit.Gram), CalculationStatus.Incomplete);
            }

            var weightSum = CalculateTotalSumFromPropertiesInDouble(modulesProperties, Unit.Meter);
            return new CalculationResult(weightSum.ValueWithUnit, weightSum.Status);
        }

        /// <summary>
        /// Builds a one-row table with the device's digital input, digital output, analog input and
        /// analog output signal counts. Each cell adds the counts of the matching signal modules to
        /// the onboard counts of the plugged CPUs.
        /// </summary>
        public static CalculationResult CalculateInputOutputSignals(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            // Digital input modules are the groups that are both digital and signal input groups;
            // the three intersections below follow the same pattern.
            var inputDigitalModuleGroups = ArticleGroup.DigitalModules.Intersect(ArticleGroup.SignalInputModules);
            var inputDigitalModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, inputDigitalModuleGroups, solutionGraph, productService);

            var outputDigitalModuleGroups = ArticleGroup.DigitalModules.Intersect(ArticleGroup.SignalOutputModules);
            var outputDigitalModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, outputDigitalModuleGroups, solutionGraph, productService);

            var inputAnalogModuleGroups = ArticleGroup.AnalogModules.Intersect(ArticleGroup.SignalInputModules);
            var inputAnalogModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, inputAnalogModuleGroups, solutionGraph, productService).ToList();

            var outputAnalogModuleGroups = ArticleGroup.AnalogModules.Intersect(ArticleGroup.SignalOutputModules);
            var outputAnalogModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, outputAnalogModuleGroups, solutionGraph, productService);

            // CPUs are fetched separately because their onboard signals are added to each total.
            var cpus = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, new List<String> { "Cpu" }, solutionGraph, productService).ToList();

            var resultTable = new DataTable();
            resultTable.Columns.Add(new DataColumn("Limits.DigitalInput", typeof(CalculationResult)));
            resultTable.Columns.Add(new DataColumn("Limits.DigitalOutput", typeof(CalculationResult)));
            resultTable.Columns.Add(new DataColumn("Limits.AnalogInput", typeof(CalculationResult)));
            resultTable.Columns.Add(new DataColumn("Limits.AnalogOutput", typeof(CalculationResult)));

            // DigitalInput
            var digitalInputSum = CalculateTotalSumFromPropertiesInInt(inputDigitalModules.Where(module => !productService.IsMemberOfArticleGroup(module.Mlfb, "CommunicationModule")).Select(
                digitalModule => productService.GetArticlePropertyValue(digitalModule.Mlfb, "DigitalInputCount")), Unit.Number);
            // Sum of the CPUs' onboard digital inputs; CPUs lacking the property are skipped.
            var cpsDiSum = CalculateSignalForCpus(cpus, "DigitalInputCount", productService);

            // The status comes from the module sum only, so a CPU without onboard data does not
            // make the cell Incomplete.
            var diCpuSum = new CalculationResult(digitalInputSum.ValueWithUnit + cpsDiSum, digitalInputSum.Status);

            // DigitalOutput
            var digitalOutputSum = CalculateTotalSumFromPropertiesInInt(outputDigitalModules.Where(module => !productService.IsMemberOfArticleGroup(module.Mlfb, "CommunicationModule")).Select(
                digitalModule => productService.GetArticlePropertyValue(digitalModule.Mlfb, "DigitalOutputCount")), Unit.Number);
            var cpsDoSum = CalculateSignalForCpus(cpus, "DigitalOutputCount", productService);

            var doCpuSum = new CalculationResult(digitalOutputSum.ValueWithUnit + cpsDoSum, digitalOutputSum.Status);

            // AnalogInput
            var aiModules = inputAnalogModules.Where(module => !productService.IsMemberOfArticleGroup(module.Mlfb, "CommunicationModule"));
            // If none of the analog input modules belongs to the InputSize article group, the
            // plain AnalogInputCount is used. Otherwise CalculateAnalogInputCount lets
            // resistance-configured modules use their thermometer channel count. Communication
            // modules are excluded in both cases.
            var analogInputSum = CalculateTotalSumFromPropertiesInInt(
                inputAnalogModules.All(module => !productService.IsMemberOfArticleGroup(module.Mlfb, "InputSize"))
                    ? aiModules.Select(aiModule => productService.GetArticlePropertyValue(aiModule.Mlfb, "AnalogInputCount"))
                    : CalculateAnalogInputCount(productService, aiModules),
                Unit.Number);
            var cpsAiSum = CalculateSignalForCpus(cpus, "AnalogInputCount", productService);

            var aiCpuSum = new CalculationResult(analogInputSum.ValueWithUnit + cpsAiSum, analogInputSum.Status);

            // AnalogOutput
            var analogOutputSum = CalculateTotalSumFromPropertiesInInt(outputAnalogModules.Where(module => !productService.IsMemberOfArticleGroup(module.Mlfb, "CommunicationModule")).Select(
                aoModule => productService.GetArticlePropertyValue(aoModule.Mlfb, "AnalogOutputCount")), Unit.Number);
            var cpsAoSum = CalculateSignalForCpus(cpus, "AnalogOutputCount", productService);

            var aoCpuSum = new CalculationResult(analogOutputSum.ValueWithUnit + cpsAoSum, analogOutputSum.Status);

            // Cell order must match the column order added above.
            resultTable.Rows.Add(diCpuSum, doCpuSum, aiCpuSum, aoCpuSum);

            return new CalculationResult(resultTable);
        }

        /// <summary>
        /// Counts the device's racks whose RackType is "Extension" and returns the count as a
        /// number value, so two extension racks give 2.
        /// </summary>
        public static ValueWithUnit CalculateLimitsExtensionRackCountCurrent(Device device, ISolutionGraph solutionGraph)
        {
            return Convert.ToDouble((from ra in DeviceHelper.GetRacks(solutionGraph, device, false) where ra.RackType == "Extension" select ra).Count()).As(Unit.Number);
        }

        /// <summary>
        /// Maximum number of extension racks as stated by the first CPU found; 0 when the device
        /// has no CPU. With several CPUs, only the first is used.
        /// </summary>
        public static int CalculateLimitsExtensionRackCountMax(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            // show only one value, when there are multiple CPUs select only the first one
            var cpu = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", solutionGraph, productService).FirstOrDefault();

            if (null != cpu)
            {
                // AsInt turns the looked-up value into the returned int.
                return productService.GetArticlePropertyValue(cpu.Mlfb, "MaxExtensionRacks").AsInt();
            }

            return 0;
        }

        /// <summary>
        /// Counts modules plugged into the device's racks, leaving out interface modules and power
        /// supplies. A rack with an interface module, a power supply and five I/O modules gives 5;
        /// null arguments give 0.
        /// </summary>
        public static CalculationResult CalculateModulesCountWithoutInterfaceModulePowerSupply(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == device)
            {
                return new CalculationResult("0".As(Unit.Number));
            }

            if (null == solutionGraph)
            {
                return new CalculationResult("0".As(Unit.Number));
            }

            if (null == productService)
            {
                return new CalculationResult("0".As(Unit.Number));
            }

            // A module in either excluded group is dropped, even if it also belongs to other
            // groups.
            var modulesProperties = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device)
                .Where(m => !productService.IsMemberOfArticleGroup(m.Mlfb, "Interfacemodule")
                    && !productService.IsMemberOfArticleGroup(m.Mlfb, "PowerSupply"));

            return new CalculationResult(modulesProperties.Count().ToString().As(Unit.Number));
        }

        /// <summary>
        /// Tallest module height in the given rack; modules without a Height are ignored. A rack
        /// with no device or no modules gives a null value in meters.
        /// </summary>
        public static ValueWithUnit CalculateModulesHeightWithoutAccessories(Rack rack, ISolutionGraph solutionGraph, IProductService productService)
        {
            var device = solutionGraph.GetDevice(rack);
            if (null == device)
            {
                return ValueWithUnit.CreateNull(Unit.Meter);
            }

            var moduleProperties = RackHelper.GetPluggedModules(solutionGraph, rack).ToList();
            if (!moduleProperties.Any())
            {
                return ValueWithUnit.CreateNull(Unit.Meter);
            }

            // Missing heights are filtered out before the maximum, so they neither win nor lower
            // any status.
            return
                moduleProperties.Select(module => productService.GetArticlePropertyValue(module.Mlfb, "Height")).Where(width => !width.IsNull)
                    .Select(height => height).Max();
        }

        /// <summary>
        /// Sum of the widths of the modules in the rack, plus the extra ET200_SP width from
        /// GetSpecialModuleWidth. Missing widths are skipped, and a rack with no device or no
        /// modules gives a null value in meters.
        /// </summary>
        public static ValueWithUnit CalculateModulesWidth(Rack rack, ISolutionGraph solutionGraph, IProductService productService)
        {
            var device = solutionGraph.GetDevice(rack);
            if (null == device)
            {
                return ValueWithUnit.CreateNull(Unit.Meter);
            }

            var moduleProperties = RackHelper.GetPluggedModules(solutionGraph, rack).ToList();
            if (!moduleProperties.Any())
            {
                return ValueWithUnit.CreateNull(Unit.Meter);
            }

            // DefaultIfEmpty keeps Sum from running on an empty sequence when every width is
            // missing; for non-ET200_SP devices the added term is a null value in meters.
            return
                moduleProperties.Select(module => productService.GetArticlePropertyValue(module.Mlfb, "Width"))
                    .Where(width => !width.IsNull).DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Meter))
                    .Sum()
                + GetSpecialModuleWidth(device, productService);
        }

        /// <summary>
        /// Total parameter count of the modules in the device's racks, summed from the Parameters
        /// property; no modules give 0. A missing value makes the sum Incomplete.
        /// </summary>
        public static CalculationResult CalculateParameterCount(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            var modulesInRacks = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device).ToList();
            if (!modulesInRacks.Any())
            {
                return new CalculationResult("0".As(Unit.Number));
            }

            return CalculateTotalSumFromPropertiesInDouble(modulesInRacks.Select(module => productService.GetArticlePropertyValue(module.Mlfb, "Parameters")),
                                                           Unit.Number);
        }

        /// <summary>
        /// Power loss of the device as the sum of each module's PowerLoss in watts, with power
        /// supplies excluded; no remaining modules give 0 W Incomplete.
        /// </summary>
        public static CalculationResult CalculatePowerLoss(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            // Power supplies are removed before the empty check, so a device with only power
            // supplies also gives 0 W Incomplete.
            var modulesInRacks = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device)
                .Where(module => !productService.IsMemberOfArticleGroup(module.Mlfb, "PowerSupply")).ToList();
            if (!modulesInRacks.Any())
            {
                return new CalculationResult("0".As(Unit.Watt), CalculationStatus.Incomplete);
            }

            return CalculateTotalSumFromPropertiesInDouble(
                modulesInRacks.Select(module => productService.GetArticlePropertyValue(module.Mlfb, "PowerLoss")), Unit.Watt);
        }

        /// <summary>
        /// Builds one table row per power segment from GetPowerSegments, with the segment number,
        /// the backplane bus power its consumers draw, and the power its supply modules provide.
        /// Without segments, the table has a single advice column and one row with a null text
        /// value.
        /// </summary>
        public static CalculationResult CalculatePowerSegements(Device device, ISolutionGraph solutionGraph, IProductService productService, bool hasCpu)
        {
            var resultTable = new DataTable();

            // The segments are materialised so the count check and the loop use the same list.
            var segmentList = GetPowerSegments(device, solutionGraph, productService, hasCpu).ToList();
            if (segmentList.Count > 0)
            {
                resultTable.Columns.Add(new DataColumn("Limits.Powersegment", typeof(CalculationResult)));
                resultTable.Columns.Add(new DataColumn("Limits.PowerSegmentsTable.Current", typeof(CalculationResult)));
                resultTable.Columns.Add(new DataColumn("Limits.PowerSegmentsTable.Max", typeof(CalculationResult)));

                foreach (var powerSegment in segmentList)
                {
                    var pseo = powerSegment.PowerSegmentConsumers.ToList();
                    // Supplied power of a segment is the sum of PowerSupplyBackplaneBus over its
                    // supply modules. A module whose SupplyVoltageConnected property is the text
                    // "False" provides nothing and is left out.
                    var powerSegementLoss =
                        CalculateTotalSumFromPropertiesInDouble(
                            powerSegment.PowerSegementSupplyModules
                                .Where(m => m.Properties.GetKeyValue("SupplyVoltageConnected") as string != bool.FalseString)
                                .Select(module => productService.GetArticlePropertyValue(module.Mlfb, "PowerSupplyBackplaneBus")), Unit.Watt);

                    // Property exists, FALSE means power supply pins are not connected.
                    var powerConsumption = pseo.Where(m => !productService.IsMemberOfArticleGroup(m.Mlfb, "Cpu")
                        && !productService.IsMemberOfArticleGroup(m.Mlfb, "Interfacemodule")
                        && !productService.IsMemberOfArticleGroup(m.Mlfb, "PowerSupply") || m.Properties.GetKeyValue("SupplyVoltageConnected") as string == bool.FalseString).Select(
                            module => productService.GetArticlePropertyValue(module.Mlfb, "PowerConsumptionBackplaneBus"));

                    // Consumers are segment members that are not CPU, interface module or power
                    // supply, plus any module whose supply pins are set to "False". Because &&
                    // binds tighter than ||, such an unconnected supply counts as a consumer. A
                    // segment with no consumers gets a null value in watts, marked Incomplete.
                    CalculationResult currentPowerConsumption;
                    if (powerConsumption.Any())
                    {
                        currentPowerConsumption = CalculateTotalSumFromPropertiesInDouble(powerConsumption, Unit.Watt);
                    }
                    else
                    {
                        currentPowerConsumption = new CalculationResult(ValueWithUnit.CreateNull(Unit.Watt), CalculationStatus.Incomplete);
                    }

                    // Cell order is segment number, consumption, supply, matching the three
                    // columns.
                    resultTable.Rows.Add(
                        new CalculationResult(ValueWithUnit.Create(powerSegment.Count.ToString(), Unit.Number)),
                        currentPowerConsumption,
                        powerSegementLoss);
                }
            }
            else
            {
                // This column replaces the three segment columns when no segment was found.
                resultTable.Columns.Add(new DataColumn("Limits.PowerSegmentTableAdviceNoPowerSegment", typeof(CalculationResult)));
                resultTable.Rows.Add(new CalculationResult(ValueWithUnit.CreateNull(Unit.String)));
            }

            return new CalculationResult(resultTable);
        }

        /// <summary>
        /// Width of one rack as the sum of its modules' widths. Modules in the RedundantBundle
        /// group each get 2 added, in the unit of the first redundant module's Width. An empty rack
        /// gives 0 m.
        /// </summary>
        public static ValueWithUnit CalculateRackWidth(Rack rack, Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
        {
            var width = "0".As(Unit.Meter);

            var moduleProperties = RackHelper.GetPluggedModules(solutionGraph, rack).ToList();
            if (!moduleProperties.Any())
            {
                return width;
            }

            // Redundant modules are split off so their widths can be enlarged before summing.
            var redundancyModules = moduleProperties.Where(module => productService.IsMemberOfArticleGroup(module.Mlfb, "RedundantBundle")).ToList();
            var modules = moduleProperties.Except(redundancyModules);

            var redundancyModuleWidth = "0".As(Unit.Meter);

            // Extend the width for an redundant module waste up to +20mm
            if (redundancyModules.Any())
            {
                // Only the first redundant module's Width unit is read, and it is used for the
                // addition on every redundant module.
                var sourceUnit = productService.GetArticlePropertyValue(redundancyModules.First().Mlfb, "Width").Unit;
                redundancyModuleWidth = redundancyModules.Select(
                    module => productService.GetArticlePropertyValue(module.Mlfb, "Width") + ("2").As(sourceUnit)).DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Meter)).Sum();
            }

            // Non-redundant module widths are summed, and the enlarged redundant widths are added
            // on top.
            width = modules.Select(module => productService.GetArticlePropertyValue(module.Mlfb, "Width"))
                           .DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Meter))
                           .Sum()
                    + redundancyModuleWidth;

            return width;
        }

        /// <summary>
        /// Sums one onboard signal property over the given CPUs, skipping CPUs without it; no
        /// values give a null value with the Number unit.
        /// </summary>
        private static ValueWithUnit CalculateSignalForCpus(IEnumerable<Module> cpus, string signalType, IProductService productService)
        {
            return cpus.Select(cpu => productService.GetArticlePropertyValue(cpu.Mlfb, signalType))
                       .Where(signalCount => !signalCount.IsNull)
                       .DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Number))
                       .Sum();
        }

        /// <summary>
        /// Reads the article's SumCurrent property as an ampere value through
        /// GetDoubleFromPropertiesContainer.
        /// </summary>
        public static ValueWithUnit CalculateSumCurrent(Cyravex.Business.Model.IArticle article)
        {
            return GetDoubleFromPropertiesContainer(article, "SumCurrent", 0d);
        }

        /// <summary>
        /// Sums the values and returns Complete only if none is missing. An empty input gives a
        /// null value of the given unit with Incomplete status; only in that empty case does a null
        /// unit throw UnitException.
        /// </summary>
        public static CalculationResult CalculateTotalSumFromPropertiesInDouble(IEnumerable<ValueWithUnit> modulesProperties, Unit unit)
        {
            // Any runs before ToList, so the input sequence is enumerated twice and a lazy query
            // runs its lookups twice.
            if (!modulesProperties.Any())
            {
                if (null == unit)
                {
                    throw new UnitException("Could not create ValueWithUnit without an Unit");
                }
                return new CalculationResult(ValueWithUnit.CreateNull(unit), CalculationStatus.Incomplete);
            }
            var moduleList = modulesProperties.ToList();
            // DefaultIfEmpty cannot take effect here because the empty case returned above.
            var sum = moduleList.DefaultIfEmpty(ValueWithUnit.CreateNull(unit)).Sum();
            // Missing values still go into Sum; the status is what tells callers that the total
            // lacks data.
            var status = moduleList.Any(x => x.IsNull) ? CalculationStatus.Incomplete : CalculationStatus.Complete;

            return new CalculationResult(sum, status);
        }

        /// <summary>
        /// Same rules as CalculateTotalSumFromPropertiesInDouble, but returns the largest value
        /// instead of the sum.
        /// </summary>
        public static CalculationResult CalculateMaxFromPropertiesInDouble(IEnumerable<ValueWithUnit> modulesProperties, Unit unit)
        {
            if (!modulesProperties.Any())
            {
                if (null == unit)
                {
                    throw new UnitException("Could not create ValueWithUnit without an Unit");
                }

                return new CalculationResult(ValueWithUnit.CreateNull(unit), CalculationStatus.Incomplete);
            }
            var moduleList = modulesProperties.ToList();
            var sum = moduleList.DefaultIfEmpty(ValueWithUnit.CreateNull(unit)).Max();
            var status = moduleList.Any(x => x.IsNull) ? CalculationStatus.Incomplete : CalculationStatus.Complete;

            return new CalculationResult(sum, status);
        }

        /// <summary>
        /// Sums the values like CalculateTotalSumFromPropertiesInDouble but without the empty
        /// check. An empty input gives a null value of the given unit with Complete status, because
        /// no element is missing.
        /// </summary>
        public static CalculationResult CalculateTotalSumFromPropertiesInInt(IEnumerable<ValueWithUnit> modulesProperties, Unit unit)
        {
            var moduleList = modulesProperties.ToList();
            var sum = moduleList.DefaultIfEmpty(ValueWithUnit.CreateNull(unit)).Sum();
            var status = moduleList.Any(x => x.IsNull) ? CalculationStatus.Incomplete : CalculationStatus.Complete;

            return new CalculationResult(sum, status);
        }

        /// <summary>
        /// Checks that an article's allowed temperature range covers the range set on the device.
        /// For example, a device set to -20 to 60 and an article rated -25 to 55 pass the minimum
        /// check but fail the maximum, since 55 &lt; 60.
        /// </summary>
        public static bool CheckArticleTemperature(string mlfb, Device device, IProductService productService)
        {
            // The device limits are stored as text and parsed with the invariant culture, so
            // "-20.5" is read the same under any UI culture.
            var minTemperature = device.Properties.GetKeyValue("TemperatureMin") as string;
            if (!String.IsNullOrEmpty(minTemperature))
            {
                var minTemperatureArticle = GetAllowedMinTemperature(mlfb, device, productService);
                // An article whose lowest allowed temperature is higher than the device minimum
                // fails the check. Missing article data throws from GetAllowedTemperature rather
                // than returning false.
                if (minTemperatureArticle.AsDouble() > double.Parse(minTemperature, CultureInfo.InvariantCulture))
                {
                    return false;
                }
            }

            var maxTemperature = device.Properties.GetKeyValue("TemperatureMax") as string;
            // No maximum set on the device means only the minimum is checked.
            if (String.IsNullOrEmpty(maxTemperature))
            {
                return true;
            }
            var maxTemperatureArticle = GetAllowedMaxTemperature(mlfb, device, productService);
            // The article passes when its maximum is at least the device maximum; equal values
            // pass.
            return !(maxTemperatureArticle.AsDouble() < double.Parse(maxTemperature, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Current from power at a fixed 24 V, I = P / U; for example 12 W gives 0.5.
        /// </summary>
        public static ValueWithUnit ConvertPowerToCurrentFor24VModule(ValueWithUnit powerConsumptionInWatt)
        {
            return powerConsumptionInWatt / 24.0.As(Unit.Volt);
        }

        /// <summary>
        /// Maximum allowed temperature of the article for the device's installation position; see
        /// GetAllowedTemperature for the fallback and the exception.
        /// </summary>
        public static ValueWithUnit GetAllowedMaxTemperature(string mlfb, Device device, IProductService productService)
        {
            var propertyKey = GetMaxTemperaturePropertyKey(device);
            return GetAllowedTemperature(mlfb, device, productService, propertyKey);
        }

        public static ValueWithUnit GetAllowedMinTemperature(string mlfb, Device device, IProductService productService)
        {
            var propertyKey = GetMinTemperaturePropertyKey(device);
            return GetAllowedTemperature(mlfb, device, productService, propertyKey);
        }

        /// <summary>
        /// Looks up a temperature property on the article and, if it is missing there, on the
        /// device type id used as an article number.
        /// </summary>
        private static ValueWithUnit GetAllowedTemperature(string mlfb, Device device, IProductService productService, string propertyKey)
        {
            var temperature = productService.GetArticlePropertyValue(mlfb, propertyKey);

            if (temperature.IsNull)
            {
                // The device type id is used as a product key, so device-wide defaults apply to
                // articles without their own value.
                temperature = productService.GetArticlePropertyValue(device.DeviceTypeId, propertyKey);
            }

            if (temperature.IsNull)
            {
                // When neither the article nor the device type has the value, the lookup throws
                // instead of returning a null temperature.
                throw new CalculationServiceException("Data in Database not found " + propertyKey + " MLFB: " + mlfb);
            }
            return temperature;
        }

        public static ValueWithUnit GetAnalogInputResolution(string mlfb, IProductService productService)
        {
            return GetPropertyOrFallbackProperty(mlfb, productService, "AnalogInputResolution", "AnalogResolution");
        }

        public static ValueWithUnit GetAnalogOutputResolution(string mlfb, IProductService productService)
        {
            return GetPropertyOrFallbackProperty(mlfb, productService, "AnalogOutputResolution", "AnalogResolution");
        }

        /// <summary>
        /// Reads both allowed temperatures of an article for the device's installation position
        /// into the out parameters. The same article-then-device-type fallback applies, and missing
        /// data throws CalculationServiceException, so the method returns true or throws.
        /// </summary>
        public static bool GetArticleTemperature(string mlfb, Device device, IProductService productService, out double maxTemp, out double minTemp)
        {
            var installationPosition = device.Properties.GetKeyValue("InstallationPosition") as string;

            string minTemperatureSetting, maxTemperatureSetting;
            // No position or "horizontal" selects the horizontal keys; any other text selects the
            // vertical keys.
            if (string.IsNullOrEmpty(installationPosition) || installationPosition == "horizontal")
            {
                minTemperatureSetting = "TemperatureMinHorizontalInstallation";
                maxTemperatureSetting = "TemperatureMaxHorizontalInstallation";
            }
            else
            {
                minTemperatureSetting = "TemperatureMinVerticalInstallation";
                maxTemperatureSetting = "TemperatureMaxVerticalInstallation";
            }

            var minTemperature = productService.GetArticlePropertyValue(mlfb, minTemperatureSetting);

            if (minTemperature.IsNull)
            {
                minTemperature = productService.GetArticlePropertyValue(device.DeviceTypeId, minTemperatureSetting);
            }

            if (minTemperature.IsNull)
            {
                throw new CalculationServiceException("Data in Database not found " + minTemperatureSetting + " MLFB: " + mlfb);
            }
            // minTemp is assigned before the maximum is looked up, but a throw on the maximum
            // still leaves the caller without usable out values.
            minTemp = minTemperature.AsDouble();

            var maxTemperature = productService.GetArticlePropertyValue(mlfb, maxTemperatureSetting);

            if (maxTemperature.IsNull)
            {
                maxTemperature = productService.GetArticlePropertyValue(device.DeviceTypeId, maxTemperatureSetting);
            }

            if (maxTemperature.IsNull)
            {
                throw new CalculationServiceException("Data in Database not found " + maxTemperatureSetting + " MLFB: " + mlfb);
            }
            maxTemp = maxTemperature.AsDouble();

            return true;
        }

        /// <summary>
        /// Article number of the first CPU in the device's racks, or null when there is none.
        /// </summary>
        public static string GetCpuMlfb(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            return GetCpuModule(device, solutionGraph, productService)?.Mlfb;
        }

        /// <summary>
        /// First plugged CPU of the device, or null when the helper returns null or finds no CPU.
        /// </summary>
        public static Article GetCpuModule(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
        {
            var cpus =
                SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice, new List<string> { "Cpu" }, solutionGraph,
                                                                              productService);

            if (cpus == null)
            {
                return null;
            }

            return cpus.FirstOrDefault();
        }

        /// <summary>
        ///     Gets the given module and the modules plugged after it in the rack, up to the next module that has a
        ///     24 volt interface on the backplane bus.
        /// </summary>
        /// <param name="firstModule">The module with the highest power consumption </param>
        public static IEnumerable<Module> GetDc24VoltGroup(ISolutionGraph solutionGraph, Rack rack, Module firstModule)
        {
            // Slots holding a module are ordered by position; everything before firstModule is
            // skipped, and modules are then taken up to the next one with a DC 24 V interface. For
            // slots A, B, C, D(24 V), E and firstModule B, the result is B, C. A firstModule not
            // in the rack gives an empty sequence.
            return
                RackHelper.GetSlots(solutionGraph, rack).Where(
                    slot => SlotHelper.HasModule(solutionGraph, slot))
                    .OrderBy(
                        slot => slot.SlotPositionInRack)
                    .Select(
                        slot => SlotHelper.GetModule(solutionGraph, slot))
                    .SkipWhile(
                        module => module != firstModule)
                    .TakeWhile(
                        module => module == firstModule || !HasDc24VoltInterface(solutionGraph, module));
        }

        /// <summary>
        /// Reads the named article property as text and converts it to an ampere value, whatever
        /// property name is passed.
        /// </summary>
        public static ValueWithUnit GetDoubleFromPropertiesContainer(Cyravex.Business.Model.IArticle article, string propertyName, double defaultValue)
        {
            return (article.Properties.GetKeyValue(propertyName) as string).As(Unit.Ampere);
        }

        /// <summary>
        /// Looks up a property by id through GetPropertyValueById with false as the third argument,
        /// and passes the result through ReplaceNullValue with double.NaN.
        /// </summary>
        public static ValueWithUnit GetDoublePropertyValue(IProductService productService, string id, string propertyKey)
        {
            return productService.GetPropertyValueById(id, propertyKey, false).ReplaceNullValue(double.NaN);
        }

        /// <summary>
        /// Maps the device type to the key of the limit that holds its width: S7_1500 and ET200_MP
        /// use the module-based width, ET200_SP the device dimension width. Any other type throws,
        /// and a null device throws ArgumentNullException.
        /// </summary>
        public static string GetLimitsWidthConstant(Device device)
        {
            if (null == device)
            {
                throw new ArgumentNullException("device");
            }

            // New device types must be added here, or every width lookup for them throws.
            switch (device.DeviceTypeId)
            {
                // S7 1500 has a width dependency from the modules, but the racks have constant widths too 
                case "S7_1500":
                    return "Limits.DeviceDimensionModules.Width";

                case "ET200_MP":
                    return "Limits.DeviceDimensionModules.Width";

                case "ET200_SP":
                    return "Limits.DeviceDimension.Width";

                default:
                    throw new Exception(string.Format("Unkown type of device '{0}'", device.DeviceTypeId));
            }
        }

        /// <summary>
        /// Selects the maximum-temperature key for the device's installation position: horizontal
        /// for no position or "horizontal", vertical otherwise.
        /// </summary>
        private static string GetMaxTemperaturePropertyKey(Device device)
        {
            var installationPosition = device.Properties.GetKeyValue("InstallationPosition") as string;

            string propertyKey;
            if (string.IsNullOrEmpty(installationPosition) || installationPosition == "horizontal")
            {
                propertyKey = "TemperatureMaxHorizontalInstallation";
            }
            else
            {
                propertyKey = "TemperatureMaxVerticalInstallation";
            }

            return propertyKey;
        }

        /// <summary>
        /// Minimum-temperature counterpart of GetMaxTemperaturePropertyKey, with the same position
        /// rule.
        /// </summary>
        private static string GetMinTemperaturePropertyKey(Device device)
        {
            var installationPosition = device.Properties.GetKeyValue("InstallationPosition") as string;

            string propertyKey;
            if (string.IsNullOrEmpty(installationPosition) || installationPosition == "horizontal")
            {
                propertyKey = "TemperatureMinHorizontalInstallation";
            }
            else
            {
                propertyKey = "TemperatureMinVerticalInstallation";
            }

            return propertyKey;
        }

        /// <summary>
        /// Racks of the device whose Type is not "Extension"; the result is lazy and filters when
        /// enumerated.
        /// </summary>
        public static IEnumerable<Rack> GetNonExtensionRacks(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return solutionGraph.GetRacks(currentDevice).Where(ra => ra.Type != "Extension");
        }

        /// <summary>
        /// Splits the device's modules into power segments by walking each rack in slot order. A
        /// power supply opens a new segment, and so does an end component (CPU when hasCpu,
        /// otherwise interface module) that does not directly follow a supply. Every module except
        /// those in the Powermodule group is collected as a consumer of the current segment.
        /// Segment numbers run from 1 across all racks.
        /// </summary>
        public static IEnumerable<PowerSegment> GetPowerSegments(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService, bool hasCpu)
        {
            var devicePowerSegments = new List<PowerSegment>();
            const string powerSegementBegin = "PowerSupply";
            const string powerSegementOtherEnd = "Cpu";
            const string powerSegementCpuEnd = "Interfacemodule";

            // hasCpu selects the end component by its constant: "Cpu" when true, "Interfacemodule"
            // when false.
            var endComponentAsString = hasCpu ? powerSegementOtherEnd : powerSegementCpuEnd;

            var powerSegmentCounter = 0;
            var powerSegementConsumers = new List<Module>();

            foreach (var rack in DeviceHelper.GetRacks(solutionGraph, currentDevice, false))
            {
                // Slot position decides the order, so a module's segment depends on where it is
                // plugged.
                var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack).OrderBy(mod => ArticleHelper.GetSlot(solutionGraph, mod).SlotPositionInRack);

                // Set when a supply is directly followed by the end component, so that the end
                // component does not open a second segment; it is reset for each rack.
                var powerConsumerEndComponentFirst = false;

                foreach (var module in pluggedModules)
                {
                    // Modules in the Powermodule group are ignored completely: they open no
                    // segment and are not consumers.
                    if (!productService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule"))
                    {
                        // Each time a segment opens, the consumers gathered so far are handed to
                        // the previous segment and a new list starts. Consumers found before the
                        // first segment are dropped, because the counter is still 0.
                        if (productService.IsMemberOfArticleGroup(module.Mlfb, powerSegementBegin))
                        {
                            var slot = ArticleHelper.GetSlot(solutionGraph, module);
                            var nextSlot = SlotHelper.GetSuccessorSlot(solutionGraph, slot);
                            if (null != nextSlot)
                            {
                                var nextModule = SlotHelper.GetModule(solutionGraph, nextSlot);
                                // Supply directly followed by the end component: both become the
                                // segment's supply modules. For example, in a rack with PS, CPU,
                                // DI, DO, PS2, AI and hasCpu true, segment 1 holds PS and CPU with
                                // consumers PS, CPU, DI, DO. Segment 2 holds PS2 with consumers
                                // PS2, AI.
                                if (null != nextModule && productService.IsMemberOfArticleGroup(nextModule.Mlfb, endComponentAsString))
                                {
                                    // Hands the finished consumer list to the segment opened last;
                                    // the index is the counter minus one because numbers start at
                                    // 1.
                                    if (powerSegementConsumers.Count > 0 && powerSegmentCounter > 0)
                                    {
                                        devicePowerSegments[powerSegmentCounter - 1].PowerSegmentConsumers =
                                            powerSegementConsumers;
                                    }
                                    powerSegementConsumers = new List<Module>();
                                    powerSegmentCounter = powerSegmentCounter + 1;
                                    // The new segment's number equals its position in the list
                                    // plus one, which the index above relies on.
                                    devicePowerSegments.Add(new PowerSegment(new List<Module> { module, nextModule }, powerSegmentCounter));
                                    powerConsumerEndComponentFirst = true;
                                }
                                else
                                {
                                    if (powerSegementConsumers.Count > 0 && powerSegmentCounter > 0)
                                    {
                                        devicePowerSegments[powerSegmentCounter - 1].PowerSegmentConsumers =
                                            powerSegementConsumers;
                                    }
                                    powerSegementConsumers = new List<Module>();
                                    powerSegmentCounter = powerSegmentCounter + 1;
                                    devicePowerSegments.Add(new PowerSegment(new List<Module> { module }, powerSegmentCounter));
                                }
                            }
                            else
                            {
                                if (powerSegementConsumers.Count > 0 && powerSegmentCounter > 0)
                                {
                                    devicePowerSegments[powerSegmentCounter - 1].PowerSegmentConsumers =
                                        powerSegementConsumers;
                                }
                                powerSegementConsumers = new List<Module>();
                                powerSegmentCounter = powerSegmentCounter + 1;
                                devicePowerSegments.Add(new PowerSegment(new List<Module> { module }, powerSegmentCounter));
                            }
                        }
                        else if (productService.IsMemberOfArticleGroup(module.Mlfb, endComponentAsString))
                        {
                            // An end component that was not just paired with a supply starts a
                            // segment of its own; one that was paired only clears the flag.
                            if (!powerConsumerEndComponentFirst)
                            {
                                if (powerSegementConsumers.Count > 0 && powerSegmentCounter > 0)
                                {
                                    devicePowerSegments[powerSegmentCounter - 1].PowerSegmentConsumers =
                                        powerSegementConsumers;
                                }
                                powerSegementConsumers = new List<Module>();
                                powerSegmentCounter = powerSegmentCounter + 1;
                                devicePowerSegments.Add(new PowerSegment(new List<Module> { module }, powerSegmentCounter));
                            }
                            else
                            {
                                powerConsumerEndComponentFirst = false;
                            }
                        }

                        // The module that opened a segment is added as its first consumer, so a
                        // supply is listed among its own segment's consumers.
                        powerSegementConsumers.Add(module);
                    }
                }
            }

            // The consumer list is not reset between racks, so the last open segment keeps
            // gathering modules from later racks until a new segment opens; this final step hands
            // the remainder to that last segment.
            if (powerSegementConsumers.Count != 0 && powerSegmentCounter > 0)
            {
                devicePowerSegments[powerSegmentCounter - 1].PowerSegmentConsumers =
                    powerSegementConsumers;
            }

            // An empty list when no supply or end component was found; CalculatePowerSegements
            // then shows the advice row.
            return devicePowerSegments;
        }

        /// <summary>
        /// Reads the property and, if it is missing, the fallback property of the same article;
        /// when both are missing, the missing value from the fallback lookup is returned.
        /// </summary>
        private static ValueWithUnit GetPropertyOrFallbackProperty(string mlfb, IProductService productService, string property, string fallbackProperty)
        {
            var articlePropertyValue = productService.GetArticlePropertyValue(mlfb, property);
            if (articlePropertyValue.IsNull)
            {
                articlePropertyValue = productService.GetArticlePropertyValue(mlfb, fallbackProperty);
            }
            return articlePropertyValue;
        }

        /// <summary>
        /// This Method is used to get the Width of the ET200 SP Server-Module
        /// </summary>
        private static ValueWithUnit GetSpecialModuleWidth(Device device, IProductService productService)
        {
            // Other device types get a null value in meters, so adding it in CalculateModulesWidth
            // contributes no real width.
            var deviceType = device.DeviceTypeId;
            if (deviceType != "ET200_SP")
            {
                return ValueWithUnit.CreateNull(Unit.Meter);
            }

            return productService.GetArticlePropertyValue("6ES7193-6PA00-0AA0", "Width");
        }

        /// <summary>
        /// A module has a DC 24 V interface when any of its network interfaces has the network type
        /// "Dc24Volt"; GetDc24VoltGroup stops at such modules.
        /// </summary>
        private static bool HasDc24VoltInterface(ISolutionGraph solutionGraph, Module module)
        {
            return
                NetworkHelper.GetNetworkInterfaces(solutionGraph, module).Any(
                    ni => ni.NetworkType == "Dc24Volt");
        }

        /// <summary>
        /// Parses with the invariant culture, so "1.5" means one and a half under any current
        /// culture; malformed text throws.
        /// </summary>
        private static double ParseDouble(string articlePropertyValue)
        {
            return double.Parse(articlePropertyValue, CultureInfo.InvariantCulture);
        }
    }
}
