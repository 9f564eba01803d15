/*
 * Error rule that compares backplane bus current for an S7_300 device that has a Cpu in its racks.
 * It asks CalculationService for the Limits.BackplaneBusCurrent data table and walks its rows. In
 * each row it reads column 1 as the CPU value and column 2 as the resource value, both as
 * CalculationResult values converted to double. The first row whose CPU value exceeds a nonzero
 * resource value adds a violation with both numbers, retracts the device and its graph, and ends
 * the check.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using System.Linq;
using System;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    [Serializable]
    public class LoadCurrentExceededRule : BaseDeviceRuleS7300
    {
        #region Constructor

        public LoadCurrentExceededRule()
        {
            RuleType = "Error";
        }

        #endregion
        #region Methods


        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
                return;

            var pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);

            if (!pluggedModules.Any())
                return;

            if (!pluggedModules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")))
                return;

            // A null table means there is nothing to compare, and the rule returns.
            var table = CalculationService.CalculateDataTable("Limits.BackplaneBusCurrent", device, deviceGraph);
            if (null == table)
                return;

            foreach (System.Data.DataRow row in table.Rows)
            {
                var calculatedColumns = row.ItemArray;
                // A row that does not have exactly three columns ends the whole check, not just
                // that row, so later rows are never examined.
                if (calculatedColumns.Count() != 3)
                    return;

                // A row whose column 1 is not a CalculationResult is skipped.
                var cpuResult = calculatedColumns[1] as CalculationResult;

                if (null == cpuResult)
                    continue;
                var cpu = cpuResult.ValueWithUnit.AsDouble();
                var ressource = (calculatedColumns[2] as CalculationResult).ValueWithUnit.AsDouble();

                // Worked cases: cpu 1.2 against ressource 1.0 goes on toward a violation, while
                // cpu 0.8 against ressource 1.0, or an equal value, moves to the next row.
                if (cpu <= ressource)
                    continue;

                // A resource with magnitude below double.Epsilon counts as zero and skips the row,
                // so cpu 0.5 against ressource 0 raises nothing.
                if (Math.Abs(ressource) < double.Epsilon)
                    continue;

                ConstraintViolations.Add(new RuleConstraintViolation(device, this)
                {
                    InvolvedObjects = new object[] { ressource, cpu  },                    
                });

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
                
                // Only the first failing row is reported.
                return;
            }
            

        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            //does the rule apply to this device type?
            return IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }
        #endregion


    }
}
