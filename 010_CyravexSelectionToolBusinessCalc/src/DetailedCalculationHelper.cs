/*
 * Builds per-module breakdown tables for a device's configuration limits: address space, backplane
 * bus current and width, digital and analog I/O counts, extension racks, module count, dimensions,
 * power loss, weight and power segments. Most public Calculate methods start from GetOrderedRacks,
 * walk the modules plugged into each rack through the solution graph, and keep or skip each module
 * by the article group names the product service reports for its order number. Each kept module
 * adds one row of CalculationResult cells to a DataTable made by GetEmptyDataTableWithColumns,
 * whose column names are text keys such as "MDC.CO.Slot". A missing catalogue property usually
 * becomes a cell with Warning status instead of stopping the calculation. All members are static
 * and hold no mutable state, so every call works only on the device, graph and product service it
 * is given.
 */
namespace Cyravex.SelectionTool.Business.Calculation
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;

    using Cyravex.Base.Text;
    using Cyravex.Business.Model;
    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Cyravex.Business.SelectionTool.Model.ValueObjects;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Collections.Generic;
    using Cyravex.Graph;
    using Cyravex.ServiceLocation;
    using Cyravex.Units;

    internal partial class DetailedCalculationHelper
    {
        #region Constants

        /// <summary>
        /// Infos for 300 CPU.
        /// </summary>
        private const string RuckwandbusMaxCurrentForS7300WithCpu = "1.2";

        /// <summary>
        /// Infos of IM361.
        /// </summary>
        private const string RuckwandbusMaxCurrentWithIm361 = "0.8";

        /// <summary>
        /// Placeholder returned by GetSourceName when a rack holds neither a CPU nor an IM361
        /// module; it ends up in the source column of the S7-300 backplane current table.
        /// </summary>
        private const string WithoutSource = "-";

        /// <summary>
        /// Parsed as a plain number and used as the analog input resolution whenever the product
        /// data yields none, that is when the resolution lookup throws CalculationServiceException.
        /// </summary>
        private const string BasisInputResolution = "10";

        /// <summary>
        /// Text key of the order number column; it is the first or second header of every table
        /// built here, and it is public so it can be used as a column name outside this class.
        /// </summary>
        public const string Mlfb = "Limits.OrderNumber";

        /// <summary>
        /// Property value that, together with the "InputSize" article group, switches an analog
        /// input module to its resistance thermometer channel count.
        /// </summary>
        private const string ResistanceInputSize = "Resistance";

        /// <summary>
        /// Key of the per-article property that is compared with ResistanceInputSize; it is read
        /// from the plugged article itself, not from the catalogue.
        /// </summary>
        private const string InputSize = "InputOutput.InputSize";

        /// <summary>
        /// A module in any of these groups gets no row in the backplane bus width table.
        /// </summary>
        private static readonly IEnumerable<string> NotBackplaneModules = new List<string> { "Interfacemodule", "PowerSupply", "Cpu" };

        /// <summary>
        /// A module in any of these groups gets no row in the module count table, so only periphery
        /// modules are counted.
        /// </summary>
        public static readonly IEnumerable<string> NotPeripheryModules = new List<string>
        {
            "EmbeddedController",
            "PowerSupply",
            "Powermodule",
            "ActivationModule",
            "ExpansionModule",
            "Cpu",
            "Interfacemodule"
        };

        public static readonly IEnumerable<string> ElectronicCpuAnd400VModules = new List<string>
        {
            "ElectronicModule",
            "TechnologyModule",
            "Cpu",
            "Module400V"
        };

        /// <summary>
        /// Built once when the type is initialised; a module needs at least one of these groups to
        /// get a row in either address space table.
        /// </summary>
        private static readonly IEnumerable<string> SignalInputOutputWithCpuModules = ArticleGroup.SignalModules.Concat(new List<string> { "Cpu", "FunctionModule" });

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a one-row table for the modules tied to the selected configuration options: the
        /// caller's text in the first cell and the combined height, module width and depth, with
        /// every other cell null.
        /// </summary>
        public static DataTable CalculateDimensionsForConfigurationOptions(
            Device currentDevice,
            ISolutionGraph solutionGraph,
            IProductService productService,
            string selectedModulesText)
        {
            // Eight columns, while the row filled below only sets cells 0, 3, 4 and 5; the order
            // number, slot, device width and controls flag cells stay null.
            string[] headers =
                {
                    "Limits.ModuleDescription",
                    Mlfb,
                    "MDC.CO.Slot",
                    "Limits.DeviceDimension.Height",
                    "Limits.DeviceDimensionModules.Width",
                    "Limits.DeviceDimension.Depth",
                    "Limits.DeviceDimension.Width",
                    "Limits.ConfigurationControlsFlag"
                };

            var dataTable = GetEmptyDataTableWithColumns(headers.Length, headers);

            var options = ConfigurationOptionHelper.GetConfigurationOptions(solutionGraph);
            // Where is deferred, so this filter is run again for every module tested below; the
            // options list is read once only.
            var activeOptions = options.Where(opt => opt.Selected);

            // A module is kept when at least one selected option is connected to it in the graph;
            // with no selected option the list is empty and the dimension helpers work on no
            // values.
            var modulesList = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice).Where(
                    module => activeOptions.Any(
                        opt => ConfigurationOptionHelper.IsConnected(solutionGraph, opt, module))).ToList();

            // Widths are totalled in meters, while height and depth go through a separate
            // dimension helper and are not summed here.
            var deviceWidthCalculationResult = CalculationHelper.CalculateTotalSumFromPropertiesInDouble(
                modulesList.Select(module => productService.GetArticlePropertyValue(module.Mlfb, "Width")), Unit.Meter);
            var deviceHeightCalculationResult = CalculationHelper.CalculateDimensionInDouble(
                modulesList.Select(module => productService.GetArticlePropertyValue(module.Mlfb, "Height")));
            var deviceDepthCalculationResult = CalculationHelper.CalculateDimensionInDouble(
                modulesList.Select(module => productService.GetArticlePropertyValue(module.Mlfb, "Depth")));

            // The total width goes into cell 4, the modules width column, and cell 6, the device
            // width column, stays null.
            var calculationResult0 = new CalculationResult(ValueWithUnit.Create(selectedModulesText, Unit.String));
            var calculationResult1 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
            var calculationResult2 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
            var calculationResult3 = new CalculationResult(deviceHeightCalculationResult.ValueWithUnit);
            var calculationResult4 = new CalculationResult(deviceWidthCalculationResult.ValueWithUnit);
            var calculationResult5 = new CalculationResult(deviceDepthCalculationResult.ValueWithUnit);
            var calculationResult6 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
            var calculationResult = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

            dataTable.Rows.Add(
                        calculationResult0,
                        calculationResult1,
                        calculationResult2,
                        calculationResult3,
                        calculationResult4,
                        calculationResult5,
                        calculationResult6,
                        calculationResult);

            return dataTable;
        }

        /// <summary>
        /// One row per plugged module in a signal, CPU or function module group, across all racks
        /// in position order; non-CPU rows get computed input and output address space, and the
        /// maximum columns stay null.
        /// </summary>
        public static DataTable CalculateDetailedAdressSpace(
            Device device,
            ISolutionGraph solutionGraph,
            IProductService productService)
        {
            // The list is materialised, so racks.Count below is the real number of racks on the
            // device.
            var racks = GetOrderedRacks(device, solutionGraph);
            string[] headers = { Mlfb, "MDC.CO.Slot", "Limits.AdressSpaceIn.Current", "Limits.AdressSpaceIn.Max", "Limits.AdressSpaceOut.Current", "Limits.AdressSpaceOut.Max" };
            var dataTable = GetEmptyDataTableWithColumns(headers.Length, headers);

            foreach (var rack in racks)
            {
                var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack);
                foreach (var pluggedModule in pluggedModules)
                {
                    var moduleGroups = productService.GetArticleGroupNames(pluggedModule.Mlfb);
                    // Intersect compares group names exactly; a module in none of the groups in
                    // SignalInputOutputWithCpuModules gets no row at all.
                    if (moduleGroups.Intersect(SignalInputOutputWithCpuModules).Any())
                    {
                        // When the device has more than one rack the rack name is appended, e.g.
                        // slot "4" in rack "R1" becomes "4(R1)"; with one rack it stays "4", and a
                        // null rack name adds nothing.
                        var slotName = ArticleHelper.GetSlot(solutionGraph, pluggedModule).Name;

                        if (racks.Count > 1)
                        {
                            slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                        }

                        var calculationResult0 = new CalculationResult(ValueWithUnit.Create(pluggedModule.Mlfb, Unit.String));
                        var calculationResult1 = new CalculationResult(ValueWithUnit.Create(slotName, Unit.String));
                        var calculationResult2 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                        var calculationResult3 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                        var calculationResult4 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                        var calculationResult5 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                        // CPUs are listed with their slot but their address space cells stay null;
                        // only other modules are computed.
                        if (!productService.IsMemberOfArticleGroup(pluggedModule.Mlfb, "Cpu"))
                        {
                            var detailedAddressSpaceInput = CalculateDetailedAdressSpaceInput(
                                pluggedModule,
                                moduleGroups,
                                productService);

                            var detailedAddressSpaceOutput = CalculateDetailedAdressSpaceOutput(
                                pluggedModule,
                                moduleGroups,
                                productService);

                            calculationResult2 = detailedAddressSpaceInput;
                            calculationResult4 = detailedAddressSpaceOutput;
                        }

                        dataTable.Rows.Add(
                            calculationResult0,
                            calculationResult1,
                            calculationResult2,
                            calculationResult3,
                            calculationResult4,
                            calculationResult5);
                    }
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Calculates the adress space input values for ET200 modules.
        /// </summary>
        /// <param name="module">The selected module.</param>
        /// <param name="moduleGroups">The module groups.</param>
        /// <param name="productService">The product service.</param>
        /// <returns>The calculation result.</returns>
        public static CalculationResult CalculateDetailedAdressSpaceInputForEt200(
            Module module,
            IEnumerable<string> moduleGroups,
            IProductService productService)
        {
            // A catalogue value for the whole input address space wins outright and skips the
            // count-based calculation below.
            var inputAddressSpace = productService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceInput");
            if (!inputAddressSpace.IsNull)
            {
                return new CalculationResult(inputAddressSpace);
            }

            // Otherwise the result starts at 0 bit and takes only the first matching branch:
            // digital (including combined digital input/output), then analog, then CPU, so a
            // module in both a digital and an analog group gets only the digital share.
            var isDataAvailable = true;
            var returnVal = ValueWithUnit.Create("0", Unit.Bit);
            if (productService.IsMemberOfArticleGroup(module.Mlfb, "DigitalInput")
                || productService.IsMemberOfArticleGroup(module.Mlfb, "DigitalInputOutput"))
            {
                // A missing channel count does not stop the sum; it only marks the data as
                // incomplete for the status chosen at the end.
                if (productService.GetArticlePropertyValue(module.Mlfb, "DigitalInputCount").IsNull)
                {
                    isDataAvailable = false;
                }

                returnVal += CalculationHelper.CalculateAdressSpaceDigitalInput(module, productService);
            }
            else if (productService.IsMemberOfArticleGroup(module.Mlfb, "AnalogInput"))
            {
                if (productService.GetArticlePropertyValue(module.Mlfb, "AnalogInputCount").IsNull)
                {
                    isDataAvailable = false;
                }

                returnVal += CalculationHelper.CalculateAdressSpaceAnalogInput(module, productService);
            }
            else if (productService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"))
            {
                var digitalCount = productService.GetArticlePropertyValue(module.Mlfb, "DigitalInputCount");
                var analogCount = productService.GetArticlePropertyValue(module.Mlfb, "AnalogInputCount");

                // A CPU needs both digital and analog input counts; either one missing marks the
                // data incomplete.
                if (digitalCount.IsNull || analogCount.IsNull)
                {
                    isDataAvailable = false;
                }

                // A CPU that is also in the interface module group is treated as complete even
                // when its counts are missing.
                if (productService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"))
                {
                    isDataAvailable = true;
                }

                // Both shares are added for a CPU, so a CPU with 16 digital and 2 analog inputs
                // gets the sum of what the two helpers compute.
                returnVal += CalculationHelper.CalculateAdressSpaceDigitalInput(module, productService);
                returnVal += CalculationHelper.CalculateAdressSpaceAnalogInput(module, productService);
            }

            var isInput = CheckIfModuleIsOfTypeInput(module.Mlfb, productService);
            var isCpu = CheckIfModuleIsCpu(module.Mlfb, productService);

            // Complete data for an input module or CPU gives a plain result; otherwise an input
            // module gets Warning, e.g. a digital input module without DigitalInputCount, while a
            // module in no input group returns its 0 bit sum as Valid.
            if (isDataAvailable && (isInput || isCpu))
            {
                return new CalculationResult(returnVal);
            }

            return new CalculationResult(returnVal, isInput ? CalculationStatus.Warning : CalculationStatus.Valid);
        }

        public static CalculationResult CalculateDetailedAdressSpaceOutputForEt200(
            Module module,
            IEnumerable<string> moduleGroups,
            IProductService productService)
        {
            // The output side mirrors the input calculation: a catalogue "AdressSpaceOutput" value
            // is returned as it is and skips the count-based sum.
            var outputAddressSpace = productService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceOutput");
            if (!outputAddressSpace.IsNull)
            {
                return new CalculationResult(outputAddressSpace);
            }

            var isDataAvailable = true;
            // Starts at 0 bit; only the first matching branch adds anything, with the digital and
            // combined digital groups checked before the analog output group.
            var returnVal = ValueWithUnit.Create("0", Unit.Bit);
            if (productService.IsMemberOfArticleGroup(module.Mlfb, "DigitalOutput")
                || productService.IsMemberOfArticleGroup(module.Mlfb, "DigitalInputOutput"))
            {
                if (productService.GetArticlePropertyValue(module.Mlfb, "DigitalOutputCount").IsNull)
                {
                    isDataAvailable = false;
                }

                returnVal += CalculationHelper.CalculateAdressSpaceDigitalOutput(module, productService);
            }
            else if (productService.IsMemberOfArticleGroup(module.Mlfb, "AnalogOutput"))
            {
                if (productService.GetArticlePropertyValue(module.Mlfb, "AnalogOutputCount").IsNull)
                {
                    isDataAvailable = false;
                }

                returnVal += CalculationHelper.CalculateAdressSpaceAnalogOutput(module, productService);
            }
            else if (productService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"))
            {
                var digitalCount = productService.GetArticlePropertyValue(module.Mlfb, "DigitalOutputCount");
                // For a CPU both output counts must be present, unless the CPU is also an
                // interface module, which the next check treats as complete.
                if (productService.GetArticlePropertyValue(module.Mlfb, "AnalogOutputCount").IsNull || digitalCount.IsNull)
                {
                    isDataAvailable = false;
                }

                if (productService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"))
                {
                    isDataAvailable = true;
                }

                returnVal += CalculationHelper.CalculateAdressSpaceDigitalOutput(module, productService);
                returnVal += CalculationHelper.CalculateAdressSpaceAnalogOutput(module, productService);
            }

            var isOutput = CheckIfModuleIsOfTypeOutput(module.Mlfb, productService);
            var isCpu = CheckIfModuleIsCpu(module.Mlfb, productService);

            // Same status rule as the input side: complete data for an output module or CPU gives
            // a plain result, missing counts on an output module give Warning, and any other
            // module gets its sum as Valid.
            if (isDataAvailable && (isOutput || isCpu))
            {
                return new CalculationResult(returnVal);
            }

            return new CalculationResult(returnVal, isOutput ? CalculationStatus.Warning : CalculationStatus.Valid);
        }

        /// <summary>
        /// Same rows and filtering as CalculateDetailedAdressSpace; only the input column goes
        /// through the standard-resolution calculation, while the output column uses the same
        /// output calculation as that method.
        /// </summary>
        public static DataTable CalculateDetailedAdressSpaceWithStandartResolution(
            Device device,
            ISolutionGraph solutionGraph,
            IProductService productService)
        {
            var racks = GetOrderedRacks(device, solutionGraph);
            string[] headers = { Mlfb, "MDC.CO.Slot", "Limits.AdressSpaceIn.Current", "Limits.AdressSpaceIn.Max", "Limits.AdressSpaceOut.Current", "Limits.AdressSpaceOut.Max" };
            var dataTable = GetEmptyDataTableWithColumns(headers.Length, headers);

            foreach (var rack in racks)
            {
                var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack);
                foreach (var pluggedModule in pluggedModules)
                {
                    var moduleGroups = productService.GetArticleGroupNames(pluggedModule.Mlfb);
                    if (moduleGroups.Intersect(SignalInputOutputWithCpuModules).Any())
                    {
                        var slotName = ArticleHelper.GetSlot(solutionGraph, pluggedModule).Name;

                        // Rack suffix as in the other tables: appended only when more than one
                        // rack exists, and nothing for a null rack name.
                        if (racks.Count > 1)
                        {
                            slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                        }

                        var calculationResult0 = new CalculationResult(ValueWithUnit.Create(pluggedModule.Mlfb, Unit.String));
                        var calculationResult1 = new CalculationResult(ValueWithUnit.Create(slotName, Unit.String));
                        var calculationResult2 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                        var calculationResult3 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                        var calculationResult4 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                        var calculationResult5 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                        // CPU rows again keep null address space cells.
                        if (!productService.IsMemberOfArticleGroup(pluggedModule.Mlfb, "Cpu"))
                        {
                            var detailedAddressSpaceInput = CalculateDetailedAdressSpaceInputWithStandardResolution(
                                pluggedModule,
                                moduleGroups,
                                productService);

                            var detailedAddressSpaceOutput = CalculateDetailedAdressSpaceOutput(
                                pluggedModule,
                                moduleGroups,
                                productService);

                            calculationResult2 = detailedAddressSpaceInput;
                            calculationResult4 = detailedAddressSpaceOutput;
                        }

                        dataTable.Rows.Add(
                            calculationResult0,
                            calculationResult1,
                            calculationResult2,
                            calculationResult3,
                            calculationResult4,
                            calculationResult5);
                    }
                }
            }

            return dataTable;
        }

        /// <summary>
        /// One row per non-CPU module; interface modules are listed with a null current, and every
        /// other module shows its catalogue backplane bus consumption, with Warning if it is
        /// missing.
        /// </summary>
        public static DataTable CalculateDetailedBackplaneBusCurrent(
            Device device,
            ISolutionGraph solutionGraph,
            IProductService productService)
        {
            var racks = GetOrderedRacks(device, solutionGraph);

            string[] headers = { Mlfb, "MDC.CO.Slot", "Limits.BackplaneBusCurrent.Current" };
            var dataTable = GetEmptyDataTableWithColumns(headers.Length, headers);

            foreach (var rack in racks)
            {
                var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack);
                foreach (var pluggedModule in pluggedModules)
                {
                    // CPUs get no row in this table, unlike the S7-300 variant below, which lists
                    // them with the rack maximum.
                    if (!productService.IsMemberOfArticleGroup(pluggedModule.Mlfb, "Cpu"))
                    {
                        var slotName = ArticleHelper.GetSlot(solutionGraph, pluggedModule).Name;

                        if (racks.Count > 1)
                        {
                            slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                        }

                        var calculationResult0 = new CalculationResult(ValueWithUnit.Create(pluggedModule.Mlfb, Unit.String));
                        var calculationResult1 = new CalculationResult(ValueWithUnit.Create(slotName, Unit.String));
                        var calculationResult2 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                        // Interface modules get a row but their consumption cell stays null with
                        // default status.
                        if (!productService.IsMemberOfArticleGroup(pluggedModule.Mlfb, "Interfacemodule"))
                        {
                            var backplaneBusCurrent = productService.GetArticlePropertyValue(pluggedModule.Mlfb, "CurrentConsumptionBackplaneBus");
                            calculationResult2 = new CalculationResult(
                                backplaneBusCurrent,
                                backplaneBusCurrent.IsNull ? CalculationStatus.Warning : CalculationStatus.Valid);
                        }

                        dataTable.Rows.Add(calculationResult0, calculationResult1, calculationResult2);
                    }
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Lists every plugged module, CPUs included, with the rack's current source; CPU rows
        /// carry the maximum backplane current and all other rows their own consumption.
        /// </summary>
        public static DataTable CalculateDetailedBackplaneBusCurrentForS7300AndS7mEC(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            var racks = GetOrderedRacks(device, solutionGraph);

            string[] headers = { Mlfb, "MDC.CO.Slot", "Limits.BackplaneBusCurrentSource", "Limits.BackplaneBusCurrent.Current", "Limits.BackplaneBusCurrent.Max" };
            var dataTable = GetEmptyDataTableWithColumns(headers.Length, headers);

            foreach (var rack in racks)
            {
                var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack);
                foreach (var pluggedModule in pluggedModules)
                {
                    var slotName = ArticleHelper.GetSlot(solutionGraph, pluggedModule).Name;
                    if (racks.Count > 1)
                    {
                        slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                    }

                    // The source depends only on the rack's modules, so every row of a rack shows
                    // the same value; it is computed again for each module.
                    var sourceName = GetSourceName(pluggedModules, productService);

                    // E.g. rack "R0" holding a CPU gives "R0: Cpu"; a null rack name leaves just
                    // ": Cpu", since C# joins a null string as empty.
                    var sourceNameWithRack = rack.Name + ": " + sourceName;

                    var calculationResult0 = new CalculationResult(ValueWithUnit.Create(pluggedModule.Mlfb, Unit.String));
                    var calculationResult1 = new CalculationResult(ValueWithUnit.Create(slotName, Unit.String));
                    var calculationResult2 = new CalculationResult(ValueWithUnit.Create(sourceNameWithRack, Unit.String));
                    var calculationResult3 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                    var calculationResult4 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                    // Only the CPU row carries the maximum, so a rack without a CPU shows no
                    // maximum on any of its rows.
                    if (productService.IsMemberOfArticleGroup(pluggedModule.Mlfb, "Cpu"))
                    {
                        // For any device type other than "S7_300" this maximum is 0 A.
                        calculationResult4 = new CalculationResult(GetMaxCurrentForS7300OrS7mEC(device, productService, pluggedModules));
                    }
                    else
                    {
                        // Non-CPU rows get the catalogue consumption; a missing value gives
                        // Warning, and the maximum cell stays null.
                        var backplaneBusCurrent = productService.GetArticlePropertyValue(pluggedModule.Mlfb, "CurrentConsumptionBackplaneBus");
                        calculationResult3 = new CalculationResult(
                            backplaneBusCurrent,
                            backplaneBusCurrent.IsNull ? CalculationStatus.Warning : CalculationStatus.Valid);
                    }

                    dataTable.Rows.Add(
                        calculationResult0,
                        calculationResult1,
                        calculationResult2,
                        calculationResult3,
                        calculationResult4);
                }
            }

            return dataTable;
        }

        /// <summary>
        /// One row per module that is not an interface module, power supply or CPU, showing the
        /// module's catalogue width as its share of the backplane bus.
        /// </summary>
        public static DataTable CalculateDetailedBackplaneBusWidth(
            Device device,
            ISolutionGraph solutionGraph,
            IProductService productService)
        {
            var racks = GetOrderedRacks(device, solutionGraph);

            string[] headers = { Mlfb, "MDC.CO.Slot", "Limits.BackplaneBusWidth.Current" };
            var dataTable = GetEmptyDataTableWithColumns(headers.Length, headers);

            foreach (var rack in racks)
            {
                var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack);

                foreach (var pluggedModule in pluggedModules)
                {
                    var moduleGroups = productService.GetArticleGroupNames(pluggedModule.Mlfb);

                    // A module in any group listed in NotBackplaneModules is skipped entirely.
                    if (!moduleGroups.Intersect(NotBackplaneModules).Any())
                    {
                        var slotName = ArticleHelper.GetSlot(solutionGraph, pluggedModule).Name;

                        if (racks.Count > 1)
                        {
                            slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                        }

                        var backplaneBusWidthInCm = productService.GetArticlePropertyValue(pluggedModule.Mlfb, "Width");
                        // No unit conversion takes place; both variables hold the same catalogue
                        // value, which is what the row shows.
                        var backplaneBusWidthInInch = backplaneBusWidthInCm;

                        var calculationResult0 = new CalculationResult(ValueWithUnit.Create(pluggedModule.Mlfb, Unit.String));
                        var calculationResult1 = new CalculationResult(ValueWithUnit.Create(slotName, Unit.String));
                        // Status is Warning when the catalogue has no width for the module.
                        var calculationResult2 = new CalculationResult(
                            backplaneBusWidthInInch,
                            backplaneBusWidthInCm.IsNull ? CalculationStatus.Warning : CalculationStatus.Valid);

                        dataTable.Rows.Add(calculationResult0, calculationResult1, calculationResult2);
                    }
                }
            }

            return dataTable;
        }

        /// <summary>
        /// One row per signal article, with four columns for digital and analog input and output
        /// channel counts taken from the catalogue.
        /// </summary>
        public static DataTable CalculateDetailedDigitalAnalogInputOutput(
            Device device,
            ISolutionGraph solutionGraph,
            IProductService productService)
        {
            var racks = GetOrderedRacks(device, solutionGraph);

            string[] headers =
                {
                    Mlfb,
                    "MDC.CO.Slot",
                    "Limits.DigitalInput",
                    "Limits.DigitalOutput",
                    "Limits.AnalogInput",
                    "Limits.AnalogOutput"
                };
            var dataTable = GetEmptyDataTableWithColumns(headers.Length, headers);

            foreach (var rack in racks)
            {
                // Articles cover the rack's plugged modules, accessories and modules plugged
                // inside those modules, so nested modules get their own rows.
                var articles = GetAllArticlesInRack(device, solutionGraph, rack);
                foreach (var article in articles)
                {
                    // CPUs pass this check too, since the digital input group list built there
                    // includes "Cpu".
                    if (CheckIfModuleBelongsToSignalGroup(article.Mlfb, productService))
                    {
                        var slotName = ArticleHelper.GetSlot(solutionGraph, article).Name;

                        if (racks.Count > 1)
                        {
                            slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                        }

                        // All four counts are read up front; the branches below decide which of
                        // them count as data for the status of each cell.
                        var digitalInputCount = productService.GetArticlePropertyValue(article.Mlfb, "DigitalInputCount");
                        var digitalOutputCount = productService.GetArticlePropertyValue(article.Mlfb, "DigitalOutputCount");
                        var analogInputCount = productService.GetArticlePropertyValue(article.Mlfb, "AnalogInputCount");
                        var analogOutputCount = productService.GetArticlePropertyValue(article.Mlfb, "AnalogOutputCount");

                        // Default of zero keeps a column Valid when it does not apply to the
                        // module, e.g. digital output for a pure digital input module.
                        var digitalInput = ValueWithUnit.Create(0.0, Unit.Number);
                        var digitalOutput = ValueWithUnit.Create(0.0, Unit.Number);
                        var analogInput = ValueWithUnit.Create(0.0, Unit.Number);
                        var analogOutput = ValueWithUnit.Create(0.0, Unit.Number);

                        // This chain takes only the first matching group, so a module in both a
                        // digital and an analog group only has its digital counts checked.
                        if (productService.IsMemberOfArticleGroup(article.Mlfb, "DigitalInput"))
                        {
                            if (!digitalInputCount.IsNull)
                            {
                                digitalInput = digitalInputCount;
                            }
                        }
                        else if (productService.IsMemberOfArticleGroup(article.Mlfb, "DigitalOutput"))
                        {
                            if (!digitalOutputCount.IsNull)
                            {
                                digitalOutput = digitalOutputCount;
                            }
                        }
                        else if(productService.IsMemberOfArticleGroup(article.Mlfb, "DigitalInputOutput"))
                        {
                            if (!digitalInputCount.IsNull)
                            {
                                digitalInput = digitalInputCount;
                            }

                            if (!digitalOutputCount.IsNull)
                            {
                                digitalOutput = digitalOutputCount;
                            }
                        }
                        else if (productService.IsMemberOfArticleGroup(article.Mlfb, "AnalogInput"))
                        {
                            // When the module is in the "InputSize" group and the article's own
                            // InputSize property equals "Resistance", the resistance thermometer
                            // count replaces the normal analog input count, both for the status
                            // and for the value shown in the row.
                            if (productService.IsMemberOfArticleGroup(article.Mlfb, "InputSize")
                                && article.GetProperty(InputSize) as string == ResistanceInputSize)
                            {
                                analogInputCount = productService.GetArticlePropertyValue(
                                    article.Mlfb,
                                    "AnalogInputCountResistanceThermometer");
                            }

                            if (!analogInputCount.IsNull)
                            {
                                analogInput = analogInputCount;
                            }
                        }
                        else if (productService.IsMemberOfArticleGroup(article.Mlfb, "AnalogOutput"))
                        {
                            if (!analogOutputCount.IsNull)
                            {
                                analogOutput = analogOutputCount;
                            }
                        }
                        else if (productService.IsMemberOfArticleGroup(article.Mlfb, "AnalogInputOutput"))
                        {
                            if (!analogInputCount.IsNull)
                            {
                                analogInput = analogInputCount;
                            }

                            if (!analogOutputCount.IsNull)
                            {
                                analogOutput = analogOutputCount;
                            }
                        }
                        else if (productService.IsMemberOfArticleGroup(article.Mlfb, "Cpu"))
                        {
                            if (!digitalInputCount.IsNull)
                            {
                                digitalInput = digitalInputCount;
                            }

                            if (digitalOutputCount.IsNull)
                            {
                                digitalOutput = digitalOutputCount;
                            }

                            if (analogInputCount.IsNull)
                            {
                                analogInput = analogInputCount;
                            }

                            if (analogOutputCount.IsNull)
                            {
                                analogOutput = analogOutputCount;
                            }
                        }

                        // Communication modules get null in all four, so each of their count cells
                        // gets Warning whatever branch ran above.
                        if (productService.IsMemberOfArticleGroup(article.Mlfb, "CommunicationModule"))
                        {
                            digitalInput = ValueWithUnit.CreateNull(Unit.Number);
                            digitalOutput = ValueWithUnit.CreateNull(Unit.Number);
                            analogInput = ValueWithUnit.CreateNull(Unit.Number);
                            analogOutput = ValueWithUnit.CreateNull(Unit.Number);
                        }

                        var calculationResult0 = new CalculationResult(ValueWithUnit.Create(article.Mlfb, Unit.String));
                        var calculationResult1 = new CalculationResult(ValueWithUnit.Create(slotName, Unit.String));
                        // Each cell shows the catalogue count as read, while its status comes from
                        // the chosen value: a digital input module with 16 inputs shows 16 as
                        // Valid, and its other three columns show their catalogue values as Valid
                        // because those values stayed zero.
                        var calculationResult2 = new CalculationResult(digitalInputCount, digitalInput.IsNull ? CalculationStatus.Warning : CalculationStatus.Valid);
                        var calculationResult3 = new CalculationResult(digitalOutputCount, digitalOutput.IsNull ? CalculationStatus.Warning : CalculationStatus.Valid);
                        var calculationResult4 = new CalculationResult(analogInputCount, analogInput.IsNull ? CalculationStatus.Warning : CalculationStatus.Valid);
                        var calculationResult5 = new CalculationResult(analogOutputCount, analogOutput.IsNull ? CalculationStatus.Warning : CalculationStatus.Valid);
                        dataTable.Rows.Add(
                            calculationResult0,
                            calculationResult1,
                            calculationResult2,
                            calculationResult3,
                            calculationResult4,
                            calculationResult5);
                    }
                }
            }

            return dataTable;
        }

        /// <summary>
        /// One row per rack whose RackType is exactly "Extension", each counting 1, with a null
        /// maximum; central racks and other types are skipped.
        /// </summary>
        public static DataTable CalculateDetailedExtensionRackCount(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            var racks = GetOrderedRacks(device, solutionGraph);

            string[] headers = { Mlfb, "Limits.ExtensionRackName", "Limits.ExtensionRackCount.Current", "Limits.ExtensionRackCount.Max" };
            var dataTable = GetEmptyDataTableWithColumns(headers.Length, headers);

            foreach (var rack in racks)
            {
                // Case-sensitive string comparison; a rack with a null RackType is skipped too.
                if (rack.RackType != "Extension")
                {
                    continue;
                }
                var calculationResult0 = new CalculationResult(ValueWithUnit.Create(rack.Mlfb, Unit.String));
                var calculationResult1 = new CalculationResult(ValueWithUnit.Create(rack.Name, Unit.String));
                var calculationResult2 = new CalculationResult(ValueWithUnit.Create(1.0, Unit.Number));
                var calculationResult3 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                dataTable.Rows.Add(calculationResult0, calculationResult1, calculationResult2, calculationResult3);
            }

            return dataTable;
        }

        /// <summary>
        /// One row per plugged periphery module, each counting 1, with a null maximum; modules in
        /// any group listed in NotPeripheryModules are skipped.
        /// </summary>
        public static DataTable CalculateDetailedModuleCount(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            var racks = GetOrderedRacks(device, solutionGraph);

            string[] headers = { Mlfb, "MDC.CO.Slot", "Limits.ModuleCount.Current", "Limits.ModuleCount.Max" };
            var dataTable = GetEmptyDataTableWithColumns(headers.Length, headers);

            foreach (var rack in racks)
            {
                var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack);

                foreach (var pluggedModule in pluggedModules)
                {
                    var moduleGroups = productService.GetArticleGroupNames(pluggedModule.Mlfb);

                    if (!moduleGroups.Intersect(NotPeripheryModules).Any())
                    {
                        var slotName = ArticleHelper.GetSlot(solutionGraph, pluggedModule).Name;

                        // Unlike most tables here, the rack suffix also needs a non-empty rack
                        // name, so an empty name adds no "()" to the slot.
                        if (racks.Count > 1 && !string.IsNullOrEmpty(rack.Name))
                        {
                            slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                        }

                        var calculationResult0 = new CalculationResult(ValueWithUnit.Create(pluggedModule.Mlfb, Unit.String));
                        var calculationResult1 = new CalculationResult(ValueWithUnit.Create(slotName, Unit.String));
                        var calculationResult2 = new CalculationResult(ValueWithUnit.Create(1.0, Unit.Number));
                        var calculationResult3 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                        dataTable.Rows.Add(calculationResult0, calculationResult1, calculationResult2, calculationResult3);
                    }
                }
            }

            return dataTable;
        }

        /// <summary>
        /// One row per plugged module of every kind, with its catalogue height, width and depth and
        /// a null device width cell.
        /// </summary>
        public static DataTable CalculateDetailedModuleDimensions(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            var racks = GetOrderedRacks(device, solutionGraph);

            string[] headers =
                {
                    Mlfb,
                    "MDC.CO.Slot",
                    "Limits.DeviceDimension.Height",
                    "Limits.DeviceDimensionModules.Width",
                    "Limits.DeviceDimension.Depth",
                    "Limits.DeviceDimension.Width"
                };
            var dataTable = GetEmptyDataTableWithColumns(headers.Length, headers);

            foreach (var rack in racks)
            {
                var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack);

                foreach (var pluggedModule in pluggedModules)
                {
                    var slotName = ArticleHelper.GetSlot(solutionGraph, pluggedModule).Name;

                    if (racks.Count > 1)
                    {
                        slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                    }

                    var moduleDimensionHeightInUnit = productService.GetArticlePropertyValue(pluggedModule.Mlfb, "Height");
                    var moduleDimensionWidthInUnit = productService.GetArticlePropertyValue(pluggedModule.Mlfb, "Width");
                    var moduleDimensionDepthInUnit = productService.GetArticlePropertyValue(pluggedModule.Mlfb, "Depth");

                    // The first cell also carries the module object itself, so a reader of the
                    // table can get back from the row to the module.
                    var calculationResult0 = new ExtendedCalculationResult(ValueWithUnit.Create(pluggedModule.Mlfb, Unit.String), pluggedModule);

                    var calculationResult1 = new CalculationResult(ValueWithUnit.Create(slotName, Unit.String));
                    // Each dimension keeps the unit the catalogue gives, and a missing value marks
                    // only that cell as Warning.
                    var calculationResult2 = new CalculationResult(
                        moduleDimensionHeightInUnit,
                        moduleDimensionHeightInUnit.IsNull ? CalculationStatus.Warning : CalculationStatus.Valid);
                    var calculationResult3 = new CalculationResult(
                        moduleDimensionWidthInUnit,
                        moduleDimensionWidthInUnit.IsNull ? CalculationStatus.Warning : CalculationStatus.Valid);
                    var calculationResult4 = new CalculationResult(
                        moduleDimensionDepthInUnit,
                        moduleDimensionDepthInUnit.IsNull ? CalculationStatus.Warning : CalculationStatus.Valid);
                    var calculationResult5 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                    dataTable.Rows.Add(
                        calculationResult0,
                        calculationResult1,
                        calculationResult2,
                        calculationResult3,
                        calculationResult4,
                        calculationResult5);
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Builds on the ordinary module dimensions table and, when an interface module is present,
        /// adds one row for the terminating module.
        /// </summary>
        public static DataTable CalculateDetailedModuleDimensionsForEt200Pro(
            Device device,
            ISolutionGraph solutionGraph,
            IProductService productService)
        {
            // The base table is built first; the extra row is appended only after the interface
            // module check below passes.
            var dataTable = CalculateDetailedModuleDimensions(device, solutionGraph, productService);

            var terminatingModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(
                device,
                "Interfacemodule",
                solutionGraph,
                productService);
            // Without an interface module in the racks, the base table is returned unchanged.
            if (!terminatingModule.Any())
            {
                return dataTable;
            }

            // The label is a localised text taken through the service locator, and the null module
            // makes this the only row with no module behind it.
            var calculationResult0 = new ExtendedCalculationResult(
                ValueWithUnit.Create(ServiceLocator.Current.GetInstance<ITextAppComponent>().GetText("Limits.Dimensions.TerminatingModule"), Unit.String), null);
            var calculationResult1 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
            var calculationResult2 = new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter), CalculationStatus.Valid);
            // Only the width is set, at 19 mm; height and depth are null meter values but still
            // marked Valid, so they never show as Warning.
            var calculationResult3 = new CalculationResult(ValueWithUnit.Create(19.0, Unit.MilliMeter), CalculationStatus.Valid);
            var calculationResult4 = new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter), CalculationStatus.Valid);
            var calculationResult5 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

            dataTable.Rows.Add(
                calculationResult0,
                calculationResult1,
                calculationResult2,
                calculationResult3,
                calculationResult4,
                calculationResult5);

            return dataTable;
        }

        /// <summary>
        /// One row per plugged module except power supplies and power modules, showing the
        /// catalogue power loss.
        /// </summary>
        public static DataTable CalculateDetailedModulePowerLoss(
            Device device,
            ISolutionGraph solutionGraph,
            IProductService productService)
        {
            var racks = GetOrderedRacks(device, solutionGraph);
            string[] headers = { Mlfb, "MDC.CO.Slot", "Limits.PowerLoss.Typic" };
            var dataTable = GetEmptyDataTableWithColumns(headers.Length, headers);

            foreach (var rack in racks)
            {
                var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack);
                foreach (var pluggedModule in pluggedModules)
                {
                    // Modules in either power group are skipped entirely, so their own loss is not
                    // listed.
                    if (productService.IsMemberOfArticleGroup(pluggedModule.Mlfb, "PowerSupply") || productService.IsMemberOfArticleGroup(pluggedModule.Mlfb, "Powermodule"))
                    {
                        continue;
                    }
                    
                    var slotName = ArticleHelper.GetSlot(solutionGraph, pluggedModule).Name;
                    // The rack suffix needs more than one rack and a non-empty rack name, as in
                    // the module count table.
                    if (racks.Count > 1 && !string.IsNullOrEmpty(rack.Name))
                    {
                        slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                    }

                    var powerLossWatt = productService.GetArticlePropertyValue(pluggedModule.Mlfb, "PowerLoss");
                    var powerLossValue = powerLossWatt;
                    var calculationResult0 = new CalculationResult(ValueWithUnit.Create(pluggedModule.Mlfb, Unit.String));
                    var calculationResult1 = new CalculationResult(ValueWithUnit.Create(slotName, Unit.String));
                    // The status test compares the returned ValueWithUnit object itself, not its
                    // IsNull flag.
                    var calculationResult2 = new CalculationResult(powerLossValue, powerLossWatt == null ? CalculationStatus.Warning : CalculationStatus.Valid);

                    dataTable.Rows.Add(calculationResult0, calculationResult1, calculationResult2);
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Alternative power loss calculation, used when power supply is not power module.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="productService">The product service.</param>
        /// <returns>The detailed power loss for all modules.</returns>
        public static DataTable CalculateDetailedModulePowerLossWithPs(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            // Same as CalculateDetailedModulePowerLoss but keeps power supplies and power modules,
            // and appends the rack suffix whenever there is more than one rack, even for an empty
            // rack name.
            var racks = GetOrderedRacks(device, solutionGraph);
            string[] headers = { Mlfb, "MDC.CO.Slot", "Limits.PowerLoss.Typic" };
            var dataTable = GetEmptyDataTableWithColumns(headers.Length, headers);

            foreach (var rack in racks)
            {
                var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack);
                foreach (var pluggedModule in pluggedModules)
                {
                    var slotName = ArticleHelper.GetSlot(solutionGraph, pluggedModule).Name;
                    if (racks.Count > 1)
                    {
                        slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                    }

                    var powerLossWatt = productService.GetArticlePropertyValue(pluggedModule.Mlfb, "PowerLoss");
                    var powerLossValue = powerLossWatt;
                    var calculationResult0 = new CalculationResult(ValueWithUnit.Create(pluggedModule.Mlfb, Unit.String));
                    var calculationResult1 = new CalculationResult(ValueWithUnit.Create(slotName, Unit.String));
                    var calculationResult2 = new CalculationResult(powerLossValue, powerLossWatt == null ? CalculationStatus.Warning : CalculationStatus.Valid);

                    dataTable.Rows.Add(calculationResult0, calculationResult1, calculationResult2);
                }
            }

            return dataTable;
        }

        /// <summary>
        /// One row per article found in each plugged module's slot, so a slot holding a module and
        /// an accessory yields two rows that share the slot name.
        /// </summary>
        public static DataTable CalculateDetailedModuleWeight(
            Device device,
            ISolutionGraph solutionGraph,
            IProductService productService)
        {
            var racks = GetOrderedRacks(device, solutionGraph);

            string[] headers = { Mlfb, "MDC.CO.Slot", "Limits.Weight.Current" };
            var dataTable = GetEmptyDataTableWithColumns(headers.Length, headers);

            foreach (var rack in racks)
            {
                var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, rack);

                foreach (var pluggedModule in pluggedModules)
                {
                    var slot = ArticleHelper.GetSlot(solutionGraph, pluggedModule);

                    var slotName = slot.Name;

                    if (racks.Count > 1)
                    {
                        slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                    }

                    // The two false flags are passed straight to SlotHelper.GetArticles; its
                    // result decides which articles in the slot get a weight row.
                    var articlesInSlot = SlotHelper.GetArticles(solutionGraph, slot, false, false);
                    foreach (var article in articlesInSlot)
                    {
                        var weightInUnit = productService.GetArticlePropertyValue(article.Mlfb, "Weight");
                        var calculationResult0 = new CalculationResult(ValueWithUnit.Create(article.Mlfb, Unit.String));
                        var calculationResult1 = new CalculationResult(ValueWithUnit.Create(slotName, Unit.String));
                        // As in the power loss tables, the status test compares the returned
                        // object with null rather than checking IsNull.
                        var calculationResult2 = new CalculationResult(weightInUnit, weightInUnit == null ? CalculationStatus.Warning : CalculationStatus.Valid);
                        dataTable.Rows.Add(calculationResult0, calculationResult1, calculationResult2);
                    }
                }
            }

            return dataTable;
        }

        /// <summary>
        /// One row per consumer of each power segment, with the segment's Count, the consumer's
        /// load in the current column or the feed capacity of a CPU or power supply in the maximum
        /// column.
        /// </summary>
        public static DataTable CalculateDetailedPowerSegments(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            string[] headers =
                {
                    Mlfb,
                    "MDC.CO.Slot",
                    "Limits.Powersegment",
                    "Limits.PowerSegmentsTable.Current",
                    "Limits.PowerSegmentsTable.Max"
                };
            var dataTable = GetEmptyDataTableWithColumns(headers.Length, headers);

            // The true flag is passed straight to GetPowerSegments; ToList lets the count check
            // below run without enumerating twice.
            var powerSegments = CalculationHelper.GetPowerSegments(device, solutionGraph, productService, true).ToList();
            // No segments means a table with headers and no rows.
            if (powerSegments.Count <= 0)
            {
                return dataTable;
            }

            foreach (var powerSegment in powerSegments)
            {
                foreach (var module in powerSegment.PowerSegmentConsumers)
                {
                    var isCpu = productService.IsMemberOfArticleGroup(module.Mlfb, "Cpu");
                    var isPsm = productService.IsMemberOfArticleGroup(module.Mlfb, "PowerSupply");
                    var isInterfaceModule = productService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule");
                    // A module counts as periphery unless it is a CPU or interface module, so
                    // power supplies are periphery here too, but the CPU/power supply branch below
                    // is tested first.
                    var isPeripheryModule = !isCpu && !isInterfaceModule;

                    // No rack suffix is added here, so equal slot names on different racks cannot
                    // be told apart in this table.
                    var slotName = ArticleHelper.GetSlot(solutionGraph, module).Name;

                    var calculationResult0 = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
                    var calculationResult1 = new CalculationResult(ValueWithUnit.Create(slotName, Unit.String));
                    var calculationResult2 = new CalculationResult(ValueWithUnit.Create(powerSegment.Count, Unit.Number));
                    var calculationResult3 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                    var calculationResult4 = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                    // CPUs and power supplies fill only the maximum cell with what they feed into
                    // the backplane bus; a missing value gives Warning.
                    if (isCpu || isPsm)
                    {
                        var currentPsmLoad = productService.GetArticlePropertyValue(module.Mlfb, "PowerSupplyBackplaneBus");
                        calculationResult4 = new CalculationResult(currentPsmLoad, currentPsmLoad.IsNull ? CalculationStatus.Warning : CalculationStatus.Valid);
                    }
                    else if (isPeripheryModule || (module.Properties.GetKeyValue("SupplyVoltageConnected") as string) == false.ToString())
                    {
                        // Periphery modules and modules without connected supply voltage load the power segment.
                        var currentModuleLoad = productService.GetArticlePropertyValue(module.Mlfb, "PowerConsumptionBackplaneBus");
                        calculationResult3 = new CalculationResult(
                            currentModuleLoad,
                            currentModuleLoad.IsNull ? CalculationStatus.Warning : CalculationStatus.Valid);
                    }

                    dataTable.Rows.Add(
                        calculationResult0,
                        calculationResult1,
                        calculationResult2,
                        calculationResult3,
                        calculationResult4);
                }
            }

            return dataTable;
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// True when the module's groups touch any digital or analog input or output group; the
        /// group lists are built again on every call.
        /// </summary>
        public static bool CheckIfModuleBelongsToSignalGroup(string mlfb, IProductService productService)
        {
            // "Cpu" is added to the digital input list, so every CPU counts as a signal module for
            // the I/O table.
            var digitalInputModules = ArticleGroup.DigitalModules.Intersect(ArticleGroup.SignalInputModules).Concat(new List<string> { "Cpu" }).ToList();
            var digitalOutputModules = ArticleGroup.DigitalModules.Intersect(ArticleGroup.SignalOutputModules).ToList();

            var analogInputModules = ArticleGroup.AnalogModules.Intersect(ArticleGroup.SignalInputModules).ToList();
            var analogOutputModules = ArticleGroup.AnalogModules.Intersect(ArticleGroup.SignalOutputModules).ToList();

            var moduleGroups = productService.GetArticleGroupNames(mlfb);

            return moduleGroups.Intersect(digitalInputModules).Any()
                || moduleGroups.Intersect(digitalOutputModules).Any()
                || moduleGroups.Intersect(analogInputModules).Any()
                || moduleGroups.Intersect(analogOutputModules).Any();
        }

        /// <summary>
        /// Exact, case-sensitive match on the group name "Cpu".
        /// </summary>
        public static bool CheckIfModuleIsCpu(string mlfb, IProductService productService)
        {
            var moduleGroups = productService.GetArticleGroupNames(mlfb);

            return moduleGroups.Contains("Cpu");
        }

        /// <summary>
        /// True when the module shares at least one group with the signal input groups.
        /// </summary>
        public static bool CheckIfModuleIsOfTypeInput(string mlfb, IProductService productService)
        {
            var moduleGroups = productService.GetArticleGroupNames(mlfb);

            return moduleGroups.Intersect(ArticleGroup.SignalInputModules).Any();
        }

        /// <summary>
        /// True when the module shares at least one group with the signal output groups.
        /// </summary>
        public static bool CheckIfModuleIsOfTypeOutput(string mlfb, IProductService productService)
        {
            var moduleGroups = productService.GetArticleGroupNames(mlfb);

            return moduleGroups.Intersect(ArticleGroup.SignalOutputModules).Any();
        }

        /// <summary>
        /// Gets all articles in rack: module / accessory / module in module.
        /// </summary>
        /// <param name="device">The current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="currentRack">The current rack.</param>
        /// <returns>Enumeration of articles in a rack.</returns>
        public static IEnumerable<Article> GetAllArticlesInRack(Device device, ISolutionGraph solutionGraph, Rack currentRack)
        {
            // Result order is plugged modules, then accessories, then modules nested in the
            // plugged modules.
            var articles = new List<Article>();
            var pluggedModules = RackHelper.GetPluggedModules(solutionGraph, currentRack).ToList();
            // Accessories are looked up by device, not by rack, so whatever this returns is added
            // to the list for every rack the caller walks.
            var accessories = DeviceHelper.GetAccessoriesInModules(solutionGraph, device);

            articles.AddRange(pluggedModules);
            articles.AddRange(accessories);
            articles.AddRange(GetModulesPluggedInModules(solutionGraph, pluggedModules));

            return articles;
        }

        /// <summary>
        /// Goes one level deep only: modules in the outgoing slots of the given modules; empty
        /// slots give null and are dropped, and the query is lazy, so it runs when enumerated.
        /// </summary>
        public static IEnumerable<Module> GetModulesPluggedInModules(ISolutionGraph solutionGraph, IEnumerable<Module> modules)
        {
            return
                modules.SelectMany(m => ModuleHelper.GetSlotsOutgoing(solutionGraph, m))
                    .Select(slot => SlotHelper.GetModule(solutionGraph, slot))
                    .Where(m => m != null);
        }

        /// <summary>
        /// Gets an empty data table with columns.
        /// </summary>
        /// <param name="columnsCount">The amount of columns.</param>
        /// <param name="tableHeaders">Optional. The headers of the columns.</param>
        /// <returns>An empty data table with the columns set.</returns>
        public static DataTable GetEmptyDataTableWithColumns(int columnsCount, params string[] tableHeaders)
        {
            // Header order sets column order; headers beyond columnsCount are ignored.
            var headerElements = tableHeaders.ToList();

            var data = new DataTable();
            for (var ii = 0; ii < columnsCount; ii++)
            {
                // Every column has type CalculationResult, so rows must be filled with
                // CalculationResult cells; a column without a header gets an empty name, for which
                // DataTable supplies a default name such as "Column1".
                data.Columns.Add(headerElements.Count - 1 >= ii
                    ? new DataColumn(headerElements[ii], typeof(CalculationResult))
                    : new DataColumn(string.Empty, typeof(CalculationResult)));
            }

            return data;
        }

        /// <summary>
        /// Get max backplane bus current value.
        /// </summary>
        /// <param name="pluggedModules">Articles in rack.</param>
        /// <param name="productService">The product Service.</param>
        /// <returns>Max backplane bus current value in case of S7300 devices.</returns>
        public static ValueWithUnit GetMaxBackplaneBusCurrentForS7300(
            IEnumerable<Module> pluggedModules,
            IProductService productService)
        {
            // A CPU anywhere in the modules takes precedence over an IM361; with neither, the
            // maximum is 0 A.
            var isCpu = pluggedModules.Any(module => productService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"));
            var isIm361 = pluggedModules.Any(module => productService.IsMemberOfArticleGroup(module.Mlfb, "Im361"));

            var maxCurrent = ValueWithUnit.Create("0", Unit.Ampere);
            if (isCpu)
            {
                // The constant text is parsed as an ampere value, as is the IM361 constant below.
                maxCurrent = ValueWithUnit.Create(RuckwandbusMaxCurrentForS7300WithCpu, Unit.Ampere);
            }
            else if (isIm361)
            {
                maxCurrent = ValueWithUnit.Create(RuckwandbusMaxCurrentWithIm361, Unit.Ampere);
            }

            return maxCurrent;
        }

        /// <summary>
        /// Gets max backplane bus current value.
        /// </summary>
        /// <param name="device">The current device.</param>
        /// <param name="productService">The product Service.</param>
        /// <param name="pluggedModules">The plugged in modules.</param>
        /// <returns>Max backplane bus current value.</returns>
        public static ValueWithUnit GetMaxCurrentForS7300OrS7mEC(
            Device device,
            IProductService productService,
            IEnumerable<Module> pluggedModules)
        {
            // Starts at 0 A, which is what every device type other than "S7_300" returns.
            var result = ValueWithUnit.Create("0", Unit.Ampere);
            var deviceTypeId = device.DeviceTypeId;
            switch (deviceTypeId)
            {
                case "S7_300":
                    result = GetMaxBackplaneBusCurrentForS7300(pluggedModules, productService);
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Get racks in ascending order.
        /// </summary>
        /// <param name="device">The current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>Ordered racks.</returns>
        public static List<Rack> GetOrderedRacks(Device device, ISolutionGraph solutionGraph)
        {
            // Racks are sorted by their position in the graph; OrderBy is stable, so racks with
            // equal positions keep the order GetRacks gave them, and the list lets callers use
            // Count.
            return DeviceHelper.GetRacks(solutionGraph, device, false).OrderBy(rack => RackHelper.GetRackPosition(solutionGraph, rack)).ToList();
        }

        /// <summary>
        /// Get source name.
        /// </summary>
        /// <param name="pluggedModules">Articles in rack.</param>
        /// <param name="productService">The product Service.</param>
        /// <returns>Source name.</returns>
        public static string GetSourceName(IEnumerable<Module> pluggedModules, IProductService productService)
        {
            // Same precedence as the maximum current: a CPU wins over an IM361, and with neither
            // the placeholder "-" is returned.
            var isCpu = pluggedModules.Any(module => productService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"));
            var isIm361 = pluggedModules.Any(module => productService.IsMemberOfArticleGroup(module.Mlfb, "Im361"));

            var sourceName = WithoutSource;
            if (isCpu)
            {
                sourceName = "Cpu";
            }
            else if (isIm361)
            {
                sourceName = "Im361";
            }

            return sourceName;
        }

        #endregion

        #region Private methods

        private static ValueWithUnit CalculateAdressSpaceAnalogInputWithStandardResolution(IArticle countModule, IProductService productService)
        {
            // A count of zero short-circuits to 0 byte, before any resolution lookup runs.
            var analogInputCount = productService.GetArticlePropertyValue(countModule.Mlfb, "AnalogInputCount");
            if (analogInputCount.AsInt() == 0)
            {
                return ValueWithUnit.Create("0", Unit.Byte);
            }

            // The lookup below overwrites this default; only a CalculationServiceException keeps
            // it, and any other exception still propagates.
            var resolution = ValueWithUnit.Create(BasisInputResolution, Unit.Number);
            try
            {
                resolution = CalculationHelper.GetAnalogInputResolution(countModule.Mlfb, productService);
            }
            catch (CalculationServiceException)
            {
                // The basis input resolution is used when the module has no resolution.
            }

            // Resolution times channel count is turned into bytes and rounded up, so a fractional
            // 2.5 bytes becomes 3; the number is written with the invariant culture so the dot
            // separator survives the trip back into a byte value.
            return ValueWithUnit.Create(
                Math.Ceiling((resolution * analogInputCount).AsUnit(Unit.Byte).AsDouble()).ToString(CultureInfo.InvariantCulture),
                Unit.Byte);
        }

        #endregion
    }
}
