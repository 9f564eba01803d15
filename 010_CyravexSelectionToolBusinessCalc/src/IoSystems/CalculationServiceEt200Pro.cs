/*
 * Computes the limit values and per-module detail tables that a selection tool shows for one
 * family of distributed I/O devices. CalculateAsResult maps a limit name to a single
 * CalculationResult, and CalculateDetails maps a limit name to a DataTable with one row per
 * module. Many entries just forward to shared helpers together with the inherited ProductService.
 * The logic kept here covers the L1 and L2 supply currents, load groups, 400V load groups and
 * disconnection groups. These groups are rebuilt on every call by scanning racks and slots in
 * graph order. The module-based IsFull checks write "SumCurrent" or "SumCurrent400V" onto the
 * candidate module, and the load-group sums and tables later read those stored values, so their
 * results depend on which checks ran before.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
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
    /// Keeps no mutable instance state: the only fields are read-only constants at the end of the
    /// class. Every catalog lookup goes through the product service that the constructor hands to
    /// the base class, which exposes it as ProductService.
    /// </summary>
    public class CalculationServiceEt200Pro : CalculationServiceBase
    {
        #region Constructors

        /// <summary>
        /// The product service is passed to the base class unchanged. The instance methods use it
        /// for article group membership and for catalog property values.
        /// </summary>
        public CalculationServiceEt200Pro(IProductService productService)
            : base(productService)
        {
        }

        #endregion

        #region CalculateAdressSpaceInput
        /// <summary>
        /// Both address-space "Current" values are produced entirely by CalculationHelper. The
        /// matching maxima are read from the interface module further down.
        /// </summary>
        private CalculationResult CalculateAdressSpaceInput(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateAdressSpaceInput(device, solutionGraph, ProductService);
        }
        #endregion

        #region CalculateAdressSpaceOutput
        private CalculationResult CalculateAdressSpaceOutput(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateAdressSpaceOutput(device, solutionGraph, ProductService);
        }
        #endregion

        #region CalculateAsResult

        /// <summary>
        /// Matches valueName against exact, case-sensitive keys and returns the result of the
        /// matching calculation. Unlike CalculateDetails, an unknown key is not answered with an
        /// empty value; it raises CalculationServiceException. For example, "Limits.CurrentL1"
        /// without the ".Current" or ".Max" suffix throws here, but it is a valid key for
        /// CalculateDetails.
        /// </summary>
        public override CalculationResult CalculateAsResult(String valueName, Device device, ISolutionGraph solutionGraph)
        {
            switch (valueName)
            {
                case "Limits.ModuleCount.Current":
                    return CalculateModuleCount(device, solutionGraph);
                case "Limits.ModuleCount.Max":
                    return CalculateMaxModuleCount(device, solutionGraph);
                case "Limits.CurrentL1.Current":
                    return CalculateLimitsCurrent1LCurrent(device, solutionGraph);
                case "Limits.CurrentL1.Max":
                    return CalculateMaxCurrentL1(device, solutionGraph);
                case "Limits.CurrentL2.Current":
                    return CalculateLimitsCurrent2LCurrent(device, solutionGraph);
                case "Limits.CurrentL2.Max":
                    return CalculateMaxCurrentL2(device, solutionGraph);
                // This key returns a whole table wrapped in a CalculationResult rather than a
                // scalar. It is the same table CalculateDetails builds for "Limits.CurrentL2".
                case "Limits.CurrentL2.LoadGroup":
                    return CalculateLoadGroupCurrent2L(device, solutionGraph);
                case "Limits.BackplaneBusWidth.Max":
                    return CalculateMaxBackplaneBusWidth(device, solutionGraph);
                case "Limits.BackplaneBusWidth.Current":
                    return CalculateBackplaneBusWidth(device, solutionGraph);
                case "Limits.DeviceDimensionModules.Width":
                    return CalculateDeviceDimensionModulesWidth(device, solutionGraph);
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
                case "Limits.Weight.Current":
                    return CalculateDeviceWeight(device, solutionGraph);
                case "Limits.Parameters.Current":
                    return CalculateParameterCount(device, solutionGraph);
                case "Limits.LoadGroupCurrent":
                    return CalculateLoadGroupCurrent(device, solutionGraph);
                case "Limits.LoadGroupCurrent400V":
                    return CalculateLoadGroup400V(device, solutionGraph);
                case "Limits.MotionCpuLoad":
                    return CalculateMotionCpuLoadSum(device, solutionGraph);
                case "Limits.MotionProcessingTime.Typic":
                    return CalculateMotionProcessingTime(device, solutionGraph);
                case "Limits.CurrentConsumption":
                    // The 24 V current consumption summary has no private wrapper and goes
                    // straight to the DC24V helper with the device's racks.
                    return CalculationHelperDc24V.CalculateCurrentConsumptionSummaryForArticlesInRack(ProductService, solutionGraph, device);
                case "Limits.SafetyReactionTime.Max":
                    return CalculateSafetyReactionTime(device, solutionGraph);
                default:
                    // The exception message names the requested key, which makes a misspelled or
                    // unsupported limit name visible to the caller.
                    throw new CalculationServiceException("Calculation ET 200Pro for " + valueName + " not possible!");
            }
        }

        #endregion

        #region CalculateBackplaneBusWidth

        /// <summary>
        /// Adds up the catalog "Width" of every plugged module except those belonging to the
        /// Interfacemodule or PowerSupply article groups, and returns the total in meters. For
        /// example, an interface module plus two modules 30 mm and 45 mm wide gives 0.075 m,
        /// because the interface module is left out.
        /// </summary>
        private CalculationResult CalculateBackplaneBusWidth(Device currentDevice, ISolutionGraph solutionGraph)
        {
            // A module is dropped when any one of its article group names matches either entry.
            // The list holds the same two groups as the NotPeripheryModules constant.
            var notBackplaneModules = new List<string> { "Interfacemodule", "PowerSupply" };

            var modulesWithTheirArticleGroups = from module in DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice)
                                                let modulesGroups = ProductService.GetArticleGroupNames(module.Mlfb)
                                                where !modulesGroups.Any(notBackplaneModules.Contains)
                                                select module;

            return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(from item in modulesWithTheirArticleGroups select ProductService.GetArticlePropertyValue(item.Mlfb, "Width"), Unit.Meter);
        }

        #endregion

        #region CalculateArticleCurrent

        /// <summary>
        /// Returns one module's L1 current as a sum of four parts: the fixed 3 mA default, the
        /// catalog CurrentConsumptionL1 (or 0 A if absent), the configured encoder current for
        /// digital input or input/output modules, and the consumption of any connected readers. For
        /// example, a DigitalInput with CurrentConsumptionL1 of 20 mA and EncoderCurrent "0.1"
        /// yields 3 + 20 + 100 = 123 mA, plus any readers. A null module raises ArgumentException.
        /// </summary>
        private ValueWithUnit CalculateCurrent1LForModule(Article module, ISolutionGraph solutionGraph)
        {
            if (null == module)
            {
                throw new ArgumentException("module is not set");
            }

            // default current (Eingangsstromkreis)
            var powerConsumptionL1 = _default1LCurrent;

            // Starting at 0 A means a module without a catalog L1 value still contributes the 3 mA
            // default instead of breaking the sum.
            var currentOfTheModule = ValueWithUnit.Create("0", Unit.Ampere);
            var currentConsumptionL1 = ProductService.GetArticlePropertyValue(module.Mlfb, "CurrentConsumptionL1");
            if (!currentConsumptionL1.IsNull)
            {
                currentOfTheModule = currentConsumptionL1;
            }

            powerConsumptionL1 = powerConsumptionL1 + currentOfTheModule;

            //the current of the optional encoders must be added
            if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "DigitalInput") || ProductService.IsMemberOfArticleGroup(module.Mlfb, "DigitalInputOutput"))
            {
                var encoderCurrent = ValueWithUnit.Create("0", Unit.MilliAmpere);
                // The encoder current is a property stored on this article instance, not in the
                // catalog. It is read as a string and interpreted in amperes. When the result is
                // null, the 0 mA default above is added instead.
                var encoder = ValueWithUnit.Create(module.Properties.GetKeyValue("EncoderCurrent") as string, Unit.Ampere);
                if (encoder.IsNull == false)
                {
                    encoderCurrent = encoder;
                }
                powerConsumptionL1 = powerConsumptionL1 + encoderCurrent;
            }

            // If there are any readers in the device, add the current consumption of the readers
            powerConsumptionL1 = powerConsumptionL1 + GetReaderConsumption(module, solutionGraph);

            return powerConsumptionL1;
        }

        /// <summary>
        /// Returns one module's L2 current: the catalog CurrentConsumptionL2 (or 0 mA), plus the
        /// instance "SumCurrent" value for digital output or input/output modules, converted to mA.
        /// For example, 50 mA in the catalog and SumCurrent "1.5" gives 1550 mA. Unlike L1, there
        /// is no default base and no reader share. The single-argument signature lets it be passed
        /// directly as a method group in CalculateLimitsCurrent2LCurrent.
        /// </summary>
        private ValueWithUnit CalculateCurrent2LForModule(Article module)
        {
            if (null == module)
            {
                throw new ArgumentException("module is not set");
            }

            // default current (Eingangsstromkreis)
            var powerConsumptionL2 = ValueWithUnit.Create("0", Unit.MilliAmpere);

            var currentConsumptionL2 = ProductService.GetArticlePropertyValue(module.Mlfb, "CurrentConsumptionL2");
            if (!currentConsumptionL2.IsNull)
            {
                powerConsumptionL2 = currentConsumptionL2;
            }

            //the current of the digital outputs must be added
            if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "DigitalOutput") || ProductService.IsMemberOfArticleGroup(module.Mlfb, "DigitalInputOutput"))
            {
                var digitalOutputCurrentProposal = ValueWithUnit.Create("0", Unit.MilliAmpere);
                // "SumCurrent" is the same property that CalculateLoadGroupIsFull(Module) writes,
                // as half the module's catalog MaxSumCurrent. The L2 value of an output module
                // therefore depends on that check having run for it.
                var digitalOutputCurrent = ValueWithUnit.Create(module.Properties.GetKeyValue("SumCurrent") as string, Unit.Ampere);

                if (digitalOutputCurrent.IsNull == false)
                    digitalOutputCurrentProposal = digitalOutputCurrent.AsUnit(Unit.MilliAmpere);

                return powerConsumptionL2 + digitalOutputCurrentProposal;
            }

            return powerConsumptionL2;
        }

        #endregion

        #region CalculateCurrentConsumption

        /// <summary>
        /// The per-article 24 V consumption, including what the article draws within its rack, is
        /// computed entirely by the DC24V helper.
        /// </summary>
        public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
        {
            return CalculationHelperDc24V.CalculateCurrentConsumptionInRack(ProductService, solutionGraph, article);
        }

        #endregion

        #region CalculateDetailedCurrent1L

        /// <summary>
        /// Builds the L1 detail table with one row per plugged module, walking racks in the order
        /// the helper returns them. An interface module row shows its own consumption as the
        /// current and its catalog CurrentSupplyL1 as the maximum, both in mA. Any other module
        /// shows its computed L1 current, and its maximum cell stays a null string.
        /// </summary>
        private DataTable CalculateDetailedCurrent1L(Device device, ISolutionGraph solutionGraph)
        {
            var orderedRacks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);

            var details = new[] { "Limits.OrderNumber", "MDC.CO.Slot", "Limits.CurrentL1.Current", "Limits.CurrentL1.Max" };
            var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(details.Length, details);
            // Rack names are added only when there is more than one rack. For example, slot "3" in
            // rack "R2" is shown as "3(R2)", while a single-rack device shows just "3".
            var showRackNamesInSlot = orderedRacks.Count > 1;

            foreach (var nextRack in orderedRacks)
            {
                foreach (var nextModule in RackHelper.GetPluggedModules(solutionGraph, nextRack))
                {
                    var slot = ((Slot)ArticleHelper.GetSlot(solutionGraph, nextModule)).Name;
                    if (showRackNamesInSlot)
                    {
                        slot += nextRack.Name != null ? "(" + nextRack.Name + ")" : String.Empty;
                    }

                    var mlfb = new CalculationResult(ValueWithUnit.Create(nextModule.Mlfb, Unit.String));
                    var slotResult = new CalculationResult(ValueWithUnit.Create(slot, Unit.String));

                    CalculationResult current;
                    var currentMax = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                    // Only interface modules get a maximum in this table, because they supply L1
                    // for the whole device.
                    if (ProductService.IsMemberOfArticleGroup(nextModule.Mlfb, "Interfacemodule"))
                    {
                        var currentLimit = ProductService.GetArticlePropertyValue(nextModule.Mlfb, "CurrentSupplyL1").AsUnit(Unit.MilliAmpere);
                        var currentConsumption = GetInterfaceModuleCurrentConsumption(nextModule.Mlfb).AsUnit(Unit.MilliAmpere);

                        current = new CalculationResult(currentConsumption);
                        currentMax = new CalculationResult(currentLimit);
                    }
                    else
                    {
                        var currentConsumption = CalculateCurrent1LForModule(nextModule, solutionGraph).AsUnit(Unit.MilliAmpere);

                        // A null current is kept in the row but marked MissingRule, so a missing
                        // catalog rule shows up in the table instead of looking like a valid
                        // value.
                        if (currentConsumption.IsNull == false)
                        {
                            current = new CalculationResult(currentConsumption, CalculationStatus.Result);
                        }
                        else
                        {
                            current = new CalculationResult(currentConsumption, CalculationStatus.MissingRule);
                        }
                    }

                    dataTable.Rows.Add(mlfb, slotResult, current, currentMax);
                }
            }

            return dataTable;
        }

        #endregion

        #region CalculateDetailedCurrent2L

        /// <summary>
        /// Builds the L2 detail table grouped by the load groups from GetLoadGroups. Each row
        /// carries the group's Count value next to the order number and slot. If there are no load
        /// groups, the table has its columns but no rows. CalculateLoadGroupCurrent2L returns this
        /// same table for the "Limits.CurrentL2.LoadGroup" result.
        /// </summary>
        private DataTable CalculateDetailedCurrent2L(Device device, ISolutionGraph solutionGraph)
        {
            var details = new[] { "Limits.OrderNumber", "MDC.CO.Slot", "Limits.CurrentL2.LoadGroup", "Limits.CurrentL2.Current", "Limits.CurrentL2.Max" };
            var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(details.Length, details);

            var loadGroups = GetLoadGroups(device, solutionGraph, ProductService).ToList();

            if (loadGroups.Count <= 0) return dataTable;

            foreach (var nextLoadGroup in loadGroups)
            {
                foreach (var nextModule in nextLoadGroup.Modules.ToList())
                {
                    var slot = ((Slot)ArticleHelper.GetSlot(solutionGraph, nextModule)).Name;

                    var mlfb = new CalculationResult(ValueWithUnit.Create(nextModule.Mlfb, Unit.String));
                    var slotResult = new CalculationResult(ValueWithUnit.Create(slot, Unit.String));
                    var loadgroupQuantity = new CalculationResult(ValueWithUnit.Create(nextLoadGroup.Count, Unit.Number));
                    var current = new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
                    CalculationResult currentMax = new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));

                    // Interface modules and power modules supply L2, so they get a maximum and no
                    // current. Every other group member gets a current and no maximum.
                    if (ProductService.IsMemberOfArticleGroup(nextModule.Mlfb, "Interfacemodule")
                          || ProductService.IsMemberOfArticleGroup(nextModule.Mlfb, "Powermodule"))
                    {
                        // The L2 supply limit comes from the first accessory in the Terminalmodule
                        // group. Without such an accessory the maximum stays null.
                        var terminationModule = ModuleHelper.GetAccessories(solutionGraph, nextModule).FirstOrDefault(item => ProductService.IsMemberOfArticleGroup(item.Mlfb, "Terminalmodule"));

                        if (null != terminationModule)
                        {
                            var currentLimit = ProductService.GetArticlePropertyValue(terminationModule.Mlfb, "CurrentSupplyL2");
                            // Limits above 10 A are capped at 10 A. For example, a terminal module
                            // rated 16 A is shown as 10000 mA, while one rated 4 A is shown as
                            // 4000 mA.
                            if (currentLimit > ValueWithUnit.Create(10, Unit.Ampere))
                            {
                                currentLimit = ValueWithUnit.Create(10, Unit.Ampere);
                            }

                            currentMax = new CalculationResult(currentLimit.AsUnit(Unit.MilliAmpere));
                        }
                    }
                    else
                    {
                        var currentConsumption = CalculateCurrent2LForModule(nextModule).AsUnit(Unit.MilliAmpere);
                        if (currentConsumption.IsNull == false)
                        {
                            current = new CalculationResult(currentConsumption, CalculationStatus.Result);
                        }
                        else
                        {
                            current = new CalculationResult(currentConsumption, CalculationStatus.MissingRule);
                        }
                    }

                    dataTable.Rows.Add(mlfb, slotResult, loadgroupQuantity, current, currentMax);
                }
            }

            return dataTable;
        }

        #endregion

        #region CalculateDetailedGroupCurrent

        /// <summary>
        /// Lists each load-group member with its stored "SumCurrent" instance value in amperes.
        /// That value comes from earlier writes by CalculateLoadGroupIsFull or from configuration.
        /// A missing value is not marked MissingRule here, unlike in the 400V variant.
        /// </summary>
        private DataTable CalculateDetailedGroupCurrent(Device device, ISolutionGraph solutionGraph)
        {
            var details = new[] { "Limits.OrderNumber", "MDC.CO.Slot", "Limits.LoadGroupTable.Count", "Limits.LoadGroupTable.Current", "Limits.LoadGroupTable.Max" };
            var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(details.Length, details);

            var loadGroups = GetLoadGroups(device, solutionGraph, ProductService).ToList();

            if (loadGroups.Count <= 0) return dataTable;

            foreach (var nextLoadGroup in loadGroups)
            {
                foreach (var nextModule in nextLoadGroup.Modules.ToList())
                {
                    var slot = ((Slot)ArticleHelper.GetSlot(solutionGraph, nextModule)).Name;

                    var sumOfLoadGroupCurrentAsString = nextModule.Properties.GetKeyValue("SumCurrent") as string;
                    var sumOfLoadGroupCurrentWithUnit = ValueWithUnit.Create(sumOfLoadGroupCurrentAsString, Unit.Ampere);

                    var mlfb = new CalculationResult(ValueWithUnit.Create(nextModule.Mlfb, Unit.String));
                    var slotResult = new CalculationResult(ValueWithUnit.Create(slot, Unit.String));
                    var loadgroupQuantity = new CalculationResult(ValueWithUnit.Create(nextLoadGroup.Count, Unit.Number));
                    var current = new CalculationResult(sumOfLoadGroupCurrentWithUnit.AsUnit(Unit.Ampere));
                    var currentMax = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                    dataTable.Rows.Add(mlfb, slotResult, loadgroupQuantity, current, currentMax);
                }
            }

            return dataTable;
        }

        #endregion

        #region CalculateDetailedGroupCurrent400V
        /// <summary>
        /// Same layout as the load-group detail table, but it uses the 400V groups and each
        /// module's "SumCurrent400V" value. A member with no stored value is marked MissingRule.
        /// </summary>
        private DataTable CalculateDetailedGroupCurrent400V(Device device, ISolutionGraph solutionGraph)
        {
            var details = new[] { "Limits.OrderNumber", "MDC.CO.Slot", "Limits.LoadGroupTable.Count", "Limits.LoadGroupTable.Current", "Limits.LoadGroupTable.Max" };
            var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(details.Length, details);

            var loadGroups = GetLoadGroups400V(device, solutionGraph, ProductService).ToList();

            if (loadGroups.Count <= 0) return dataTable;

            foreach (var nextLoadGroup in loadGroups)
            {
                foreach (var nextModule in nextLoadGroup.Modules.ToList())
                {
                    var slot = ((Slot)ArticleHelper.GetSlot(solutionGraph, nextModule)).Name;

                    var sumOfLoadGroupCurrentAsString = nextModule.Properties.GetKeyValue("SumCurrent400V") as string;
                    var sumOfLoadGroupCurrentWithUnit = ValueWithUnit.Create(sumOfLoadGroupCurrentAsString, Unit.Ampere);

                    var mlfb = new CalculationResult(ValueWithUnit.Create(nextModule.Mlfb, Unit.String));
                    var slotResult = new CalculationResult(ValueWithUnit.Create(slot, Unit.String));
                    var loadgroupQuantity = new CalculationResult(ValueWithUnit.Create(nextLoadGroup.Count, Unit.Number));
                    var current = new CalculationResult(sumOfLoadGroupCurrentWithUnit.AsUnit(Unit.Ampere), sumOfLoadGroupCurrentWithUnit.IsNull ? CalculationStatus.MissingRule : CalculationStatus.Result);
                    var currentMax = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));

                    dataTable.Rows.Add(mlfb, slotResult, loadgroupQuantity, current, currentMax);
                }
            }

            return dataTable;
        }
        #endregion

        #region CalculateDetailedModuleCount

        /// <summary>
        /// Lists every plugged module outside the Interfacemodule and PowerSupply groups with a
        /// count of 1, so summing the column gives the module count. The slot is shown as the
        /// numeric SlotPositionInRack in invariant culture, not as the slot name used by the
        /// current tables. The same rack-name suffix rule applies.
        /// </summary>
        private DataTable CalculateDetailedModuleCount(Device device, ISolutionGraph solutionGraph)
        {
            var orderedRacks = DetailedCalculationHelper.GetOrderedRacks(device, solutionGraph);

            var details = new[] { "Limits.OrderNumber", "MDC.CO.Slot", "Limits.ModuleCount.Current", "Limits.ModuleCount.Max" };
            var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(details.Length, details);
            var showRackNamesInSlot = orderedRacks.Count > 1;

            foreach (var nextRack in orderedRacks)
            {
                foreach (var nextModule in RackHelper.GetPluggedModules(solutionGraph, nextRack))
                {
                    Unit noUnit = Unit.String;

                    if (!ProductService.GetArticleGroupNames(nextModule.Mlfb).Intersect(NotPeripheryModules).Any())
                    {

                        var slotWithPositionInRack = ArticleHelper.GetSlot(solutionGraph, nextModule).SlotPositionInRack.ToString(CultureInfo.InvariantCulture);
                        if (showRackNamesInSlot)
                        {
                            slotWithPositionInRack += nextRack.Name != null ? "(" + nextRack.Name + ")" : String.Empty;
                        }

                        var mlfb = new CalculationResult(ValueWithUnit.Create(nextModule.Mlfb, noUnit));
                        var slot = new CalculationResult(ValueWithUnit.Create(slotWithPositionInRack, noUnit));

                        var current = new CalculationResult(ValueWithUnit.Create(1, Unit.Number));
                        var currentMax = new CalculationResult(ValueWithUnit.CreateNull(noUnit));

                        dataTable.Rows.Add(mlfb, slot, current, currentMax);
                    }
                }
            }

            return dataTable;
        }

        #endregion

        #region CalculateDetails

        /// <summary>
        /// Maps a detail key to a DataTable. Most keys have no ".Current" or ".Max" suffix, so they
        /// differ from the CalculateAsResult keys. Keys must match exactly as written in the cases
        /// below.
        /// </summary>
        public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            switch (valueName)
            {
                case "Limits.ModuleCount":
                    return CalculateDetailedModuleCount(device, solutionGraph);
                case "Limits.DeviceDimension":
                    return DetailedCalculationHelper.CalculateDetailedModuleDimensionsForEt200Pro(device, solutionGraph, ProductService);

                case "Limits.InputOutputSignals":
                    return DetailedCalculationHelper.CalculateDetailedDigitalAnalogInputOutput(device, solutionGraph, ProductService);

                case "Limits.PowerLoss":
                    return DetailedCalculationHelper.CalculateDetailedModulePowerLoss(device, solutionGraph, ProductService);

                case "Limits.AdressSpace":
                    return DetailedCalculationHelper.CalculateDetailedAdressSpaceForEt200(device, solutionGraph, ProductService);

                case "Limist.PowerSegments":
                    return DetailedCalculationHelper.CalculateDetailedPowerSegments(device, solutionGraph, ProductService);

                case "Limits.Weight":
                    return DetailedCalculationHelper.CalculateDetailedModuleWeight(device, solutionGraph, ProductService);

                case "Limits.BackplaneBusWidth":
                    return DetailedCalculationHelper.CalculateDetailedBackplaneBusWidth(device, solutionGraph, ProductService);

                case "Limits.CurrentL1":
                    return CalculateDetailedCurrent1L(device, solutionGraph);

                case "Limits.CurrentL2":
                    return CalculateDetailedCurrent2L(device, solutionGraph);

                case "Limits.LoadGroupCurrent":
                    return CalculateDetailedGroupCurrent(device, solutionGraph);

                case "Limits.LoadGroupCurrent400V":
                    return CalculateDetailedGroupCurrent400V(device, solutionGraph);

                case "Limits.CurrentConsumption":
                    return CalculationHelperDc24V.CalculateDetailedCurrentConsumptionForArticlesInRack(ProductService, solutionGraph, device);

                case "Limits.MotionCpuLoad":
                    return MotionCalculationHelper.CalculateDetailedMotionCpuLoad(ProductService, solutionGraph, device);

                case "Limits.SafetyReactionTime.Max":
                    return CalculationHelperSafetyReactionTime.CalculateDetailedLimits(solutionGraph, device);

                // An unsupported detail key quietly yields an empty table with no columns, so
                // callers must not rely on an exception to catch an unknown name.
                default:
                    return new DataTable();
            }
        }

        #endregion

        #region CalculateDeviceDimensionDepth

        private CalculationResult CalculateDeviceDimensionDepth(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDeviceDimensionDepth(device, solutionGraph, ProductService);
        }

        #endregion

        #region CalculateDeviceDimensionHeight

        private CalculationResult CalculateDeviceDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDimensionHeight(currentDevice, solutionGraph, ProductService);
        }

        #endregion

        #region CalculateDeviceDimensionModulesWidth

        /// <summary>
        /// Sums the catalog "Width" of every plugged module whose "ModuleInSeparateRack" flag is
        /// not set. If at least one interface module is plugged, one 19 mm terminating module is
        /// added. For example, modules of 90, 30 and 30 mm with an interface module give 150 + 19 =
        /// 169 mm, expressed in meters. The status from the sum is passed through unchanged.
        /// </summary>
        private CalculationResult CalculateDeviceDimensionModulesWidth(Device device, ISolutionGraph solutionGraph)
        {
            var devicedimensionmoduleswidth = CalculationHelper.CalculateTotalSumFromPropertiesInDouble(
                DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device).ToList().Where(module => !GraphPropertiesHelper.GetBooleanPropery(module, "ModuleInSeparateRack")).
                    Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Width")), Unit.Meter);

            var modulesWidth = devicedimensionmoduleswidth.ValueWithUnit;
            // The terminating module is added once no matter how many interface modules are
            // plugged.
            if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", solutionGraph, ProductService).Any())
            {
                modulesWidth = modulesWidth + TerminatingModuleWidth;
            }
            return new CalculationResult(modulesWidth, devicedimensionmoduleswidth.Status);
        }

        #endregion

        #region CalculateDeviceDimensionWidth

        private CalculationResult CalculateDeviceDimensionWidth(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDeviceDimensionWidth(ProductService, currentDevice, solutionGraph);
        }
        #endregion

        #region CalculateDeviceWeight

        private CalculationResult CalculateDeviceWeight(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDimensionWeight(device, solutionGraph, ProductService);
        }

        #endregion

        #region CalculateLimitsCurrent1LCurrent

        /// <summary>
        /// Returns a null ampere value when the device has no interface module. Otherwise it adds
        /// up the L1 currents of all ElectronicModule and MotorStarter modules and, if that total
        /// is non-zero, adds the interface module's own consumption, converts to mA and rounds up.
        /// For example, 23 mA + 3.4 mA + 100 mA = 126.4 mA, reported as 127 mA.
        /// </summary>
        private CalculationResult CalculateLimitsCurrent1LCurrent(Device device, ISolutionGraph solutionGraph)
        {
            var modulesWithCurrent = new List<string> { "ElectronicModule", "MotorStarter" };
            var modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, modulesWithCurrent, solutionGraph, ProductService, false);

            var interfaceModule = GetInterfaceModule(device, solutionGraph);

            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
            }

            // Summation
            var currentConsumptionInTheInterfaceModule = GetInterfaceModuleCurrentConsumption(interfaceModule.Mlfb);

            var currentInModules = CalculationHelper.CalculateTotalSumFromPropertiesInDouble(
                modules.Select(module => CalculateCurrent1LForModule(module, solutionGraph)), Unit.Ampere).ValueWithUnit;

            // A zero module total is reported as a null mA value with MissingRule, not as the
            // interface module's consumption alone.
            if (currentInModules.NumberValueIsEqual(0))
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.MilliAmpere), CalculationStatus.MissingRule);
            }

            return new CalculationResult((currentInModules + currentConsumptionInTheInterfaceModule).AsUnit(Unit.MilliAmpere).Ceiling());
        }

        #endregion

        #region CalculateLimitsCurrent2LCurrent

        /// <summary>
        /// Adds up the L2 currents of all ElectronicModule and MotorStarter modules; no interface
        /// module is needed. A zero total is returned as that zero value marked MissingRule,
        /// whereas L1 returns null in the same case. Otherwise the total is converted to mA and
        /// rounded up, so 1550.2 mA becomes 1551 mA.
        /// </summary>
        private CalculationResult CalculateLimitsCurrent2LCurrent(Device device, ISolutionGraph solutionGraph)
        {
            var modulesWithCurrent = new List<string> { "ElectronicModule", "MotorStarter" };
            var modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, modulesWithCurrent, solutionGraph, ProductService, false);

            // Summation
            var currentInModules = CalculationHelper.CalculateTotalSumFromPropertiesInDouble(
                modules.Select(CalculateCurrent2LForModule), Unit.Ampere).ValueWithUnit;

            if (currentInModules.NumberValueIsEqual(0))
            {
                return new CalculationResult(currentInModules, CalculationStatus.MissingRule);
            }

            return new CalculationResult(currentInModules.AsUnit(Unit.MilliAmpere).Ceiling());
        }

        #endregion

        #region CalculateLoadGroup400V
        /// <summary>
        /// Returns a table, wrapped in a CalculationResult, with one row per 400V load group. Each
        /// row holds the group's Count value, the slot name of its supply module, the sum of the
        /// members' "SumCurrent400V" values, and the supply module's catalog MaxSumCurrent400V. A
        /// missing maximum is marked MissingRule. Without any 400V group, a single advice column
        /// with one null row is returned instead.
        /// </summary>
        private CalculationResult CalculateLoadGroup400V(Device device, ISolutionGraph solutionGraph)
        {
            var dataTable = new DataTable();
            var loadGroups = GetLoadGroups400V(device, solutionGraph, ProductService).ToList();

            if (loadGroups.Count > 0)
            {
                dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.Count", typeof(CalculationResult)));
                dataTable.Columns.Add(new DataColumn("MDC.CO.Slot", typeof(CalculationResult)));
                dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.Current", typeof(CalculationResult)));
                dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.Max", typeof(CalculationResult)));

                foreach (var nextLoadGroup in loadGroups)
                {
                    // Member values are stored as strings on the module instances. They are
                    // converted to amperes before summing, and the sum's status is carried into
                    // the current cell.
                    var sumOfLoadGroupCurrent = CalculationHelper.CalculateTotalSumFromPropertiesInDouble(
                        // SumCurrent
                        nextLoadGroup.Modules.ToList().Select(module => module.Properties.GetKeyValue("SumCurrent400V") as string).
                            ToValueWithUnits(Unit.Ampere), Unit.Ampere);

                    var loadGroupCurrent = new CalculationResult(sumOfLoadGroupCurrent.ValueWithUnit.AsUnit(Unit.Ampere), sumOfLoadGroupCurrent.Status);
                    var slot = ArticleHelper.GetSlot(solutionGraph, nextLoadGroup.ModuleWithSupply);

                    var maxSumCurrentFromPowerModule = ProductService.GetArticlePropertyValue(nextLoadGroup.ModuleWithSupply.Mlfb, "MaxSumCurrent400V");
                    var maxSumCurrent = maxSumCurrentFromPowerModule.AsUnit(Unit.Ampere);

                    dataTable.Rows.Add(
                        new CalculationResult(ValueWithUnit.Create(nextLoadGroup.Count, Unit.Number)),
                        new CalculationResult(ValueWithUnit.Create(slot.Name, Unit.String)),
                        loadGroupCurrent,
                        new CalculationResult(maxSumCurrent, maxSumCurrentFromPowerModule.IsNull ? CalculationStatus.MissingRule : CalculationStatus.Result));
                }
            }
            else
            {
                dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.AdviceNoLoadGroup", typeof(CalculationResult)));
                dataTable.Rows.Add(new CalculationResult(ValueWithUnit.CreateNull(Unit.String)));
            }
            return new CalculationResult(dataTable);
        }

        ///<summary>
        /// Returns whether a module on a slot of a rack on a device has a 400V-load group. 
        /// </summary>
        ///<param name="currentDevice"> The device that contains the module.</param>
        ///<param name="solutionGraph"> The solutionGraph of currentDevice.</param>
        ///<param name="nextModule"> The article that should be added to the last 400V-load group or to a new one, if the last is full.</param>
        ///<param name="productService"> The productService is needed to get the article informations like «MaxSumCurren» and article groups.</param>
        ///<returns> True, if the 400V-load group of «nextModule» is full.</returns>
        public static bool CalculateLoadGroup400VIsFull(Device currentDevice, ISolutionGraph solutionGraph, Module nextModule, IProductService productService)
        {
            // With no 400V group at all, the answer is true, so the caller opens a new group.
            // Otherwise it adds the stored "SumCurrent400V" values of the last group's members to
            // half of the candidate's catalog MaxSumCurrent, and compares the result with the
            // supply module's MaxSumCurrent400V. For example, a limit of 10 A, members at 3 A and
            // 4 A, and a candidate rated 8 A give 7 + 4 = 11 A, which is more than 10 A, so the
            // result is true.
            var loadGroups = GetLoadGroups400V(currentDevice, solutionGraph, productService).ToList();

            if (loadGroups.Count == 0)
            {
                return true;
            }

            var lastLoadGroup = loadGroups[loadGroups.Count - 1];
            var modulesOfLoadGroup = lastLoadGroup.Modules.ToList();
            var maxSumCurrent = productService.GetArticlePropertyValue(lastLoadGroup.ModuleWithSupply.Mlfb, "MaxSumCurrent400V");
            // A member without a stored value counts as "0". A stored string that is not a number
            // in invariant format makes double.Parse throw FormatException.
            var sumCurrentOfModules = modulesOfLoadGroup.Sum(module => double.Parse(module.Properties.GetKeyValue("SumCurrent400V") as string ?? "0", CultureInfo.InvariantCulture));
            var moduleCurrent = productService.GetArticlePropertyValue(nextModule.Mlfb, "MaxSumCurrent").AsDouble() / 2.0;
            // This writes "SumCurrent400V" onto the candidate as a side effect, so later 400V sums
            // include the value stored here.
            nextModule.Properties.SetKeyValue("SumCurrent400V", (moduleCurrent.ToString(CultureInfo.InvariantCulture)));
            var newSumCurrent = sumCurrentOfModules + moduleCurrent;
            // The comparison is strict, so a new sum exactly equal to the maximum (for example 10
            // A against 10 A) still counts as not full.
            return maxSumCurrent.AsDouble() < newSumCurrent;
        }

        ///<summary>
        /// Returns whether a module on a slot has a 400V-load group. 
        /// </summary>
        ///<param name="currentDevice"> The device that should contain the module.</param>
        ///<param name="solutionGraph"> The solutionGraph of currentDevice.</param>
        ///<param name="slot"> The slot of rack on a device.</param>
        ///<param name="nextModuleMlfb"> The article number of the article that should be added to the last 400V-load group or to a new one, if the last is full.</param>
        ///<param name="productService"> The productService is needed to get the article informations like «MaxSumCurren» and article groups.</param>
        ///<returns> True, if the 400V-load group of «nextModule» will be full.</returns>
        public static bool CalculateLoadGroup400VIsFull(Device currentDevice, ISolutionGraph solutionGraph, Slot slot, String nextModuleMlfb, IProductService productService)
        {
            // Walks slot positions downward from the one just below the given slot, collecting
            // every module found, until it meets a Module400V that has a supply plug. That
            // module's MaxSumCurrent400V becomes the limit, and the module is also included in the
            // sum. Position 0 is never examined. If no such module is found, the limit stays 0, so
            // any positive new sum returns true. For example, slot 5 inspects positions 4, 3, 2
            // and 1.
            var slotPositionInRack = slot.SlotPositionInRack - 1;
            var modulesWihtinLoadGroup = new List<Module>();
            var searchFurtherForLoadGroups = true;
            var maxSumCurrent = 0.0;
            foreach (var rack in solutionGraph.GetRacks(currentDevice))
            {
                while (searchFurtherForLoadGroups && slotPositionInRack > 0)
                {
                    var module = solutionGraph.GetModule(solutionGraph.GetSlot(rack, slotPositionInRack));
                    if (null != module)
                    {
                        if (productService.IsMemberOfArticleGroup(module.Mlfb,"Module400V") && ModuleHasSupplyPlug(module,solutionGraph,productService))
                        {
                            maxSumCurrent = productService.GetArticlePropertyValue(module.Mlfb, "MaxSumCurrent400V").AsDouble();
                            searchFurtherForLoadGroups = false;
                        }
                        // The Contains check keeps each module in the list once, so its stored
                        // current is not added twice.
                        if (!modulesWihtinLoadGroup.Contains(module))
                        {
                            modulesWihtinLoadGroup.Add(module);
                        }
                    }
                    slotPositionInRack--;
                }
            }
            var sumCurrentOfModules = modulesWihtinLoadGroup.Sum(module => double.Parse(module.Properties.GetKeyValue("SumCurrent400V") as string ?? "0", CultureInfo.InvariantCulture));
            // This variant writes nothing onto a module. The candidate's share is half of the
            // catalog "SumCurrent400V" value for the given order number.
            var moduleCurrent = productService.GetArticlePropertyValue(nextModuleMlfb, "SumCurrent400V").AsDouble() / 2.0;
            var newSumCurrent = sumCurrentOfModules + moduleCurrent;
            return  maxSumCurrent < newSumCurrent;
        }
        #endregion

        #region CalculateLoadGroupCurrent
        /// <summary>
        /// Builds the same table shape as CalculateLoadGroup400V, but for the ordinary load groups.
        /// It sums the members' "SumCurrent" values and compares them with the supply module's
        /// catalog MaxSumCurrent. Only the maximum cell carries MissingRule when the catalog value
        /// is absent. The current cell uses the default status. Without any group, the advice table
        /// is returned.
        /// </summary>
        private CalculationResult CalculateLoadGroupCurrent(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var dataTable = new DataTable();
            var loadGroups = GetLoadGroups(currentDevice, solutionGraph, ProductService).ToList();

            if (loadGroups.Count > 0)
            {
                dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.Count", typeof(CalculationResult)));
                dataTable.Columns.Add(new DataColumn("MDC.CO.Slot", typeof(CalculationResult)));
                dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.Current", typeof(CalculationResult)));
                dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.Max", typeof(CalculationResult)));

                foreach (var nextLoadGroup in loadGroups)
                {
                    var modulesOnCurrentLoadGroup = nextLoadGroup.Modules.ToList();

                    var maxLoadGroupCurrentFromPowerModule = ProductService.GetArticlePropertyValue(nextLoadGroup.ModuleWithSupply.Mlfb, "MaxSumCurrent");
                    var maxLoadGroupCurrent = maxLoadGroupCurrentFromPowerModule;

                    var moduleWithSupplyslot = ArticleHelper.GetSlot(solutionGraph, nextLoadGroup.ModuleWithSupply);

                    var sumOfLoadGroupCurrent = CalculationHelper.CalculateTotalSumFromPropertiesInDouble(
                        // SumCurrent
                        modulesOnCurrentLoadGroup.Select(module => module.Properties.GetKeyValue("SumCurrent") as string).
                            ToValueWithUnits(Unit.Ampere), Unit.Ampere);

                    dataTable.Rows.Add(
                        new CalculationResult(ValueWithUnit.Create(nextLoadGroup.Count, Unit.Number)),
                        new CalculationResult(ValueWithUnit.Create(moduleWithSupplyslot.Name, Unit.String)),
                        new CalculationResult(sumOfLoadGroupCurrent.ValueWithUnit.AsUnit(Unit.Ampere)),
                        new CalculationResult(maxLoadGroupCurrent.AsUnit(Unit.Ampere), maxLoadGroupCurrentFromPowerModule.IsNull ? CalculationStatus.MissingRule : CalculationStatus.Result));
                }
            }
            else
            {
                dataTable.Columns.Add(new DataColumn("Limits.LoadGroupTable.AdviceNoLoadGroup", typeof(CalculationResult)));
                dataTable.Rows.Add(new CalculationResult(ValueWithUnit.CreateNull(Unit.String)));
            }
            return new CalculationResult(dataTable);
        }
        #endregion

        #region CalculateLoadGroupCurrent2L

        /// <summary>
        /// Exposes the L2 detail table as a single CalculationResult so that CalculateAsResult can
        /// return it.
        /// </summary>
        private CalculationResult CalculateLoadGroupCurrent2L(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return new CalculationResult(CalculateDetailedCurrent2L(currentDevice, solutionGraph));
        }

        ///<summary>
        /// Returns whether a module on a slot of a rack on a device has a load group. 
        /// </summary>
        ///<param name="currentDevice"> The device that contains the module.</param>
        ///<param name="solutionGraph"> The solutionGraph of currentDevice.</param>
        ///<param name="nextModule"> The article that should be added to the last load group or to a new one, if the last is full.</param>
        ///<param name="productService"> The productService is needed to get the article informations like «MaxSumCurren» and article groups.</param>
        ///<returns> True, if the load group of «nextModule» is full.</returns>
        public static bool CalculateLoadGroupIsFull(Device currentDevice, ISolutionGraph solutionGraph, Module nextModule, IProductService productService)
        {
            // Works like the 400V check, using GetLoadGroups, the supply module's MaxSumCurrent
            // and the members' "SumCurrent" values. Before comparing, it always writes half of the
            // candidate's MaxSumCurrent into the candidate's "SumCurrent", whatever the answer.
            // For example, a limit of 4 A, members at 1.5 A and 1 A, and a candidate rated 2 A
            // give 2.5 + 1 = 3.5 A, so the result is false.
            var loadGroups = GetLoadGroups(currentDevice, solutionGraph, productService).ToList();

            if (loadGroups.Count == 0)
            {
                return true;
            }

            var lastLoadGroup = loadGroups[loadGroups.Count - 1];
            var modulesOfLoadGroup = lastLoadGroup.Modules.ToList();
            var maxSumCurrent = productService.GetArticlePropertyValue(lastLoadGroup.ModuleWithSupply.Mlfb, "MaxSumCurrent").AsDouble();
            var sumCurrentOfModules = modulesOfLoadGroup.Sum(module => double.Parse(module.Properties.GetKeyValue("SumCurrent") as string ?? "0", CultureInfo.InvariantCulture));
            var moduleCurrent = productService.GetArticlePropertyValue(nextModule.Mlfb, "MaxSumCurrent").AsDouble() / 2.0;
            nextModule.Properties.SetKeyValue("SumCurrent", (moduleCurrent.ToString(CultureInfo.InvariantCulture)));
            var newSumCurrent = sumCurrentOfModules + moduleCurrent;
            return maxSumCurrent < newSumCurrent;
        }
        ///<summary>
        /// Returns whether a module on a slot has a load group. 
        /// </summary>
        ///<param name="currentDevice"> The device that should contain the module.</param>
        ///<param name="solutionGraph"> The solutionGraph of currentDevice.</param>
        ///<param name="slot"> The slot of rack on a device.</param>
        ///<param name="nextModuleMlfb"> The article number of the article that should be added to the last load group or to a new one, if the last is full.</param>
        ///<param name="productService"> The productService is needed to get the article informations like «MaxSumCurren» and article groups.</param>
        ///<returns> True, if the load group of «nextModule» will be full.</returns>
        public static bool CalculateLoadGroupIsFull(Device currentDevice, ISolutionGraph solutionGraph, Slot slot, String nextModuleMlfb, IProductService productService)
        {
            // The slot-based load-group check walks downward like its 400V counterpart. It stops
            // at the first Interfacemodule or PowermoduleElectronic and takes that module's
            // MaxSumCurrent as the limit. The candidate's share is half its catalog MaxSumCurrent,
            // and nothing is written.
            var slotPositionInRack = slot.SlotPositionInRack - 1;
            var modulesWihtinLoadGroup = new List<Module>();
            var searchFurtherForLoadGroups = true;
            var maxSumCurrent = 0.0;
            foreach (var rack in solutionGraph.GetRacks(currentDevice))
            {
                while (searchFurtherForLoadGroups && slotPositionInRack > 0)
                {
                    var module = solutionGraph.GetModule(solutionGraph.GetSlot(rack, slotPositionInRack));
                    if (null != module)
                    {
                        if (productService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule") || productService.IsMemberOfArticleGroup(module.Mlfb, "PowermoduleElectronic"))
                        {
                            maxSumCurrent = productService.GetArticlePropertyValue(module.Mlfb, "MaxSumCurrent").AsDouble();
                            searchFurtherForLoadGroups = false;
                        }
                        if (!modulesWihtinLoadGroup.Contains(module))
                        {
                            modulesWihtinLoadGroup.Add(module);
                        }
                    }
                    slotPositionInRack--;
                }
            }
            var sumCurrentOfModules = modulesWihtinLoadGroup.Sum(module => double.Parse(module.Properties.GetKeyValue("SumCurrent") as string ?? "0",CultureInfo.InvariantCulture));
            var moduleCurrent = productService.GetArticlePropertyValue(nextModuleMlfb, "MaxSumCurrent").AsDouble() / 2.0;
            var newSumCurrent = sumCurrentOfModules + moduleCurrent;
            return maxSumCurrent < newSumCurrent;
        }
        #endregion

        #region CalculateMaxAdressSpaceInput
        /// <summary>
        /// Reads MaxAdressSpaceInput from the last interface module found. If there is no interface
        /// module, the result is a null value in bits. If the property is missing, the null
        /// property value is returned with MissingRule.
        /// </summary>
        private CalculationResult CalculateMaxAdressSpaceInput(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);

            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
            }

            var maxAdressSpaceInput = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxAdressSpaceInput");
            if (maxAdressSpaceInput.IsNull)
            {
                return new CalculationResult(maxAdressSpaceInput, CalculationStatus.MissingRule);
            }

            return new CalculationResult(maxAdressSpaceInput);
        }
        #endregion

        #region CalculateMaxAdressSpaceOutput

        /// <summary>
        /// The output counterpart of the maximum input address space, with the same no-module and
        /// missing-property cases, reading MaxAdressSpaceOutput.
        /// </summary>
        private CalculationResult CalculateMaxAdressSpaceOutput(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);

            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Bit));
            }

            var maxAdressSpaceOutput = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxAdressSpaceOutput");
            if (maxAdressSpaceOutput.IsNull)
            {
                return new CalculationResult(maxAdressSpaceOutput, CalculationStatus.MissingRule);
            }

            return new CalculationResult(maxAdressSpaceOutput);
        }
        #endregion

        #region Max-Methode für Limit-Object

        /// <summary>
        /// The backplane bus width limit is a fixed 1000 mm for any device. Both parameters are
        /// ignored.
        /// </summary>
        private static CalculationResult CalculateMaxBackplaneBusWidth(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return new CalculationResult(ValueWithUnit.Create(1000, Unit.MilliMeter));
        }

        /// <summary>
        /// The L1 maximum is the last interface module's CurrentSupplyL1, converted to mA. A
        /// missing value is returned as is, with MissingRule.
        /// </summary>
        private CalculationResult CalculateMaxCurrentL1(Device device, ISolutionGraph solutionGraph)
        {
            var interfaceModule = GetInterfaceModule(device, solutionGraph);

            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
            }

            var currentSupplyL1 = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "CurrentSupplyL1");
            if (currentSupplyL1.IsNull)
            {
                return new CalculationResult(currentSupplyL1, CalculationStatus.MissingRule);
            }

            return new CalculationResult(currentSupplyL1.AsUnit(Unit.MilliAmpere));
        }

        /// <summary>
        /// The L2 maximum adds up the terminal-module CurrentSupplyL2 of every Powermodule and of
        /// the last interface module, each capped at 10 A. For example, an interface terminal rated
        /// 16 A and one power-module terminal rated 8 A give 10 + 8 = 18 A, reported as 18000 mA.
        /// Modules without a terminal accessory add nothing.
        /// </summary>
        private CalculationResult CalculateMaxCurrentL2(Device device, ISolutionGraph solutionGraph)
        {
            var interfaceModule = GetInterfaceModule(device, solutionGraph);

            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
            }

            var allModules = new List<Article>();
            var powerModule = GetPowerModules(device, solutionGraph);
            allModules.AddRange(powerModule);
            allModules.Add(interfaceModule);
            var currentSupplyL2 = ValueWithUnit.CreateNull(Unit.Ampere);
            foreach (var module in allModules)
            {
                var terminationModule = ModuleHelper.GetAccessories(solutionGraph, module).FirstOrDefault(item => ProductService.IsMemberOfArticleGroup(item.Mlfb, "Terminalmodule"));

                if (null != terminationModule)
                {
                    var currentConsumptionL2 = ProductService.GetArticlePropertyValue(terminationModule.Mlfb, "CurrentSupplyL2");
                    if (currentConsumptionL2 > ValueWithUnit.Create(10, Unit.Ampere))
                    {
                        currentConsumptionL2 = ValueWithUnit.Create(10, Unit.Ampere);
                    }
                    currentSupplyL2 += currentConsumptionL2;
                }
            }

            return new CalculationResult(currentSupplyL2.AsUnit(Unit.MilliAmpere)); // at the end convert to milliampere, per definition of property.

        }

        /// <summary>
        /// The maximum module count is the interface module's catalog MaxModuleCount. It is null
        /// when there is no interface module, and marked MissingRule when the property is missing.
        /// </summary>
        private CalculationResult CalculateMaxModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var interfaceModule = GetInterfaceModule(currentDevice, solutionGraph);

            if (null == interfaceModule)
            {
                return new CalculationResult(ValueWithUnit.CreateNull(Unit.Number));
            }

            var maxModuleCount = ProductService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxModuleCount");
            if (maxModuleCount.IsNull)
            {
                return new CalculationResult(maxModuleCount, CalculationStatus.MissingRule);
            }

            return new CalculationResult(maxModuleCount);
        }
        #endregion



        #region CalculateModuleCount

        private CalculationResult CalculateModuleCount(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateModulesCountWithoutInterfaceModulePowerSupply(currentDevice, solutionGraph, ProductService);
        }
        #endregion

        #region CalculateParameterCount

        private CalculationResult CalculateParameterCount(Device device, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateParameterCount(device, solutionGraph, ProductService);
        }
        #endregion

        #region CalculatePowerLoss

        private CalculationResult CalculatePowerLoss(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculatePowerLoss(currentDevice, solutionGraph, ProductService);
        }
        #endregion

        #region CalculateSafetyReactionTime
        private CalculationResult CalculateSafetyReactionTime(Device device, ISolutionGraph solutionGraph)
        {
            var safetyReactionTime = CalculationHelperSafetyReactionTime.CalculateSafetyReactionTime(solutionGraph, ProductService, device);
            return new CalculationResult(safetyReactionTime);
        }
        #endregion

        #region GetDisconnectionGroups

        /// <summary>
        /// Builds disconnection groups with a simple two-state scan over all slots. While no group
        /// is open, an Fswitch or RepairSwitchSaftyLocal module opens a new numbered group that
        /// includes itself, and other modules are skipped. While a group is open, a
        /// PowermoduleElectronic closes it without joining it, and any other module joins it. For
        /// example, IM, F, A, B, PM, C, F, D gives group 1 {F, A, B} and group 2 {F, D}.
        /// </summary>
        public static IEnumerable<DisconnectingGroupModule> GetDisconnectionGroups(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
        {
            var disonnectionModuleFound = false;
            var loadGroups = new List<DisconnectingGroupModule>();
            var countLoadGroups = 0;
            var modulesInLoadGroup = new List<Module>();

            foreach (var rack in solutionGraph.GetRacks(currentDevice))
            {
                foreach (var slot in solutionGraph.GetSlots(rack))
                {
                    var module = solutionGraph.GetModule(slot);
                    if (null == module)
                        continue;

                    if (!disonnectionModuleFound)
                    {
                        if (productService.IsMemberOfArticleGroup(module.Mlfb, "Fswitch") || productService.IsMemberOfArticleGroup(module.Mlfb, "RepairSwitchSaftyLocal"))
                        {
                            if (modulesInLoadGroup.Count > 0 && countLoadGroups > 0)
                            {
                                loadGroups[countLoadGroups - 1].Modules = modulesInLoadGroup;
                            }
                            modulesInLoadGroup = new List<Module>();
                            countLoadGroups++;
                            loadGroups.Add(new DisconnectingGroupModule(module, countLoadGroups));
                            disonnectionModuleFound = true;
                            modulesInLoadGroup.Add(module);
                        }
                    }
                    else if (productService.IsMemberOfArticleGroup(module.Mlfb, "PowermoduleElectronic"))
                    {
                        if (modulesInLoadGroup.Count != 0 && countLoadGroups > 0)
                        {
                            loadGroups[countLoadGroups - 1].Modules = modulesInLoadGroup;
                        }
                        modulesInLoadGroup = new List<Module>();
                        disonnectionModuleFound = false;
                    }
                    else
                    {
                        modulesInLoadGroup.Add(module);
                    }
                }
            }
            // The last open group is closed here, because no power module follows it in the scan.
            if (modulesInLoadGroup.Count != 0 && countLoadGroups > 0)
            {
                loadGroups[countLoadGroups - 1].Modules = modulesInLoadGroup;
            }
            return loadGroups;
        }
        #endregion

        #region GetInterfaceModule

        /// <summary>
        /// Returns the last plugged interface module in the order the helper yields them. It
        /// returns null when the helper returns null or finds none. Every maximum that depends on
        /// an interface module uses only this one.
        /// </summary>
        private Article GetInterfaceModule(Device currentDevice, ISolutionGraph solutionGraph)
        {
            var interfaceModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(currentDevice, "Interfacemodule", solutionGraph, ProductService);

            if (null == interfaceModules)
            {
                return null;
            }

            return interfaceModules.LastOrDefault();
        }

        #endregion

        #region GetInterfaceModuleCurrentConsumption

        /// <summary>
        /// Prefers the catalog property "CurrentConsumtion" and falls back to
        /// "CurrentConsumptionMax" only when the first is null. The result can still be null if
        /// both are missing.
        /// </summary>
        private ValueWithUnit GetInterfaceModuleCurrentConsumption(String mlfb)
        {
            var interfaceModuleCurrentConsumption = ProductService.GetArticlePropertyValue(mlfb, "CurrentConsumtion");

            if (interfaceModuleCurrentConsumption.IsNull)
            {
                interfaceModuleCurrentConsumption = ProductService.GetArticlePropertyValue(mlfb, "CurrentConsumptionMax");
            }

            return interfaceModuleCurrentConsumption;
        }

        #endregion

        #region GetLoadGroups
        /// <summary>
        /// Splits the slot sequence of all racks into load groups. Each Interfacemodule or
        /// PowermoduleElectronic starts a new group numbered 1, 2, … and is its first member. Every
        /// following module joins that group until the next such module. For example, IM, A, B, PM,
        /// C gives group 1 {IM, A, B} and group 2 {PM, C}. The groups are rebuilt on every call,
        /// with no cache.
        /// </summary>
        private static IEnumerable<LoadGroupModule> GetLoadGroups(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
        {
            var loadGroups = new List<LoadGroupModule>();
            var countLoadGroups = 0;
            var modulesInLoadGroup = new List<Module>();

            foreach (var rack in solutionGraph.GetRacks(currentDevice))
            {
                foreach (var slot in solutionGraph.GetSlots(rack))
                {
                    var module = solutionGraph.GetModule(slot);
                    if (null == module)
                        continue;

                    if (productService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule") || productService.IsMemberOfArticleGroup(module.Mlfb, "PowermoduleElectronic"))
                    {
                        // The list collected so far is stored only when a group already exists.
                        // Modules that come before the first group starter are therefore dropped.
                        if (modulesInLoadGroup.Count > 0 && countLoadGroups > 0)
                        {
                            loadGroups[countLoadGroups - 1].Modules = modulesInLoadGroup;
                        }
                        modulesInLoadGroup = new List<Module>();
                        countLoadGroups++;
                        loadGroups.Add(new LoadGroupModule(module, countLoadGroups));
                    }
                    modulesInLoadGroup.Add(module);
                }
            }
            // The final group gets its members here, because no further starter appears to store
            // them.
            if (modulesInLoadGroup.Count != 0 && countLoadGroups > 0)
            {
                loadGroups[countLoadGroups - 1].Modules = modulesInLoadGroup;
            }
            return loadGroups;
        }
        #endregion

        #region GetLoadGroups400V
        /// <summary>
        /// Splits the slot sequence into 400V load groups. A Module400V with a SupplyPlug accessory
        /// starts a numbered group. Further Module400V modules join it, and any module outside
        /// Module400V ends the run. For example, S (400V with plug), A, B (400V), X (not 400V)
        /// gives group 1 {S, A, B}, and X belongs to no group. The starter is a member because it
        /// passes the Module400V test below.
        /// </summary>
        public static IEnumerable<LoadGroupModule> GetLoadGroups400V(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
        {
            var loadGroups = new List<LoadGroupModule>();
            var countLoadGroups = 0;
            var modulesInLoadGroup = new List<Module>();

            foreach (var rack in solutionGraph.GetRacks(currentDevice))
            {
                foreach (var slot in solutionGraph.GetSlots(rack))
                {
                    var module = solutionGraph.GetModule(slot);
                    if (null == module)
                        continue;

                    if (productService.IsMemberOfArticleGroup(module.Mlfb, "Module400V") && ModuleHasSupplyPlug(module, solutionGraph, productService))
                    {
                        if (modulesInLoadGroup.Count > 0 && countLoadGroups > 0)
                        {
                            loadGroups[countLoadGroups - 1].Modules = modulesInLoadGroup;
                        }
                        modulesInLoadGroup = new List<Module>();
                        countLoadGroups++;
                        loadGroups.Add(new LoadGroupModule(module, countLoadGroups));
                    }

                    // A module outside Module400V stores the current run into the last group and
                    // starts an empty list, so the module itself never becomes a member.
                    if (!productService.IsMemberOfArticleGroup(module.Mlfb, "Module400V"))
                    {
                        if (modulesInLoadGroup.Count > 0 && countLoadGroups > 0)
                        {
                            loadGroups[countLoadGroups - 1].Modules = modulesInLoadGroup;
                        }
                        modulesInLoadGroup = new List<Module>();
                    }
                    else
                    {
                        modulesInLoadGroup.Add(module);
                    }
                }
            }
            if (modulesInLoadGroup.Count != 0 && countLoadGroups > 0)
            {
                loadGroups[countLoadGroups - 1].Modules = modulesInLoadGroup;
            }
            return loadGroups;
        }
        #endregion

        #region GetPowerModules

        private IEnumerable<Article> GetPowerModules(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(currentDevice, "Powermodule", solutionGraph, ProductService);
        }

        #endregion

        #region GetReaderConsumption

        /// <summary>
        /// Finds devices connected to this module through incoming IdentCommunication connections.
        /// It takes every Reader-group article directly in those devices and adds up their catalog
        /// "CurrentConsumtion". DefaultIfEmpty supplies one null ampere value, so the sum is taken
        /// over at least one element when there are no readers.
        /// </summary>
        private ValueWithUnit GetReaderConsumption(Article module, ISolutionGraph solutionGraph)
        {
            return (from device in ConnectionHelper.GetDirectIncomingConnections(solutionGraph, module).Where(c => c.ConnectionType == "IdentCommunication").Select(c => c.Source).OfType<Device>()
                    from innerModule in DeviceHelper.GetArticlesDirectlyInDevice<Article>(solutionGraph, device, true)
                    where ProductService.IsMemberOfArticleGroup(innerModule.Mlfb, "Reader")
                    select ProductService.GetArticlePropertyValue(innerModule.Mlfb, "CurrentConsumtion"))
                .DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Ampere)).Sum();
        }

        #endregion

        #region IsMemberOf400VLoadGroup
        /// <summary>
        /// Rebuilds all 400V groups and checks member lists by reference. A module outside every
        /// 400V run, or before the first starter, gives false.
        /// </summary>
        public static bool IsMemberOf400VLoadGroup(Module module, Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            return GetLoadGroups400V(device, solutionGraph, productService).Any(lg => lg.Modules.Contains(module));
        }
        #endregion

        #region IsMemberOfLoadGroup

        /// <summary>
        /// The ordinary load-group counterpart. Since every module after the first interface or
        /// power module belongs to some group, only modules before that first starter give false.
        /// </summary>
        public static bool IsMemberOfLoadGroup(Module module, Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            return GetLoadGroups(device, solutionGraph, productService).Any(lg => lg.Modules.Contains(module));
        }
        #endregion

        #region ModuleHasSupplyPlug

        /// <summary>
        /// True only when the graph returns an accessory collection and at least one accessory
        /// belongs to the SupplyPlug group. A null collection counts as no plug.
        /// </summary>
        private static bool ModuleHasSupplyPlug(Module module, ISolutionGraph solutionGraph, IProductService productService)
        {
            var accessories = solutionGraph.GetAccessories(module);
            return accessories != null && accessories.Any(ac => productService.IsMemberOfArticleGroup(ac.Mlfb, "SupplyPlug"));
        }

        #endregion

        #region Constants
        /// <summary>
        /// Width of the terminating module that the module-width total adds once whenever an
        /// interface module is plugged.
        /// </summary>
        private static readonly ValueWithUnit TerminatingModuleWidth = ValueWithUnit.Create(19, Unit.MilliMeter);
        /// <summary>
        /// Groups excluded from the detailed module count. A module in either group gets no row.
        /// </summary>
        private static readonly IEnumerable<string> NotPeripheryModules = new List<string> { "Interfacemodule", "PowerSupply" };
        /// <summary>
        /// Base L1 current that every module receives before its catalog, encoder and reader shares
        /// are added.
        /// </summary>
        private readonly ValueWithUnit _default1LCurrent = ValueWithUnit.Create("3", Unit.MilliAmpere);
        #endregion
    }
}
