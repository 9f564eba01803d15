/*
 * Computes the limit values and per-article detail tables for a device of the S71200 family, using
 * the solution graph and product catalog properties. CalculateAsResult maps a limit key to one
 * summary CalculationResult. CalculateDetails maps a limit group name to a DataTable with one row
 * per article. Both hand work either to the private methods here or to shared helper classes. Most
 * calculations find the device's first rack or plugged CPU, then sum catalog properties such as
 * Width, PowerLoss or CurrentConsumptionBackplaneBus over modules, signal boards and signal-group
 * accessories. Missing racks, CPUs or properties mostly yield null values, often with Warning,
 * instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.Controller
{
    internal partial class CalculationServiceS71200 :CalculationServiceBase
    {
        public CalculationServiceS71200(IProductService productService) : base(productService)
        {
        }

        /// <summary>
        /// Each of these four wrappers passes one module and the shared ProductService to the
        /// matching AddressSpaceHelperS71200 call and returns its value unchanged.
        /// </summary>
        private ValueWithUnit CalculateAdressSpaceAnalogInput(Module countModule)
        {
            return AddressSpaceHelperS71200.AnalogInput(ProductService, countModule);
        }

        private ValueWithUnit CalculateAdressSpaceAnalogOutput(Module countModule)
        {
            return AddressSpaceHelperS71200.AnalogOutput(ProductService, countModule);
        }

        private ValueWithUnit CalculateAdressSpaceDigitalInput(Module countModule)
        {
            return AddressSpaceHelperS71200.DigitalInput(ProductService, countModule);
        }

        private ValueWithUnit CalculateAdressSpaceDigitalOutput(Module countModule)
        {
            return AddressSpaceHelperS71200.DigitalOutput(ProductService, countModule);
        }
        /// <summary>
        /// Dispatches on the exact limit key string, so matching is case-sensitive. A key with no
        /// case falls through to the exception below. A new limit therefore needs a case here, and
        /// a case in CalculateDetails if it also has a detail table.
        /// </summary>
        public override CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            switch (valueName)
            {
                case "Limits.ModuleCount.Current":
                    return CalculateCurrentModuleCount(device, solutionGraph);
                case "Limits.ModuleCount.Max":
                    return CalculateMaxModuleCount(device, solutionGraph);
                case "Limits.BackplaneBusWidth.Current":
                    return CalculateBackplaneBusWidth(device, solutionGraph);
                case "Limits.BackplaneBusWidth.Max":
                    return CalculateMaxBackplaneBusWidth(device, solutionGraph);
                case "Limits.DeviceDimensionModules.Width":
                    return CalculateDeviceModulesDimensionWidth(device, solutionGraph);
                case "Limits.DeviceDimension.Width":
                    return CalculateDeviceDimensionWidth(device, solutionGraph);
                case "Limits.DeviceDimension.Height":
                    return CalculateDeviceDimensionHeight(device, solutionGraph);
                case "Limits.DeviceDimension.Depth":
                    return CalculateDeviceDimensionDepth(device, solutionGraph);
                case "Limits.BackplaneBusCurrent.Current":
                    return CalculateBackplaneBusCurrentCurrent(device, solutionGraph);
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
                case "Limits.BackplaneBusCurrent.Max":
                    return CalculateMaxBackplaneBusCurrent(device, solutionGraph);
                case "Limits.CurrentConsumption":
                    // Current consumption is handed wholly to CalculationHelperDc24V, which gets
                    // the whole graph and device rather than one rack.
                    return CalculationHelperDc24V.CalculateCurrentConsumptionSummaryForArticlesInRack(ProductService, solutionGraph, device);
                case "Limits.SafetyReactionTime.Max":
                    return CalculateSafetyReactionTime(device, solutionGraph);
            }

            // Reached only for keys with no case above. Callers get an exception here, unlike
            // CalculateDetails, which returns an empty table for an unknown name.
            throw new CalculationServiceException("Calculation Controller-1200 for " + valueName + " not possible!");
        }

        /// <summary>
        /// Sums CurrentConsumptionBackplaneBus over the articles found after the catalog CPU slot
        /// in the device's first rack, plus signal boards and signal-group accessories. A null
        /// ampere value is returned when there is no rack, no slot named 103, or nothing to sum.
        /// </summary>
        private CalculationResult CalculateBackplaneBusCurrentCurrent(Device device, ISolutionGraph solutionGraph)
        {
            var rack = solutionGraph.GetRacks(device).FirstOrDefault();

            if (null == rack)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
            }

            // Slot 103 acts as a gate here: without it the result is a null ampere value, whereas
            // CalculateBackplaneBusWidth throws in the same case.
            var currentSlot = RackHelper.GetSlot(solutionGraph, rack, slot => slot.Name == "103");
            if (null == currentSlot)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
            }
            // The filtered set keeps only rack modules whose slot position is greater than the
            // catalog CPU slot position, so the CPU slot's own module is not summed.
            var pluggedModules = GetAllFilteredArticlesInRack(device, solutionGraph, rack);
                
            var currentConsumptions = pluggedModules.Select(module =>ProductService.GetArticlePropertyValue(module.Mlfb, "CurrentConsumptionBackplaneBus")).ToList();

            if (!currentConsumptions.Any())
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
            }
            // The unit of the total comes from the first article's property value, and the helper
            // adds the values as integers. For example, 30, 45 and 60 in that unit give 135.
            return CalculationHelper.CalculateTotalSumFromPropertiesInInt(currentConsumptions, currentConsumptions.First().Unit);
        }

        /// <summary>
        /// Adds the Width property of every non-CPU module from slot 103's position onward in the
        /// device's first rack, giving meters. Unlike the current calculation it throws when slot
        /// 103 is missing, and it adds no signal boards or accessories.
        /// </summary>
        private CalculationResult CalculateBackplaneBusWidth(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var rack = solutionGraph.GetRacks(currentDevice).FirstOrDefault();

            var currentSlot = RackHelper.GetSlot(solutionGraph, rack, slot => slot.Name == "103");
            if (null == currentSlot)
            {
                throw new CalculationServiceException("No Slot 103 in Device " + currentDevice.Name);
            }

            var slotPosition = currentSlot.SlotPositionInRack;
            var modulesPlugged = new List<Module>();
            // The loop runs from slot 103's position up to one less than the number of slots in
            // the rack. For example, with 5 slots and slot 103 at position 2, positions 2, 3 and 4
            // are checked.
            for (int i = slotPosition; i < solutionGraph.GetSlots(rack).Count(); i++)
            {
                // GetSlots is enumerated again for each position. A position with no matching slot
                // is skipped and does not end the loop.
                var slot = solutionGraph.GetSlots(rack).FirstOrDefault(s => s.SlotPositionInRack == i);
                if (null == slot)
                {
                    continue;
                }
                var module = solutionGraph.GetModule(slot);
                // CPU modules are excluded even when they sit at or after slot 103, so only the
                // other modules add width.
                if (null != module && !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"))
                {
                    modulesPlugged.Add(module);
                }
            }

            var moduleWidths = modulesPlugged.Select(
                    module => ProductService.GetArticlePropertyValue(module.Mlfb, "Width"))
                .ToList();
            if (!moduleWidths.Any())
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
            }

            // Widths are added as doubles in meters; for example, 0.045, 0.07 and 0.045 give 0.16.
            return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(moduleWidths, Unit.Meter);
        }

        /// <summary>
        /// Per-article consumption depends only on the article, via CalculationHelperDc24V. The
        /// solution graph argument is not passed on.
        /// </summary>
        public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
        {
            return CalculationHelperDc24V.CalculateCurrentConsumptionForSingleArticle(ProductService, article);
        }

        /// <summary>
        /// Counts occupied slots that come after the first CPU in slot order, in the device's
        /// single rack. SingleOrDefault throws when the device has more than one rack and gives
        /// null, and so a null count, when it has none.
        /// </summary>
        private CalculationResult CalculateCurrentModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var rack = DeviceHelper.GetRacks(solutionGraph, currentDevice, false).SingleOrDefault();
            if (null == rack)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
            }
            // Worked example: slots at positions 1 to 5, CPU in 2, modules in 3 and 5. SkipWhile
            // drops slot 1, Skip(1) drops the CPU slot, and Count finds modules in 3 and 5, giving
            // "2". If no slot holds a CPU, SkipWhile drops every slot and the count is 0.
            return new CalculationResult(ValueWithUnit.Create(solutionGraph.GetSlots(rack)
                    .OrderBy(slot => slot.SlotPositionInRack)
                    .SkipWhile(slot => HasNoCpuPlugged(solutionGraph, slot))
                    .Skip(1)
                    .Count(slot => solutionGraph.HasModule(slot))
                    .ToString(), Unit.Number));
        }

        /// <summary>
        /// Builds one row per article of each ordered rack, with its Mlfb, slot label, and input
        /// and output address space in bytes. Both max columns are always null string values.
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

            // Rack names are appended to slot labels only when there is more than one rack. A
            // single-rack table shows bare slot names.
            bool showDistinction = racks.Count > 1;
            foreach (var rack in racks)
            {
                // The article list joins the rack's plugged modules with the device's signal-group
                // accessories and signal boards, and each of them gets a row.
                foreach (var article in GetAllArticlesInRack(device, solutionGraph, rack))
                {
                    string slotName = string.Empty;
                    {
                        slotName += ((solutionGraph.GetSlot(article))).Name;
                    }
                    if (showDistinction)
                    {
                        // A null rack name adds nothing, so the label is then the slot name alone.
                        slotName += (rack.Name != null) ? "(" +  rack.Name + ")" : string.Empty;
                    }
                    ValueWithUnit name = ValueWithUnit.Create(slotName, Unit.String);
                    bool hasInputGroup = false;
                    bool hasOutputGroup = false;
                    var aiValue = ValueWithUnit.CreateNull(Unit.Bit);
                    var aoValue = ValueWithUnit.CreateNull(Unit.Bit);
                    var diValue = ValueWithUnit.CreateNull(Unit.Bit);
                    var doValue = ValueWithUnit.CreateNull(Unit.Bit);
                    // The analog checks form an else-if chain. An AnalogInputOutput article takes
                    // both analog values, and the single-direction groups are not tested for it.
                    if (ProductService.IsMemberOfArticleGroup(article.Mlfb, "AnalogInputOutput"))
                    {
                        aiValue = AddressSpaceHelperS71200.AnalogInputDetails(ProductService, article);
                        aoValue = AddressSpaceHelperS71200.AnalogOutputDetails(ProductService, article);
                        hasInputGroup = true;
                        hasOutputGroup = true;
                    }
                    else if (ProductService.IsMemberOfArticleGroup(article.Mlfb, "AnalogInput"))
                    {
                        aiValue = AddressSpaceHelperS71200.AnalogInputDetails(ProductService, article);
                        hasInputGroup = true;
                    }
                    else if (ProductService.IsMemberOfArticleGroup(article.Mlfb, "AnalogOutput"))
                    {
                        aoValue = AddressSpaceHelperS71200.AnalogOutputDetails(ProductService, article);
                        hasOutputGroup = true;
                    }
                    // The digital chain is separate from the analog one. An article in both an
                    // analog and a digital group therefore gets values from both.
                    if (ProductService.IsMemberOfArticleGroup(article.Mlfb, "DigitalInputOutput"))
                    {
                        doValue = AddressSpaceHelperS71200.DigitalOutputDetails(ProductService, article);
                        diValue = AddressSpaceHelperS71200.DigitalInputDetails(ProductService, article);
                        // hasInputGroup and hasOutputGroup mean "has any input" and "has any
                        // output" group. The digital branches set them too.
                        hasInputGroup = true;
                        hasOutputGroup = true;
                    }
                    else if (ProductService.IsMemberOfArticleGroup(article.Mlfb, "DigitalInput"))
                    {
                        diValue = AddressSpaceHelperS71200.DigitalInputDetails(ProductService, article);
                        hasInputGroup = true;
                    }
                    else if (ProductService.IsMemberOfArticleGroup(article.Mlfb, "DigitalOutput"))
                    {
                        doValue = AddressSpaceHelperS71200.DigitalOutputDetails(ProductService, article);
                        hasOutputGroup = true;
                    }
                    // CPU articles get all four address spaces and both group flags, overwriting
                    // anything set by the checks above.
                    if (ProductService.IsMemberOfArticleGroup(article.Mlfb, "Cpu"))
                    {
                        aoValue = AddressSpaceHelperS71200.AnalogOutputDetails(ProductService, article);
                        aiValue = AddressSpaceHelperS71200.AnalogInputDetails(ProductService, article);
                        diValue = AddressSpaceHelperS71200.DigitalInputDetails(ProductService, article);
                        doValue = AddressSpaceHelperS71200.DigitalOutputDetails(ProductService, article);
                        hasInputGroup = true;
                        hasOutputGroup = true;
                    }

                    // hasInput reflects whether data was actually found, while hasInputGroup reflects
                    // group membership. Together they decide between a value, a warning or an
                    // empty cell.
                    bool hasInput = !aiValue.IsNull || !diValue.IsNull;
                    bool hasOutput = !aoValue.IsNull || !doValue.IsNull;

                    var inputSum = ValueWithUnit.CreateNull(Unit.Bit);
                    var outputSum = ValueWithUnit.CreateNull(Unit.Bit);
                    // Summing happens only if at least one part is non-null. When both parts are
                    // null, the sum stays the null bit value created above.
                    if (hasInput)
                    {
                        inputSum = aiValue + diValue;
                    }
                    if (hasOutput)
                    {
                        outputSum = aoValue + doValue;
                    }

                    var mlfbResult = new CalculationResult(ValueWithUnit.Create(article.Mlfb, Unit.String));
                    var slotResult = new CalculationResult(name);
                    // For each direction there are three outcomes. A group member with data gives
                    // its byte value with Complete. A group member without data gives the
                    // converted empty sum with Warning. A non-member gets a null cell in the sum's
                    // unit. For example, 24 input bits become 3 bytes.
                    var calculatedInputResult = hasInputGroup ? new CalculationResult(inputSum.AsUnit(Unit.Byte),hasInput ? CalculationStatus.Complete : CalculationStatus.Warning) : new CalculationResult(ValueWithUnit.CreateNull(inputSum.Unit));
                    var calculatedInputMaxResult = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                    var calculatedOutputResult = hasOutputGroup ? new CalculationResult(outputSum.AsUnit(Unit.Byte), hasOutput ? CalculationStatus.Complete : CalculationStatus.Warning) : new CalculationResult(ValueWithUnit.CreateNull(outputSum.Unit));
                    var calculatedOutputMaxResult = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));


                    result.Rows.Add(mlfbResult, slotResult, calculatedInputResult, calculatedInputMaxResult, calculatedOutputResult, calculatedOutputMaxResult);
                }
            }
        
            return result;
        }
    
        /// <summary>
        /// Lists every article of each ordered rack with its CurrentConsumptionBackplaneBus
        /// property, and marks a missing value with Warning. Articles at or before the catalog CPU
        /// slot position are blanked unless they are accessories or signal boards.
        /// </summary>
        private DataTable CalculateDetailedBackplaneBusCurrent(Device device, ISolutionGraph solutionGraph)
        {
            var racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);
            var columns = new[] {
                "Limits.OrderNumber",
                "MDC.CO.Slot",
                "Limits.BackplaneBusCurrent.Current"
            };
            var result = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length, columns);

            bool showDistinction = racks.Count > 1;

            // The CPU slot position comes from the catalog slot assignment of the first Cpu member
            // under S7_1200, not from the CPU plugged in this device. First throws if that member
            // has no slot assignment.
            var cpu = ProductService.GetArticleGroupMembers("S7_1200", EditionsFilterMode.IncludeMembersOfDescendantAG, new[] { "Cpu" }).FirstOrDefault();
            var cpuSlotPosition = ProductService.GetSlotAssignment(cpu).First().SlotPositionInRack;
            foreach (var rack in racks)
            {
             
                foreach (var article in GetAllArticlesInRack(device, solutionGraph, rack))
                {
                    var slot = solutionGraph.GetSlot(article);
            
                    // The slot is looked up in the graph for every article, including accessories
                    // and signal boards, and its Name must be available.
                    string moduleSlot = slot.Name;
                    if (showDistinction)
                    {
                        moduleSlot += (rack.Name != null) ? "(" + rack.Name + ")" : string.Empty;
                    }

                    ValueWithUnit name = ValueWithUnit.Create(moduleSlot, Unit.String);

                    ValueWithUnit currentConsumption = ProductService.GetArticlePropertyValue(article.Mlfb, "CurrentConsumptionBackplaneBus");

                    var sumResult = new CalculationResult(ValueWithUnit.Create(article.Mlfb, Unit.String));
                    var slotResult = new CalculationResult(name);
                    var calculatedCurrentConsumption = new CalculationResult(currentConsumption, currentConsumption.IsNull ? CalculationStatus.Warning : CalculationStatus.Complete);

                    var isSignalModule = ProductService.IsMemberOfArticleGroup(article.Mlfb, "Signalboard");

                    // For example, with a CPU slot position of 1, an article in position 1 that is
                    // neither an Accessory nor a Signalboard member gets a null cell, while one in
                    // position 2 keeps its value. A signal board keeps its value even at the CPU
                    // position.
                    if (cpuSlotPosition >= slot.SlotPositionInRack && !(article is Accessory) && !isSignalModule)
                    {
                        calculatedCurrentConsumption = new CalculationResult(ValueWithUnit.CreateNull(currentConsumption.Unit));
                    }

                    result.Rows.Add(sumResult, slotResult, calculatedCurrentConsumption);
                }

        }

            return result;
        }

        /// <summary>
        /// Produces one row per module that the after-CPU rule counts, each with a count of 1 and
        /// an empty max. The product service is taken as a parameter and used for the group test.
        /// </summary>
        private DataTable CalculateDetailedModuleCount(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            var racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);
            var columns = new[]
                          {
                              "Limits.OrderNumber",
                              "MDC.CO.Slot",
                              "Limits.ModuleCount.Current",
                              "Limits.ModuleCount.Max"
                          };
            var result = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length,columns);

            foreach (var rack in racks)
            {

                foreach (var module in RackHelper.GetPluggedModules(solutionGraph, rack))
                {
                    // Modules with any article group in
                    // DetailedCalculationHelper.NotPeripheryModules are dropped before the slot
                    // test.
                    if (
                        productService.GetArticleGroupNames(module.Mlfb)
                            .Intersect(DetailedCalculationHelper.NotPeripheryModules)
                            .Any())
                    {
                        continue;
                    }

                    // The after-CPU slot sequence is built again for each module. It is lazy, so
                    // All below enumerates it again.
                    var slotsAfterCpu = solutionGraph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack)
                        .SkipWhile(slot => HasNoCpuPlugged(solutionGraph, slot))
                        .Skip(1);

                    Slot moduleSlot = solutionGraph.GetSlot(module);
                    // A module is kept only if its slot is one of the slots after the first CPU in
                    // slot order. This is the same rule CalculateCurrentModuleCount uses.
                    if (slotsAfterCpu.All(slotAfterCpu => slotAfterCpu != moduleSlot))
                    {
                        continue;
                    }

                    string moduleSlotName = moduleSlot.Name;
                    if (racks.Count > 1)
                    {
                        // The rack suffix is added only for multiple racks with a non-empty rack
                        // name.
                        if (!string.IsNullOrEmpty(rack.Name))
                        {
                            moduleSlotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                        }
                    }
                    
                    // module Name
                    ValueWithUnit modName = ValueWithUnit.Create(moduleSlotName, Unit.String);
                    // mlfb name
                    var sumResult = new CalculationResult(ValueWithUnit.Create(module.Mlfb, Unit.String));
                    // result name
                    var slotResult = new CalculationResult(modName);
                    // Calculated value
                    var calcVal = new CalculationResult(ValueWithUnit.Create(1.0, Unit.Number));
                    //max limit
                    var maxlim = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
                    // Each row carries 1.0 in the count column, so the rows add up to the number
                    // of listed modules.
                    result.Rows.Add(sumResult, slotResult, calcVal, maxlim);
                }
            }
            return result;
        }

        /// <summary>
        /// Lists PowerLoss per article for every ordered rack. PowerSupply and Powermodule members
        /// are skipped, the same groups CalculatePowerLoss leaves out of its rack modules.
        /// </summary>
        private DataTable CalculateDetailedModulePowerLoss(Device device, ISolutionGraph solutionGraph)
        {
            var racks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);
            var columns = new[]
            {
                "Limits.OrderNumber",
                "MDC.CO.Slot",
                "Limits.PowerLoss.Typic"
          };
            var result = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length,columns);

            foreach (var rack in racks)
            {
                var allArticlesInRack = GetAllArticlesInRack(device, solutionGraph, rack);
                foreach (var article in allArticlesInRack)
                {
                    if (ProductService.IsMemberOfArticleGroup(article.Mlfb, "PowerSupply") || ProductService.IsMemberOfArticleGroup(article.Mlfb, "Powermodule"))
                    {
                        continue;
                    }
                    // The slot name is read from the graph slot of each remaining article,
                    // including signal boards and accessories.
                    string moduleSlot = solutionGraph.GetSlot(article).Name;
                    if (racks.Count > 1)
                    {
                        if (!string.IsNullOrEmpty(rack.Name))
                        {
                            moduleSlot += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                        }
                    }
                    ValueWithUnit slotValue = ValueWithUnit.Create(moduleSlot, Unit.String);

                    var powerLoss = ProductService.GetArticlePropertyValue(article.Mlfb, "PowerLoss");
                    ValueWithUnit powerLossValue = powerLoss;

                    var sumResult = new CalculationResult(ValueWithUnit.Create(article.Mlfb, Unit.String));
                    var slotResult = new CalculationResult(slotValue);
                    // A missing PowerLoss gives a null value in the property's unit with Warning,
                    // so the article still gets a row.
                    var calcResult = new CalculationResult(powerLossValue.IsNull ? ValueWithUnit.CreateNull(powerLossValue.Unit) : powerLossValue, powerLoss.IsNull ? CalculationStatus.Warning : CalculationStatus.Complete);

                    result.Rows.Add(sumResult, slotResult, calcResult);

                }
            }
            return result;
        }
        /// <summary>
        /// Maps a limit group name to its detail table. Unknown names return an empty DataTable
        /// with no columns instead of throwing. Some groups are built by shared helpers, the rest
        /// by the private methods above.
        /// </summary>
        public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
    {
        switch (valueName)
        {
            case "Limits.ModuleCount":
                return CalculateDetailedModuleCount(device, solutionGraph,ProductService);
            case "Limits.DeviceDimension":
                return DetailedCalculationHelper.CalculateDetailedModuleDimensions(device, solutionGraph, ProductService);
            case "Limits.InputOutputSignals":
                return DetailedCalculationHelper.CalculateDetailedDigitalAnalogInputOutput(device, solutionGraph, ProductService);
            case "Limits.PowerLoss":
                return CalculateDetailedModulePowerLoss(device, solutionGraph);
            case "Limits.AdressSpace":
                return CalculateDetailedAdressSpace( device, solutionGraph);
                case "Limits.BackplaneBusWidth":
                return DetailedCalculationHelper.CalculateDetailedBackplaneBusWidth(device, solutionGraph, ProductService);
                case "Limits.BackplaneBusCurrent":
                return CalculateDetailedBackplaneBusCurrent(device, solutionGraph);
                case "Limits.CurrentConsumption":
                return CalculationHelperDc24V.CalculateDetailedCurrentConsumptionForArticlesInRack(ProductService, solutionGraph, device);
                case "Limits.SafetyReactionTime.Max":
                // The safety reaction time details come only from the graph and device, without
                // ProductService.
                return CalculationHelperSafetyReactionTime.CalculateDetailedLimits(solutionGraph, device);
        }
        // no implementation for this parameter - nothing to calculate
        return new DataTable();
    }

    /// <summary>
    /// Depth and height pass the matching property of every module plugged in the device's racks to
    /// CalculateDimensionInDouble, which decides how the values combine. Signal boards and
    /// accessories are not passed.
    /// </summary>
    private CalculationResult CalculateDeviceDimensionDepth(Device currentDevice, ISolutionGraph solutionGraph)
    {
        var result = CalculationHelper.CalculateDimensionInDouble(solutionGraph.GetModulesPluggedInRacks(currentDevice).ToList().Select(
            countModule => ProductService.GetArticlePropertyValue(countModule.Mlfb, "Depth")));
        return result;
    }

    private CalculationResult CalculateDeviceDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph)
    {
        var result = CalculationHelper.CalculateDimensionInDouble(solutionGraph.GetModulesPluggedInRacks(currentDevice).ToList().Select(
            countModule => ProductService.GetArticlePropertyValue(countModule.Mlfb, "Height")));
        return result;
    }

    /// <summary>
    /// The device width and the modules-only width are computed by two different CalculationHelper
    /// methods, each with the graph and product service.
    /// </summary>
    private CalculationResult CalculateDeviceDimensionWidth(Device currentDevice, ISolutionGraph solutionGraph)
    {
        return CalculationHelper.CalculateDeviceDimensionWidth(currentDevice, solutionGraph, ProductService);
    }

    private CalculationResult CalculateDeviceModulesDimensionWidth(Device currentDevice, ISolutionGraph solutionGraph)
    {
        return CalculationHelper.CalculateDimensionModulesWidth(currentDevice, solutionGraph, ProductService);
    }

    /// <summary>
    /// Returns a one-row table of summed digital input, digital output, analog input and analog
    /// output counts, wrapped in a CalculationResult. Each group list intersects a kind (digital or
    /// analog) with a direction (input or output) and then adds "Cpu", so CPUs are counted too.
    /// </summary>
    private CalculationResult CalculateInputOutputSignals(Device device, ISolutionGraph solutionGraph)
    {
        var digitalInputModules = ArticleGroup.DigitalModules.Intersect(ArticleGroup.SignalInputModules).Concat(new List<string> { "Cpu" }).ToList();
        var diModules = GetPluggedModules(device, solutionGraph, digitalInputModules);

        var digitalOutputModules = ArticleGroup.DigitalModules.Intersect(ArticleGroup.SignalOutputModules).Concat(new List<string> { "Cpu" }).ToList();
        var doModules = GetPluggedModules(device, solutionGraph, digitalOutputModules);

        var analogInputModules = ArticleGroup.AnalogModules.Intersect(ArticleGroup.SignalInputModules).Concat(new List<string> { "Cpu" }).ToList();
        var aiModules = GetPluggedModules(device, solutionGraph, analogInputModules);

        var analogOutputModules = ArticleGroup.AnalogModules.Intersect(ArticleGroup.SignalOutputModules).Concat(new List<string> { "Cpu" }).ToList();
        var aoModules = GetPluggedModules(device, solutionGraph, analogOutputModules);

            var result = new DataTable();
            result.Columns.Add(new DataColumn("Limits.DigitalInput", typeof (CalculationResult)));
            result.Columns.Add(new DataColumn("Limits.DigitalOutput", typeof (CalculationResult)));
            result.Columns.Add(new DataColumn("Limits.AnalogInput", typeof(CalculationResult)));
            result.Columns.Add(new DataColumn("Limits.AnalogOutput", typeof (CalculationResult)));

            // Each column sums one count property over its module set. For example, a CPU with
            // DigitalInputCount 14 and one module with 16 give 30 in the DigitalInput column.
            var digitalInput = CalculationHelper.CalculateTotalSumFromPropertiesInInt(diModules.Select(diModule =>ProductService.GetArticlePropertyValue(diModule.Mlfb, "DigitalInputCount")), Unit.Number);
            var digitalOutput = CalculationHelper.CalculateTotalSumFromPropertiesInInt(doModules.Select(doModule => ProductService.GetArticlePropertyValue(doModule.Mlfb, "DigitalOutputCount")), Unit.Number);
            var analogInput = CalculationHelper.CalculateTotalSumFromPropertiesInInt(aiModules.Select(aiModule => ProductService.GetArticlePropertyValue(aiModule.Mlfb, "AnalogInputCount")), Unit.Number);
            var analogOutput = CalculationHelper.CalculateTotalSumFromPropertiesInInt(aoModules.Select(aoModule => ProductService.GetArticlePropertyValue(aoModule.Mlfb, "AnalogOutputCount")), Unit.Number);

            result.Rows.Add(digitalInput, digitalOutput, analogInput, analogOutput);

            return new CalculationResult(result);
        }

        /// <summary>
        /// Takes the maximum input address space of the first plugged CPU, converts it to bytes and
        /// rounds up. A zero maximum gets Warning. For example, 1026 bits give 129 bytes. Without a
        /// CPU the result is a null bit value.
        /// </summary>
        private CalculationResult CalculateMaxAdressSpaceInput(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var cpu = GetCpuModule(currentDevice, solutionGraph);

            if (null == cpu)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
            }

            var result = AddressSpaceHelperS71200.MaxInput(ProductService, cpu.Mlfb);
            return new CalculationResult(result.AsUnit(Unit.Byte).Ceiling(), result.NumberValueIsEqual(0) ? CalculationStatus.Warning : CalculationStatus.Complete);
        }

        /// <summary>
        /// Works like the input maximum but for output; for example, 8192 bits give 1024 bytes with
        /// Complete.
        /// </summary>
        private CalculationResult CalculateMaxAdressSpaceOutput(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var cpu = GetCpuModule(currentDevice, solutionGraph);

            if (null == cpu)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
            }

            var result = AddressSpaceHelperS71200.MaxOutput(ProductService, cpu.Mlfb);
            return new CalculationResult(result.AsUnit(Unit.Byte).Ceiling(), result.NumberValueIsEqual(0) ? CalculationStatus.Warning : CalculationStatus.Complete);
        }

        /// <summary>
        /// The backplane current limit is the first CPU's CurrentSupplyBackplaneBus property. A
        /// missing CPU or property gives a null ampere value with Warning.
        /// </summary>
        private CalculationResult CalculateMaxBackplaneBusCurrent(Device device, ISolutionGraph solutionGraph)
        {
            var cpu = GetCpuModule(device, solutionGraph);
            if (null == cpu)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere), CalculationStatus.Warning);
            }

            var result = ProductService.GetArticlePropertyValue(cpu.Mlfb, "CurrentSupplyBackplaneBus");
            return result.IsNull ? new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere), CalculationStatus.Warning) : new CalculationResult(result);
        }

        /// <summary>
        /// A missing CPU or MaxBackplaneBusWidth property gives a null meter value with no explicit
        /// status, unlike the current and module count maxima, which set Warning.
        /// </summary>
        private CalculationResult CalculateMaxBackplaneBusWidth(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var cpu = GetCpuModule(currentDevice, solutionGraph);
            if (null == cpu)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
            }

            var result = ProductService.GetArticlePropertyValue(cpu.Mlfb, "MaxBackplaneBusWidth");
            return result.IsNull ? new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter)) : new CalculationResult(result);
        }

        /// <summary>
        /// The module limit is the first CPU's MaxModuleCount property, with Warning when the CPU
        /// or the property is absent.
        /// </summary>
        private CalculationResult CalculateMaxModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var cpu = GetCpuModule(currentDevice, solutionGraph);
            if (null == cpu)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Warning);
            }

            var result = ProductService.GetArticlePropertyValue(cpu.Mlfb, "MaxModuleCount");
            return result.IsNull ? new CalculationResult(ValueWithUnit.CreateNull(Unit.Number), CalculationStatus.Warning) : new CalculationResult(result);
        }

        /// <summary>
        /// Sums PowerLoss in watts over the rack modules outside PowerSupply and Powermodule, plus
        /// signal boards and signal-group accessories. An empty set gives a null watt value with
        /// Warning.
        /// </summary>
        private CalculationResult CalculatePowerLoss(Device device, ISolutionGraph solutionGraph)
        {
            var modulesPluggedInRacks =
                solutionGraph.GetModulesPluggedInRacks(device).Where(
                    module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "PowerSupply") && !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule"));

            // The PowerSupply and Powermodule filter applies only to rack modules. Signal boards
            // and signal-group accessories are added without it.
            var pluggedSignalBoards = GetPluggedSignalBoards(solutionGraph, device);
            var accessoriesWithSignalModules =
                DeviceHelper.GetAccessoriesInModules(solutionGraph, device)
                    .Where(accessory => DetailedCalculationHelper.CheckIfModuleBelongsToSignalGroup(accessory.Mlfb, ProductService));

            var allArticles = new List<Article>();
            allArticles.AddRange(modulesPluggedInRacks);
            allArticles.AddRange(pluggedSignalBoards);
            allArticles.AddRange(accessoriesWithSignalModules);

            if (!allArticles.Any())
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Watt), CalculationStatus.Warning);
            }

            return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(allArticles.Select(
                module => ProductService.GetArticlePropertyValue(module.Mlfb, "PowerLoss")), Unit.Watt);
        }

        /// <summary>
        /// Wraps the helper's computed time without setting a status.
        /// </summary>
        private CalculationResult CalculateSafetyReactionTime(Device device, ISolutionGraph solutionGraph)
        {
            var calculatedTime = CalculationHelperSafetyReactionTime.CalculateSafetyReactionTime(solutionGraph, ProductService, device);
            return new CalculationResult(calculatedTime);
        }

        /// <summary>
        /// Joins the rack's plugged modules with the device-wide signal-group accessories and
        /// signal boards. Only the first part depends on currentRack.
        /// </summary>
        private IEnumerable<Article> GetAllArticlesInRack(Device device, ISolutionGraph solutionGraph, Rack currentRack)
        {
            var pluggedModules = new List<Article>();
            var modules = RackHelper.GetPluggedModules(solutionGraph, currentRack);
            var accessoriesWithSignalModules = DeviceHelper.GetAccessoriesInModules(solutionGraph, device)
                        .Where(accessory => DetailedCalculationHelper.CheckIfModuleBelongsToSignalGroup(accessory.Mlfb, ProductService));

            pluggedModules.AddRange(modules);
            pluggedModules.AddRange(accessoriesWithSignalModules);
            pluggedModules.AddRange(GetPluggedSignalBoards(solutionGraph, device));

            return pluggedModules;
        }

        /// <summary>
        /// Like GetAllArticlesInRack, but rack modules are kept only in slots whose position is
        /// greater than the catalog CPU slot position. Accessories and signal boards are added
        /// unfiltered. For example, with a CPU position of 1, modules in positions 2 and up are
        /// kept.
        /// </summary>
        private IEnumerable<Article> GetAllFilteredArticlesInRack(Device device, ISolutionGraph solutionGraph, Rack rack)
        {
            var cpu =
                ProductService.GetArticleGroupMembers("S7_1200", EditionsFilterMode.IncludeMembersOfDescendantAG, new[] { "Cpu" }).FirstOrDefault();
            // As in the detailed backplane current table, First throws if the catalog CPU has no
            // slot assignment.
            var cpuSlotPosition = ProductService.GetSlotAssignment(cpu).First().SlotPositionInRack;

            var slotsAfterCpu = solutionGraph.GetSlots(rack).Where(slot => slot.SlotPositionInRack > cpuSlotPosition).ToList();

            var modulesAfterCpu = SlotHelper.GetModules(solutionGraph, slotsAfterCpu);
            var accessoriesWithSignalModules = DeviceHelper.GetAccessoriesInModules(solutionGraph, device)
                        .Where(accessory => DetailedCalculationHelper.CheckIfModuleBelongsToSignalGroup(accessory.Mlfb, ProductService));

            var allArticlesAfterCpu = new List<Article>();
            allArticlesAfterCpu.AddRange(modulesAfterCpu);
            allArticlesAfterCpu.AddRange(accessoriesWithSignalModules);
            allArticlesAfterCpu.AddRange(GetPluggedSignalBoards(solutionGraph, device));
            return allArticlesAfterCpu;
        }

        /// <summary>
        /// Returns the first plugged module in the Cpu group across the device's racks. It returns
        /// null when the helper returns null or an empty sequence.
        /// </summary>
        private Article GetCpuModule(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var cpuString = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(currentDevice,
                new List<string> { "Cpu" }, solutionGraph, ProductService);
            if (cpuString == null)
            {
                return null;
            }
            return cpuString.FirstOrDefault();
        }

        /// <summary>
        /// Collects members of the given article groups from rack modules, accessories and signal
        /// boards. Each accessory becomes a new Module built from its Mlfb. Union drops items that
        /// are equal under Module's equality.
        /// </summary>
        private IEnumerable<Module> GetPluggedModules(Device device, ISolutionGraph solutionGraph, List<string> articleGroups)
        {
            var pluggedModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device,
                articleGroups, solutionGraph, ProductService);
                var pluggedAccessory = SolutionProductHelper.GetAccessoriesInDeviceByArticleGroups(device,
                articleGroups, solutionGraph, ProductService, null);

            // A signal board is kept if it belongs to any of the requested groups.
            var pluggedSignalBoards = GetPluggedSignalBoards(solutionGraph, device).Where(sb => articleGroups.Any(ag => ProductService.IsMemberOfArticleGroup(sb.Mlfb, ag)));
            return pluggedModules.Union(pluggedAccessory.Select(acc => new Module(acc.Mlfb))).Union(pluggedSignalBoards);
        }

        /// <summary>
        /// Signal boards are looked for among modules plugged into the device's rack modules,
        /// keeping only Signalboard members.
        /// </summary>
        private IEnumerable<Module> GetPluggedSignalBoards(ISolutionGraph solutionGraph, Device device)
        {
            var modules = solutionGraph.GetModulesPluggedInRacks(device);
            return DetailedCalculationHelper.GetModulesPluggedInModules(solutionGraph, modules).Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "Signalboard"));
        }

        /// <summary>
        /// Predicate for SkipWhile. It is true for empty slots and non-CPU modules, so skipping
        /// stops at the first slot that holds a CPU.
        /// </summary>
        private bool HasNoCpuPlugged(ISolutionGraph solutionGraph, Slot slot)
        {
            var module = solutionGraph.GetModule(slot);
            if (null == module)
            {
                return true;
            }
            return !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu");
        }
    }
}
