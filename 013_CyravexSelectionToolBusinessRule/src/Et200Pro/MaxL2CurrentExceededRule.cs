/*
 * Checks an ET200PRO device's "Limits.CurrentL2.LoadGroup" table. It sums column-3 currents over
 * consecutive rows that share the same column-2 value and compares each running sum with a limit
 * taken from column 4. The three ValueWithUnit locals carry that state from row to row, so row
 * order matters: a group is only recognised while its rows are adjacent.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    ///     Checks if the complete L2 current is exceeding the max allowed current.
    /// </summary>
    public class MaxL2CurrentExceededRule : BaseDeviceRuleEt200Pro
    {
        public MaxL2CurrentExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // The check is skipped only when the property is the string produced by
            // false.ToString(); a missing value lets it run.
            if (device.Properties.GetKeyValue("CalculateSumCurrent") as string == false.ToString())
            {
                return;
            }

            var rows = CalculationService.CalculateDataTable("Limits.CurrentL2.LoadGroup", device, deviceGraph);
            if (rows == null)
            {
                return;
            }

            // These start as null ampere values. currentL1 marks the current group, maxCurrentL2
            // holds its limit and actCurrentL2 holds its running sum.
            var currentL1 = ValueWithUnit.CreateNull(Unit.Ampere);
            var maxCurrentL2 = ValueWithUnit.CreateNull(Unit.Ampere);
            var actCurrentL2 = ValueWithUnit.CreateNull(Unit.Ampere);

            foreach (var row in rows.Rows)
            {
                var value = ((System.Data.DataRow)row).ItemArray;
                if (value.Length != 5)
                {
                    continue;
                }

                var currentValue = value[2] as Cyravex.Business.SelectionTool.Model.ValueObjects.CalculationResult;
                if (currentValue == null ||currentValue.ValueWithUnit == null)
                {
                    continue;
                }
                // A row whose column 2 equals the current group marker continues that group; any
                // other value falls through below and starts a new group.
                if (currentL1 == currentValue.ValueWithUnit)
                {
                    var tempValue = value[3] as Cyravex.Business.SelectionTool.Model.ValueObjects.CalculationResult;
                    if (tempValue == null || tempValue.ValueWithUnit.IsNull)
                    {
                        continue;
                    }
                    var currentL2 = tempValue.ValueWithUnit;

                    actCurrentL2 += currentL2;

                    // Example: with a limit of 4 A and rows adding 2 A and then 3 A, the sum
                    // reaches 5 A. The second row then raises a violation whose involved object is
                    // the limit as an int, 4.
                    if (actCurrentL2 <= maxCurrentL2)
                    {
                        continue;
                    }

                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { maxCurrentL2.AsInt() }
                    });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    continue;
                }
                currentL1 = currentValue.ValueWithUnit;
                var maxTempValue = value[4] as Cyravex.Business.SelectionTool.Model.ValueObjects.CalculationResult;
                if (maxTempValue == null)
                {
                    continue;
                }
                maxCurrentL2 = maxTempValue.ValueWithUnit;
                // This starts the new group's running sum again from a null ampere value.
                actCurrentL2 = ValueWithUnit.CreateNull(Unit.Ampere);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
