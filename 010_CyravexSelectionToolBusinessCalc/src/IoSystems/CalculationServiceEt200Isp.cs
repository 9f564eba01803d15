/*
 * Computes limit values and per-module detail tables for one kind of distributed I/O device. The
 * inputs are the modules plugged in the device's racks, taken from a solution graph, with article
 * properties read through the product service held by the base class. Two public entry points
 * dispatch on a value name: CalculateAsResult returns one CalculationResult per limit and throws
 * for unknown names, while CalculateDetails returns a DataTable with one row per module and an
 * empty table for unknown names. Most maximum limits are read from the last plugged interface
 * module, and most current values are sums over plugged modules. Missing article data turns a
 * result's status from Limit into Warning while still returning a value.
 */
namespace Cyravex.SelectionTool.Business.Calculation.IoSystems
{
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
    using Cyravex.Collections.Generic;
    using Cyravex.Units;

    /// <summary>
    /// Calculation Service for ET 200iSP
    /// </summary>
    /// <seealso cref="Cyravex.SelectionTool.Business.Calculation.IoSystems.CalculationServiceBase" />
    internal class CalculationServiceEt200Isp : CalculationServiceBase
    {
        /// <summary>
        /// The ET200 iSP offset of the interface module chleft of the slots.
        /// </summary>
        private static readonly ValueWithUnit InterfaceModuleOffset = ValueWithUnit.Create(20, Unit.MilliMeter);

        /// <summary>
        /// The electronic modules: interfacemodule and electronicmodule
        /// </summary>
        private static readonly IEnumerable<string> ElectronicModules = new List<string>
        {
            "Interfacemodule",
            "ElectronicModule"
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculationServiceEt200Isp"/> class.
        /// </summary>
        /// <param name="productService">The product service.</param>
        public CalculationServiceEt200Isp(IProductService productService)
            : base(productService)
        {
        }

        /// <summary>
        /// Calculates the used address space.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with calculated address space
        /// </returns>
        private CalculationResult CalculateAdressSpaceInput(Device device, ISolutionGraph solutionGraph)
        {
            // The base value comes from the shared helper. This method only adds the extra input
            // bytes taken by digital input modules in counter or frequency meter mode, and folds
            // the helper's completeness into the status.
            var calculationResult = CalculationHelper.CalculateAdressSpaceInput(device, solutionGraph, this.ProductService);

            ValueWithUnit resultValue = calculationResult.ValueWithUnit;
            // Only digital input modules that have the channel usage property at all are visited.
            // Modules without it add nothing here and do not lower the status.
            var digitalInputModules =
                SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "DigitalInput", solutionGraph, this.ProductService)
                    .Where(m => m.Properties.GetKeyValue("DigitalInputChannelUsage") != null);

            // Stays true unless a visited module's usage value turns out not to be a string.
            var resultFlawless = true;

            foreach (var digitalInputModule in digitalInputModules)
            {
                // Modules without the property were filtered out above, so the as cast gives null
                // here only for a value that exists but is not a string.
                var usage = digitalInputModule.Properties.GetKeyValue("DigitalInputChannelUsage") as string;
                // A non-string usage adds no bytes and marks the total as incomplete, which ends
                // in a Warning.
                if (usage == null)
                {
                    resultFlawless = false;
                }

                // Both usage modes add the same 4 bytes on top of the base value, and any other
                // usage string adds nothing. Example: a base of 16 bytes, two modules in counter
                // mode and one in frequency meter mode gives 16 + 4 + 4 + 4 = 28 bytes.
                if ("DigitalInput6Counter2" == usage)
                {
                    resultValue += ValueWithUnit.Create(4, Unit.Byte);
                }
                else if ("DigitalInput6FrequencyMeter2" == usage)
                {
                    resultValue += ValueWithUnit.Create(4, Unit.Byte);
                }
            }

            // Limit needs both a complete helper result and a string usage on every visited
            // module. Otherwise the value is still returned, but flagged as Warning.
            var resultStatus = resultFlawless && calculationResult.IsCompleted
                ? CalculationStatus.Limit
                : CalculationStatus.Warning;

            return new CalculationResult(resultValue, resultStatus);
        }

        /// <summary>
        /// Calculates the used address space.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with calculated address space
        /// </returns>
        private CalculationResult CalculateAdressSpaceOutput(Device device, ISolutionGraph solutionGraph)
        {
            // Output address space gets no channel usage correction, so the shared helper's result
            // is passed through as is.
            return CalculationHelper.CalculateAdressSpaceOutput(device, solutionGraph, this.ProductService);
        }

        /// <summary>
        /// Calculates the width of the backplane bus.
        /// </summary>
        /// <param name="currentDevice">The current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with calculated backplanebus width
        /// </returns>
        private CalculationResult CalculateBackplaneBusWidth(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Modules whose article groups include either of these names are left out of the bus
            // width.
            var notBackplaneModules = new List<string> { "Interfacemodule", "PowerSupply" };
            // Each module is paired with its article groups, looked up once, and dropped if any of
            // its groups is in the exclusion list. The Width properties of the remaining modules
            // are summed in meters by the helper, which also sets the status.
            var calculationResult =
                CalculationHelper.CalculateTotalSumFromPropertiesInDouble(
                    DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice)
                        .Select(module => new { module, modulesGroups = this.ProductService.GetArticleGroupNames(module.Mlfb) })
                        .Where(a => !a.modulesGroups.Any(notBackplaneModules.Contains))
                        .Select(a => a.module)
                        .Select(module => this.ProductService.GetArticlePropertyValue(module.Mlfb, "Width")),
                    Unit.Meter);

            return calculationResult;
        }

        /// <summary>
        /// Calculates the detailed adress space.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>The <see cref="DataTable" /> with detailed address space.</returns>
        private DataTable CalculateDetailedAdressSpace(Device device, ISolutionGraph solutionGraph)
        {
            // Builds one row per plugged module, rack by rack in the helper's order. Each row
            // holds order number, slot, current input and output address space, and two maximum
            // columns that stay null.
            var racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);
            var columns = new[] { "Limits.OrderNumber", "MDC.CO.Slot", "Limits.AdressSpaceIn.Current", "Limits.AdressSpaceIn.Max", "Limits.AdressSpaceOut.Current", "Limits.AdressSpaceOut.Max" };

            var dataResult = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length, columns);
            // Rack names are appended to slot names only when there is more than one rack, so that
            // equal slot names in different racks can be told apart.
            var showRack = racks.Count > 1;

            foreach (var rack in racks)
            {
                foreach (var plugedModule in RackHelper.GetPluggedModules(solutionGraph, rack))
                    {
                        IEnumerable<string> modulesGroups = this.ProductService.GetArticleGroupNames(plugedModule.Mlfb);

                        // The shared helpers compute input and output space per module from the
                        // module and its groups. The output result is used unchanged, while the
                        // input value may still be corrected below.
                        var adressSpaceIn = DetailedCalculationHelper.CalculateDetailedAdressSpaceInputForEt200(plugedModule, modulesGroups, this.ProductService);
                        var adressSpaceOut = DetailedCalculationHelper.CalculateDetailedAdressSpaceOutputForEt200(plugedModule, modulesGroups, this.ProductService);

                        var valueAdressSpaceIn = adressSpaceIn.ValueWithUnit;
                        // Starts from the helper's completeness and can only be lowered below,
                        // never raised.
                        bool isFlawless = adressSpaceIn.IsCompleted;

                        // Intersecting with a one-element list is a membership test for the
                        // DigitalInput group.
                        if (new List<string> { "DigitalInput" }.Intersect(modulesGroups).Any())
                        {
                            // A digital input module without a channel usage property gets a
                            // Warning, but its value is still shown.
                            if (plugedModule.Properties.GetKeyValue("DigitalInputChannelUsage") == null)
                            {
                                isFlawless = false;
                            }

                            // Adds 4 bytes for counter or frequency meter usage, the same rule
                            // that CalculateAdressSpaceInput applies to the device total.
                            valueAdressSpaceIn += CalculateDigitalInputChannelUsage(plugedModule);
                        }

                        // A module shows an input value only if it is in a signal input group, and
                        // an output value only if it is in a signal output group. Every other cell
                        // gets a null string value.
                        var limitInput = modulesGroups.Intersect(ArticleGroup.SignalInputModules).Any();
                        var limitOutput = modulesGroups.Intersect(ArticleGroup.SignalOutputModules).Any();
                        CalculationStatus adressStatus = isFlawless ? CalculationStatus.Limit : CalculationStatus.Warning;

                        string slotName = ArticleHelper.GetSlot(solutionGraph, plugedModule).Name;

                        if (showRack)
                        {
                            // Example: slot "4" in a rack named "R2" becomes "4(R2)". A rack whose
                            // name is null adds nothing.
                            slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                        }

                        var calcModuleMlfb = new CalculationResult(ValueWithUnit.Create(plugedModule.Mlfb, Unit.String));
                        var calcSlotName = new CalculationResult(ValueWithUnit.Create(slotName, Unit.String));
                        // The status built above applies only to the input cell. The output cell
                        // keeps whatever status the output helper returned.
                        var calcAdressSpaceIn = limitInput ? new CalculationResult(valueAdressSpaceIn, adressStatus) : new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                        // No maximum is given per module, so this column stays null on every row.
                        var calcAdressSpaceInMax = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                        var calcAdressSpaceOut = limitOutput ? adressSpaceOut : new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                        var calcAdressSpaceOutMax = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                        // Rows are filled by position, so the argument order must match the column
                        // array above.
                        dataResult.Rows.Add(
                            calcModuleMlfb,
                            calcSlotName,
                            calcAdressSpaceIn,
                            calcAdressSpaceInMax,
                            calcAdressSpaceOut,
                            calcAdressSpaceOutMax);
                    }
            }

            return dataResult;
        }

        /// <summary>
        /// Calculates the detailed module dimensions.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>The details of the module dimensions.</returns>
        private DataTable CalculateDetailedModuleDimensions(Device device, ISolutionGraph solutionGraph)
        {
            // Rows hold each module's height and depth plus the width of its terminal module. A
            // final offset row is added when an interface module is plugged, mirroring the
            // terminal-module widths and offset used by CalculateDeviceDimensionModuleWidth.
            List<Rack> racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);
            var columns = new[] { "Limits.OrderNumber", "MDC.CO.Slot", "Limits.DeviceDimension.Height", "Limits.DeviceDimensionModules.Width", "Limits.DeviceDimension.Depth", "Limits.DeviceDimension.Width" };

            var dataResult = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length, columns);
            var showRack = racks.Count > 1;

            foreach (var rack in racks)
            {
                //// Fringe cases are not handled: Two track rails
                var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack);
                foreach (var plugedModule in pluggedModules)
                {
                    // Slot name and rack suffix follow the same rule as in the address space
                    // table.
                    string slotName = ArticleHelper.GetSlot(solutionGraph, plugedModule).Name;

                    if (showRack)
                    {
                        slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                    }

                    // Height and depth are read from the module's own article.
                    var valueHeight = this.ProductService.GetArticlePropertyValue(plugedModule.Mlfb, "Height");
                    var valueDepth = this.ProductService.GetArticlePropertyValue(plugedModule.Mlfb, "Depth");
                    // Width comes not from the module itself but from the first of its accessories
                    // in the Terminalmodule group. Without such an accessory the width stays a
                    // null value.
                    var terminalModule = ModuleHelper.GetAccessories(solutionGraph, plugedModule)
                        .FirstOrDefault(acc => this.ProductService.IsMemberOfArticleGroup(acc.Mlfb, "Terminalmodule"));
                    var valueWidth = ValueWithUnit.CreateNull(Unit.String);

                    if (null != terminalModule)
                    {
                        valueWidth = this.ProductService.GetArticlePropertyValue(terminalModule.Mlfb, "Width");
                    }

                    var calcModuleMlfb = new CalculationResult(ValueWithUnit.Create(plugedModule.Mlfb, Unit.String));
                    var calcSlotName = new CalculationResult(ValueWithUnit.Create(slotName, Unit.String));
                    // A missing value turns only its own cell into a Warning. The last column is
                    // null for every module.
                    var calcHeight = new CalculationResult(valueHeight, valueHeight.IsNull ? CalculationStatus.Warning : CalculationStatus.Limit);
                    var calcWidth = new CalculationResult(valueWidth, valueWidth.IsNull ? CalculationStatus.Warning : CalculationStatus.Limit);
                    var calcDepth = new CalculationResult(valueDepth, valueDepth.IsNull ? CalculationStatus.Warning : CalculationStatus.Limit);
                    var calcWidthMax = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                    // By column order, the terminal module width fills
                    // Limits.DeviceDimensionModules.Width, and Limits.DeviceDimension.Width stays
                    // null.
                    dataResult.Rows.Add(
                        calcModuleMlfb,
                        calcSlotName,
                        calcHeight,
                        calcWidth,
                        calcDepth,
                        calcWidthMax);
                }
            }

            // Interfacemodule(offset add)
            bool hasInterfacemodule =
                SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", solutionGraph, this.ProductService).Any();
            // Interface modules are checked across the whole device, not per rack. So at most one
            // offset row is appended, after all module rows, with the 20 mm in the module width
            // column.
            if (hasInterfacemodule)
            {
                dataResult.Rows.Add(
                    new CalculationResult(ValueWithUnit.Create("Offset", Unit.String)),
                    new CalculationResult(ValueWithUnit.CreateNull(Unit.String)),
                    new CalculationResult(ValueWithUnit.CreateNull(Unit.String)),
                    new CalculationResult(InterfaceModuleOffset),
                    new CalculationResult(ValueWithUnit.CreateNull(Unit.String)),
                    new CalculationResult(ValueWithUnit.CreateNull(Unit.String)));
            }

            return dataResult;
        }

        /// <summary>
        /// Calculates the detailed current consumption.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// the details for power supply current
        /// </returns>
        private DataTable CalculateDetailsModuleCurrentConsumption(Device device, ISolutionGraph solutionGraph)
        {
            // Lists current consumption only for modules in the interface or electronic module
            // groups, and the maximum column is null on every row.
            List<Rack> racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);
            var columns = new[] { "Limits.OrderNumber", "MDC.CO.Slot", "Limits.PowerSupplyCurrent.Current", "Limits.PowerSupplyCurrent.Max" };

            var dataResult = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length, columns);
            var showRack = racks.Count > 1;

            foreach (var rack in racks)
            {
                //// Fringe cases are not handled: Two track rails

                var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack);
                foreach (var plugedModule in pluggedModules)
                {
                    // Modules in neither group are skipped and get no row at all.
                    if (!this.ProductService.GetArticleGroupNames(plugedModule.Mlfb).Intersect(ElectronicModules).Any())
                    {
                        continue;
                    }

                    string slotName = ArticleHelper.GetSlot(solutionGraph, plugedModule).Name;

                    if (showRack)
                    {
                        slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                    }

                    // Reads the same CurrentConsumtion key that CalculatePowerSupplyCurrentCurrent
                    // sums for the total.
                    var valueCurrentConsumtion = this.ProductService.GetArticlePropertyValue(plugedModule.Mlfb, "CurrentConsumtion");

                    var calcModuleMlfb = new CalculationResult(ValueWithUnit.Create(plugedModule.Mlfb, Unit.String));
                    var calcSlotName = new CalculationResult(ValueWithUnit.Create(slotName, Unit.String));
                    var calcCurrentConsumtionCurrent = new CalculationResult(valueCurrentConsumtion, valueCurrentConsumtion.IsNull ? CalculationStatus.Warning : CalculationStatus.Limit);
                    var calcCurrentConsumtionMax = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                    // Reserve modules still get a row, but their current cell is replaced by a
                    // null value without a Warning, just as the total leaves them out.
                    if (this.ProductService.IsMemberOfArticleGroup(plugedModule.Mlfb, "Reservemodule"))
                    {
                        calcCurrentConsumtionCurrent = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                    }

                    dataResult.Rows.Add(calcModuleMlfb, calcSlotName, calcCurrentConsumtionCurrent, calcCurrentConsumtionMax);
                }
            }

            return dataResult;
        }

        /// <summary>
        /// Calculates the depth of the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with calculated depth
        /// </returns>
        private CalculationResult CalculateDeviceDimensionDepth(Device device, ISolutionGraph solutionGraph)
        {
            // Depth is computed entirely by the shared helper.
            return CalculationHelper.CalculateDeviceDimensionDepth(device, solutionGraph, this.ProductService);
        }

        /// <summary>
        /// Calculates the height of the device.
        /// </summary>
        /// <param name="currentDevice">The current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with calculated height
        /// </returns>
        private CalculationResult CalculateDeviceDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Collects the Height of every module plugged in the device's racks.
            // CalculateDimensionInDouble turns these values into one dimension and sets the
            // status.
            var calculationResult = CalculationHelper.CalculateDimensionInDouble(
                DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice)
                .Select(module => this.ProductService.GetArticlePropertyValue(module.Mlfb, "Height")));
            return calculationResult;
        }

        /// <summary>
        /// Calculates the width of the module.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with calculated width of the module
        /// </returns>
        private CalculationResult CalculateDeviceDimensionModuleWidth(Device device, ISolutionGraph solutionGraph)
        {
            // Width is summed over accessories rather than modules: each accessory of a plugged
            // module that is in the Terminalmodule group adds its Width, in meters.
            var calculationResult =
                CalculationHelper.CalculateTotalSumFromPropertiesInDouble(
                    DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device)
                        .ToList()
                        .SelectMany(item => ModuleHelper.GetAccessories(solutionGraph, item))
                        .Where(module => this.ProductService.IsMemberOfArticleGroup(module.Mlfb, "Terminalmodule"))
                        .Select(module => this.ProductService.GetArticlePropertyValue(module.Mlfb, "Width")),
                        Unit.Meter);

            var calcResult = calculationResult.ValueWithUnit;
            // One fixed offset is added when at least one interface module is plugged, however
            // many there are. Example: three terminal modules 30 mm wide give 90 mm, plus 20 mm,
            // so 110 mm.
            if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", solutionGraph, this.ProductService).Any())
            {
                calcResult += InterfaceModuleOffset;
            }

            // The status stays the one from the sum, and the offset does not change it.
            return new CalculationResult(calcResult, calculationResult.Status);
        }

        /// <summary>
        /// Calculates the width of the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with calculated width
        /// </returns>
        private CalculationResult CalculateDeviceDimensionWidth(Device device, ISolutionGraph solutionGraph)
        {
            // Overall width comes from the shared helper, and no interface module offset is added
            // here.
            return CalculationHelper.CalculateDeviceDimensionWidth(device, solutionGraph, this.ProductService);
        }

        /// <summary>
        /// Calculates the weight of a device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with calculated deivce weight
        /// </returns>
        private CalculationResult CalculateDeviceWeight(Device device, ISolutionGraph solutionGraph)
        {
            // Weight is computed entirely by the shared helper, with no device-specific
            // correction.
            return CalculationHelper.CalculateDimensionWeight(device, solutionGraph, this.ProductService);
        }

        /// <summary>
        /// Calculates the digital input channel usage.
        /// </summary>
        /// <param name="digitalInputModule">The digital input module.</param>
        /// <returns>additional used space for input caused by counter and frequency meter module.</returns>
        private static ValueWithUnit CalculateDigitalInputChannelUsage(Module digitalInputModule)
        {
            // A module without a usage property returns a null value in bits.
            if (digitalInputModule.Properties.GetKeyValue("DigitalInputChannelUsage") == null)
            {
                return ValueWithUnit.CreateNull(Unit.Bit);
            }

            // Starts from a null bit value, and only the two counter and frequency usages add 4
            // bytes. Any other usage, or a usage that is not a string, returns the null value.
            var result = ValueWithUnit.CreateNull(Unit.Bit);

            var usage = digitalInputModule.Properties.GetKeyValue("DigitalInputChannelUsage") as string;
            if ("DigitalInput6Counter2" == usage)
            {
                result += ValueWithUnit.Create(4, Unit.Byte);
            }
            else if ("DigitalInput6FrequencyMeter2" == usage)
            {
                result += ValueWithUnit.Create(4, Unit.Byte);
            }

            return result;
        }

        /// <summary>
        /// Calculates the max address space.
        /// </summary>
        /// <param name="currentDevice">The current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with max address space
        /// </returns>
        private CalculationResult CalculateMaxAdressSpaceInput(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Maximum limits come from the last plugged interface module. With none plugged, the
            // result is a null value built with the constructor's default status rather than an
            // explicit Warning.
            var interfaceModule = this.GetInterfaceModule(currentDevice, solutionGraph);
            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
            }

            var valueMaxAdress = this.ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxAdressSpaceInput");
            // If the interface module's article lacks the property, its null value is returned
            // flagged as Warning.
            if (valueMaxAdress.IsNull)
            {
                return new CalculationResult(valueMaxAdress, CalculationStatus.Warning);
            }

            return new CalculationResult(valueMaxAdress);
        }

        /// <summary>
        /// Calculates the max address space.
        /// </summary>
        /// <param name="currentDevice">The current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with max address space
        /// </returns>
        private CalculationResult CalculateMaxAdressSpaceOutput(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Same pattern as CalculateMaxAdressSpaceInput, reading MaxAdressSpaceOutput from the
            // interface module.
            var interfaceModule = this.GetInterfaceModule(currentDevice, solutionGraph);
            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
            }

            var valueMaxAdress = this.ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxAdressSpaceOutput");
            if (valueMaxAdress.IsNull)
            {
                return new CalculationResult(valueMaxAdress, CalculationStatus.Warning);
            }

            return new CalculationResult(valueMaxAdress);
        }

        /// <summary>
        /// Calculates the maximum computed width of the backplane bus.
        /// </summary>
        /// <param name="currentDevice">The current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with max backplane bus width
        /// </returns>
        private CalculationResult CalculateMaxBackplaneBusWidth(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Same pattern, reading MaxBackplaneBusWidth. It is paired with
            // CalculateBackplaneBusWidth under the same limit name.
            var interfaceModule = this.GetInterfaceModule(currentDevice, solutionGraph);
            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
            }

            var valueMaxWidth = this.ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxBackplaneBusWidth");
            if (valueMaxWidth.IsNull)
            {
                return new CalculationResult(valueMaxWidth, CalculationStatus.Warning);
            }

            return new CalculationResult(valueMaxWidth);
        }

        /// <summary>
        /// Calculates the max module count.
        /// </summary>
        /// <param name="currentDevice">The current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with max module count
        /// </returns>
        private CalculationResult CalculateMaxModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Same pattern, reading MaxModuleCount. It is paired with CalculateModuleCount under
            // the same limit name.
            var interfaceModule = this.GetInterfaceModule(currentDevice, solutionGraph);
            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
            }

            var valueMaxModuleCount = this.ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxModuleCount");
            if (valueMaxModuleCount.IsNull)
            {
                return new CalculationResult(valueMaxModuleCount, CalculationStatus.Warning);
            }

            return new CalculationResult(valueMaxModuleCount);
        }

        /// <summary>
        /// Calculates the max power supply current.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with max power supply current
        /// </returns>
        private CalculationResult CalculateMaxPowerSupplyCurrent(Device device, ISolutionGraph solutionGraph)
        {
            var powerModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "PowerSupply", solutionGraph, this.ProductService);
            // With no supply plugged, or none carrying "PowerSupplyCurrent", the maximum is null.
            // This also keeps Min() from running on an empty list, which would throw.
            if (!powerModules.Any(ps => ps.GetProperty("PowerSupplyCurrent") != null))
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
            }

            // The result is the smallest PowerSupplyCurrent among supplies that carry it, and a
            // value that is not a double counts as 0. Example: supplies rated 1.5 and 2.0 give 1.5
            // A; adding a supply whose value is of another type gives 0 A.
            var maxPowerSuppyCurrent = powerModules.Where(ps => ps.GetProperty("PowerSupplyCurrent") != null)
                .Select(powerSupply => powerSupply.GetProperty("PowerSupplyCurrent") is double
                                           ? (double)powerSupply.GetProperty("PowerSupplyCurrent")
                                           : 0).ToList().Min();

            return new CalculationResult(ValueWithUnit.Create(maxPowerSuppyCurrent, Unit.Ampere));
        }

        /// <summary>
        /// Calculates the max reference data address space.
        /// </summary>
        /// <param name="currentDevice">The current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with max reference data address space
        /// </returns>
        private CalculationResult CalculateMaxReferenceDataAdressSpace(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Same pattern, reading MaxReferenceDataAdressSpace. The current side is the fixed
            // value from CalculateReferenceDataAdressSpace.
            var interfaceModule = this.GetInterfaceModule(currentDevice, solutionGraph);
            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
            }

            var valueMaxAdress = this.ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxReferenceDataAdressSpace");
            if (valueMaxAdress.IsNull)
            {
                return new CalculationResult(valueMaxAdress, CalculationStatus.Warning);
            }

            return new CalculationResult(valueMaxAdress);
        }

        /// <summary>
        /// Calculates the module count.
        /// </summary>
        /// <param name="currentDevice">The current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with plugged in module count
        /// </returns>
        private CalculationResult CalculateModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Counting is done by the shared helper. The result is compared with the
            // MaxModuleCount read from the interface module.
            return CalculationHelper.CalculateModulesCountWithoutInterfaceModulePowerSupply(currentDevice, solutionGraph, this.ProductService);
        }

        /// <summary>
        /// Calculates the power loss details per module.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// The details of the power loss
        /// </returns>
        private DataTable CalculateModulesDetailsPowerLoss(Device device, ISolutionGraph solutionGraph)
        {
            // Makes one row per plugged module with its slot position and typical power loss. It
            // uses the same three-way split as CalculatePowerLoss, so the rows follow the summed
            // total.
            List<Rack> racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);
            var columns = new[] { "Limits.OrderNumber", "MDC.CO.Slot", "Limits.PowerLoss.Typic" };

            var dataResult = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length, columns);
            var showRack = racks.Count > 1;

            foreach (var rack in racks)
            {
                // Fringe cases are not handled: Two track rails
                var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack);
                foreach (var plugedModule in pluggedModules)
                {
                    // Unlike the other detail tables, the slot column shows the numeric slot
                    // position. It is formatted with the invariant culture so it does not depend
                    // on the user's locale.
                    var slot = ArticleHelper.GetSlot(solutionGraph, plugedModule).SlotPositionInRack.ToString(CultureInfo.InvariantCulture);

                    if (showRack)
                    {
                        slot += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                    }

                    // Power supplies report their PowerLoss unchanged.
                    if (this.ProductService.GetArticleGroupNames(plugedModule.Mlfb).Contains("PowerSupply"))
                    {
                        var powerLossForModule = this.ProductService.GetArticlePropertyValue(plugedModule.Mlfb, "PowerLoss");

                        var calculatedModName = new CalculationResult(ValueWithUnit.Create(plugedModule.Mlfb, Unit.String));
                        var slotName = new CalculationResult(ValueWithUnit.Create(slot, Unit.String));
                        var powerLoss = new CalculationResult(powerLossForModule, powerLossForModule.IsNull ? CalculationStatus.Warning : CalculationStatus.Limit);

                        dataResult.Rows.Add(calculatedModName, slotName, powerLoss);
                    }
                    else if (this.ProductService.IsMemberOfArticleGroup(plugedModule.Mlfb, "Reservemodule")
                        || this.ProductService.IsMemberOfArticleGroup(plugedModule.Mlfb, "Watchdog"))
                    {
                        var calculatedModName = new CalculationResult(ValueWithUnit.Create(plugedModule.Mlfb, Unit.String));
                        var slotName = new CalculationResult(ValueWithUnit.Create(slot, Unit.String));
                        var powerLoss = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                        dataResult.Rows.Add(calculatedModName, slotName, powerLoss);
                    }
                    else
                    {
                        // Every other module's PowerLoss is scaled by 1.2, so 2.5 W is shown as
                        // 3.0 W. The Warning check is made on the scaled value.
                        ValueWithUnit powerLossForModule = this.ProductService.GetArticlePropertyValue(plugedModule.Mlfb, "PowerLoss") * ValueWithUnit.Create(1.2, Unit.Number);

                        var calculatedModName = new CalculationResult(ValueWithUnit.Create(plugedModule.Mlfb, Unit.String));
                        var slotName = new CalculationResult(ValueWithUnit.Create(slot, Unit.String));
                        var powerLoss = new CalculationResult(powerLossForModule, powerLossForModule.IsNull ? CalculationStatus.Warning : CalculationStatus.Limit);

                        dataResult.Rows.Add(calculatedModName, slotName, powerLoss);
                    }
                }
            }

            return dataResult;
        }

        /// <summary>
        /// Calculates the count of the parameters.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with count of plugged in parameters
        /// </returns>
        private CalculationResult CalculateParameterCount(Device device, ISolutionGraph solutionGraph)
        {
            // Parameter counting is done entirely by the shared helper.
            return CalculationHelper.CalculateParameterCount(device, solutionGraph, this.ProductService);
        }

        /// <summary>
        /// Calculates the power loss.
        /// </summary>
        /// <param name="currentDevice">The current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with calculated powerloss
        /// </returns>
        private CalculationResult CalculatePowerLoss(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // The PowerLoss of power supplies is summed as is.
            var powerSupplyResult = CalculationHelper.CalculateTotalSumFromPropertiesInDouble(
                SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(currentDevice, "PowerSupply", solutionGraph, this.ProductService)
                    .Select(module => this.ProductService.GetArticlePropertyValue(module.Mlfb, "PowerLoss")),
                Unit.Watt);

            // All other modules except reserve and watchdog modules are summed separately, so that
            // the 1.2 factor applies only to this part.
            var modulesResult = CalculationHelper.CalculateTotalSumFromPropertiesInDouble(
                DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice)
                    .Where(mod => !this.ProductService.IsMemberOfArticleGroup(mod.Mlfb, "PowerSupply")
                        && !this.ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Reservemodule")
                        && !this.ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Watchdog"))
                    .Select(module => this.ProductService.GetArticlePropertyValue(module.Mlfb, "PowerLoss")),
                Unit.Watt);

            // Example: supplies at 3 W and other modules at 10 W give 3 + 10 × 1.2 = 15 W. Both
            // sums must be complete for Limit; otherwise the total is a Warning.
            var calculatedValue = powerSupplyResult.ValueWithUnit + (modulesResult.ValueWithUnit * ValueWithUnit.Create(1.2, Unit.Number));
            var calculationFlawless = powerSupplyResult.IsCompleted && modulesResult.IsCompleted;
            return new CalculationResult(calculatedValue, calculationFlawless ? CalculationStatus.Limit : CalculationStatus.Warning);
        }

        /// <summary>
        /// Calculates the power supply current.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with calculated power supply current
        /// </returns>
        private CalculationResult CalculatePowerSupplyCurrentCurrent(Device device, ISolutionGraph solutionGraph)
        {
            // Sums CurrentConsumtion over plugged interface and electronic modules, leaving out
            // reserve modules and relay output modules.
            var calculationResult =
                CalculationHelper.CalculateTotalSumFromPropertiesInDouble(
                    SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, new List<string>() { "Interfacemodule", "ElectronicModule" }, solutionGraph, this.ProductService, false)
                        .Where(module => !this.ProductService.IsMemberOfArticleGroup(module.Mlfb, "Reservemodule"))
                        .Where(module => !this.ProductService.IsMemberOfArticleGroup(module.Mlfb, "RelayOutputModule"))
                        .Select(module => this.ProductService.GetArticlePropertyValue(module.Mlfb, "CurrentConsumtion")),
                    Unit.Ampere);

            // The sum is converted to milliamperes before Ceiling is applied, so 0.0123 A first
            // becomes 12.3 mA. The status passes through from the sum.
            return new CalculationResult(calculationResult.ValueWithUnit.AsUnit(Unit.MilliAmpere).Ceiling(), calculationResult.Status);
        }

        /// <summary>
        /// Calculates the reference data address space. Not portable! Magic numbers!
        /// </summary>
        /// <param name="currentDevice">The current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result with calculates reference data address space for ET 200 iSP
        /// </returns>
        private static CalculationResult CalculateReferenceDataAdressSpace(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // Returns a fixed value in bits, whatever the device holds. The matching maximum comes
            // from the interface module in CalculateMaxReferenceDataAdressSpace.
            return new CalculationResult(ValueWithUnit.Create(99, Unit.Bit));
        }

        /// <summary>
        /// Gets the interface module.
        /// </summary>
        /// <param name="currentDevice">The current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>plugged in interfacemodule or null if not any plugged in</returns>
        private Article GetInterfaceModule(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // With more than one interface module plugged, the last one returned by the helper is
            // used. The null-conditional also gives null if the helper itself returns null.
            var pluggedModulesInRacksByArticleGroup = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(currentDevice, "Interfacemodule", solutionGraph, this.ProductService);

            // Every maximum calculation above depends on this choice, so changing it changes all
            // of them together.
            return pluggedModulesInRacksByArticleGroup?.LastOrDefault();
        }

        /// <summary>
        /// Calculates the calculation details.
        /// </summary>
        /// <param name="valueName">The value name.</param>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// The details that describe the calcuation
        /// </returns>
        public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            // Keys here are base limit names without .Current or .Max. An unknown name gives an
            // empty table, not an exception.
            switch (valueName)
            {
                // Cases without a device-specific method are handed to the shared detail helpers.
                // Only dimensions, power loss, address space and supply current use the methods
                // above.
                case "Limits.ModuleCount":
                    return DetailedCalculationHelper.CalculateDetailedModuleCount(device, solutionGraph, this.ProductService);
                case "Limits.DeviceDimension":
                    return this.CalculateDetailedModuleDimensions(device, solutionGraph);
                case "Limits.Weight":
                    return DetailedCalculationHelper.CalculateDetailedModuleWeight(device, solutionGraph, this.ProductService);
                case "Limits.InputOutputSignals":
                    return DetailedCalculationHelper.CalculateDetailedDigitalAnalogInputOutput(device, solutionGraph, this.ProductService);
                case "Limits.PowerLoss":
                      return this.CalculateModulesDetailsPowerLoss(device, solutionGraph);
                case "Limits.AdressSpace":
                    return this.CalculateDetailedAdressSpace(device, solutionGraph);
                case "Limits.BackplaneBusCurrent":
                    return DetailedCalculationHelper.CalculateDetailedBackplaneBusCurrent(device, solutionGraph, this.ProductService);
                case "Limits.BackplaneBusWidth":
                    return DetailedCalculationHelper.CalculateDetailedBackplaneBusWidth(device, solutionGraph, this.ProductService);
                case "Limits.PowerSupplyCurrent":
                    return this.CalculateDetailsModuleCurrentConsumption(device, solutionGraph);
                // This key also appears in CalculateAsResult, where it returns the summary instead
                // of this detail table.
                case "Limits.CurrentConsumption":
                    return CalculationHelperDc24V.CalculateDetailedCurrentConsumptionForArticlesInRack(this.ProductService, solutionGraph, device);
                default:
                    return new DataTable();
            }
        }

        /// <summary>
        /// Calculates the specified value.
        /// </summary>
        /// <param name="valueName">The value name.</param>
        /// <param name="device">Current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Result of a calculation.
        /// </returns>
        /// <exception cref="CalculationServiceException">If the value with given name is not in the list of calcuated values for the device.</exception>
        public override CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            // Each key selects exactly one calculation. The Current and Max sides of a limit are
            // computed independently, so changing one does not change the other.
            switch (valueName)
            {
                case "Limits.ModuleCount.Current":
                    return this.CalculateModuleCount(device, solutionGraph);
                case "Limits.ModuleCount.Max":
                    return this.CalculateMaxModuleCount(device, solutionGraph);
                case "Limits.ReferenceDataAdressSpace.Current":
                    // Static call, because the reference data value does not depend on this
                    // instance.
                    return CalculateReferenceDataAdressSpace(device, solutionGraph);
                case "Limits.ReferenceDataAdressSpace.Max":
                    return this.CalculateMaxReferenceDataAdressSpace(device, solutionGraph);
                case "Limits.PowerSupplyCurrent.Current":
                    return this.CalculatePowerSupplyCurrentCurrent(device, solutionGraph);
                case "Limits.PowerSupplyCurrent.Max":
                    return this.CalculateMaxPowerSupplyCurrent(device, solutionGraph);
                case "Limits.BackplaneBusWidth.Max":
                    return this.CalculateMaxBackplaneBusWidth(device, solutionGraph);
                case "Limits.BackplaneBusWidth.Current":
                    return this.CalculateBackplaneBusWidth(device, solutionGraph);
                case "Limits.DeviceDimensionModules.Width":
                    return this.CalculateDeviceDimensionModuleWidth(device, solutionGraph);
                case "Limits.DeviceDimension.Width":
                    return this.CalculateDeviceDimensionWidth(device, solutionGraph);
                case "Limits.DeviceDimension.Height":
                    return this.CalculateDeviceDimensionHeight(device, solutionGraph);
                case "Limits.DeviceDimension.Depth":
                    return this.CalculateDeviceDimensionDepth(device, solutionGraph);
                case "Limits.PowerLoss.Typic":
                    return this.CalculatePowerLoss(device, solutionGraph);
                case "Limits.AdressSpaceIn.Current":
                    return this.CalculateAdressSpaceInput(device, solutionGraph);
                case "Limits.AdressSpaceIn.Max":
                    return this.CalculateMaxAdressSpaceInput(device, solutionGraph);
                case "Limits.AdressSpaceOut.Current":
                    return this.CalculateAdressSpaceOutput(device, solutionGraph);
                case "Limits.AdressSpaceOut.Max":
                    return this.CalculateMaxAdressSpaceOutput(device, solutionGraph);
                case "Limits.Weight.Current":
                    return this.CalculateDeviceWeight(device, solutionGraph);
                case "Limits.Parameters.Current":
                    return this.CalculateParameterCount(device, solutionGraph);
                case "Limits.CurrentConsumption":
                    return CalculationHelperDc24V.CalculateCurrentConsumptionSummaryForArticlesInRack(this.ProductService, solutionGraph, device);
                // Unlike CalculateDetails, an unsupported name throws here.
                default:
                    throw new CalculationServiceException("Calculation ET 200iSP for " + valueName + " not possible!");
            }
        }

        /// <summary>
        /// Calculates the current consumption.
        /// </summary>
        /// <param name="article">The article.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// Information about power consumtions
        /// </returns>
        public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
        {
            // The single article's consumption is computed first and then passed to
            // CalculateNormalFromMax, whose result is returned.
            return CalculationHelperDc24V.CalculateNormalFromMax(CalculationHelperDc24V.CalculateCurrentConsumptionForSingleArticle(this.ProductService, article));
        }
    }
}
