/*
 * Builds the per-module address space table of an ET200 device. Racks are walked in order. A
 * module gets one row if it is in a signal or CPU group or has an extra address space. Its input
 * and output cells come from the per-direction calculations plus the optional extra amount.
 * CalculateDetailedAdressSpace prefers a catalogue value. Otherwise it sums digital counts as bits
 * and analog amounts from a supplied function, and marks the result incomplete when a count is
 * missing.
 */
namespace Cyravex.SelectionTool.Business.Calculation
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.ValueObjects;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Units;

    internal partial class DetailedCalculationHelper
    {
        #region Public methods

        public static DataTable CalculateDetailedAdressSpaceForEt200(
            Device device,
            ISolutionGraph solutionGraph,
            IProductService productService)
        {
            // With a null extra amount, no value changes, and only signal or CPU modules get into
            // the table.
            return CalculateDetailedAdressSpaceForEt200(device, solutionGraph, productService, module => ValueWithUnit.CreateNull(Unit.Bit));
        }

        /// <summary>
        /// One row per signal module or CPU with its ET200 input and output address space; the
        /// additional address space of a module (such as the share of an IO-Link master) is added
        /// to both directions.
        /// </summary>
        public static DataTable CalculateDetailedAdressSpaceForEt200(
            Device device,
            ISolutionGraph solutionGraph,
            IProductService productService,
            Func<Module, ValueWithUnit> additionalAdressSpace)
        {
            var racks = GetOrderedRacks(device, solutionGraph);
            // There are six columns. Both Max columns get null string results; only the current
            // values are filled.
            string[] headers = { Mlfb, "MDC.CO.Slot", "Limits.AdressSpaceIn.Current", "Limits.AdressSpaceIn.Max", "Limits.AdressSpaceOut.Current", "Limits.AdressSpaceOut.Max" };
            var dataTable = GetEmptyDataTableWithColumns(headers.Length, headers);

            foreach (var rack in racks)
            {
                foreach (var pluggedModule in RackHelper.GetPluggedModules(solutionGraph, rack))
                {
                    var moduleGroups = productService.GetArticleGroupNames(pluggedModule.Mlfb).ToList();
                    var additional = additionalAdressSpace(pluggedModule);
                    // A module outside the signal and CPU groups is still listed when it has an
                    // extra amount that is not null.
                    if (!moduleGroups.Intersect(SignalInputOutputWithCpuModules).Any() && additional.IsNull)
                    {
                        continue;
                    }

                    var slotName = ArticleHelper.GetSlot(solutionGraph, pluggedModule).Name;
                    // Rack names are appended only when there are several racks: slot "3" in rack
                    // "R1" becomes "3(R1)". A null rack name adds nothing.
                    if (racks.Count > 1)
                    {
                        slotName += rack.Name != null ? "(" + rack.Name + ")" : string.Empty;
                    }

                    // The cells are CalculationResult values in header order, and the extra amount
                    // is added to input and output alike.
                    dataTable.Rows.Add(
                        new CalculationResult(ValueWithUnit.Create(pluggedModule.Mlfb, Unit.String)),
                        new CalculationResult(ValueWithUnit.Create(slotName, Unit.String)),
                        AddAdressSpace(CalculateDetailedAdressSpaceInputForEt200(pluggedModule, moduleGroups, productService), additional),
                        new CalculationResult(ValueWithUnit.CreateNull(Unit.String)),
                        AddAdressSpace(CalculateDetailedAdressSpaceOutputForEt200(pluggedModule, moduleGroups, productService), additional),
                        new CalculationResult(ValueWithUnit.CreateNull(Unit.String)));
                }
            }

            return dataTable;
        }

        #endregion

        #region Private methods

        private static CalculationResult AddAdressSpace(CalculationResult result, ValueWithUnit additional)
        {
            // The status of the base result is kept, and a null extra amount returns the result
            // unchanged.
            return additional.IsNull ? result : new CalculationResult(result.ValueWithUnit + additional, result.Status);
        }

        private static CalculationResult CalculateDetailedAdressSpaceInput(Module module, IEnumerable<string> moduleGroups, IProductService productService)
        {
            return CalculateDetailedAdressSpace(module, moduleGroups, productService, "Input",
                analogModule => CalculationHelper.CalculateAdressSpaceAnalogInput(analogModule, productService));
        }

        /// <summary>
        /// Same as the input variant, except that analog signals use the standard resolution
        /// function.
        /// </summary>
        private static CalculationResult CalculateDetailedAdressSpaceInputWithStandardResolution(Module module, IEnumerable<string> moduleGroups, IProductService productService)
        {
            return CalculateDetailedAdressSpace(module, moduleGroups, productService, "Input",
                analogModule => CalculateAdressSpaceAnalogInputWithStandardResolution(analogModule, productService));
        }

        private static CalculationResult CalculateDetailedAdressSpaceOutput(Module module, IEnumerable<string> moduleGroups, IProductService productService)
        {
            return CalculateDetailedAdressSpace(module, moduleGroups, productService, "Output",
                analogModule => CalculationHelper.CalculateAdressSpaceAnalogOutput(analogModule, productService));
        }

        /// <summary>
        /// A catalogue address space of the direction ("Input" or "Output") comes first; else the
        /// digital and the analog signals of the module's groups are summed. A signal group without
        /// its count marks the result incomplete.
        /// </summary>
        private static CalculationResult CalculateDetailedAdressSpace(
            Module module,
            IEnumerable<string> moduleGroups,
            IProductService productService,
            string direction,
            Func<Module, ValueWithUnit> analogAdressSpace)
        {
            // The property name is built as AdressSpaceInput or AdressSpaceOutput. A catalogue
            // value is returned without any summing.
            var catalogAdressSpace = productService.GetArticlePropertyValue(module.Mlfb, "AdressSpace" + direction);
            if (!catalogAdressSpace.IsNull)
            {
                return new CalculationResult(catalogAdressSpace);
            }

            // The groups are materialized once, because Contains runs up to four times.
            var groups = moduleGroups.ToList();
            // Unlike ControllerAddressSpace.Sum, this sums in bits and never rounds.
            var returnVal = ValueWithUnit.Create("0", Unit.Bit);
            var isComplete = true;
            foreach (var kind in new[] { "Digital", "Analog" })
            {
                // Example for Input: a module in DigitalInput with DigitalInputCount 16 adds 16
                // bits. A module that is only in AnalogInputOutput takes the analog function.
                if (!groups.Contains(kind + direction) && !groups.Contains(kind + "InputOutput"))
                {
                    continue;
                }

                var count = productService.GetArticlePropertyValue(module.Mlfb, kind + direction + "Count");
                if (count.IsNull)
                {
                    // When the module belongs to the group but the count is missing, that kind is
                    // skipped and the result is marked incomplete; the other kind still adds its
                    // amount.
                    isComplete = false;
                    continue;
                }

                // The digital amount is the count times one bit. The analog amount comes from the
                // supplied function, so the analog count is only checked here, not used.
                returnVal += kind == "Analog" ? analogAdressSpace(module) : count * ValueWithUnit.Create("1", Unit.Bit);
            }

            return new CalculationResult(returnVal, isComplete ? CalculationStatus.Complete : CalculationStatus.Incomplete);
        }

        #endregion
    }
}
