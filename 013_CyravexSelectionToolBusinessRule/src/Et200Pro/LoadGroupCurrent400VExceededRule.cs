/*
 * Compares two current values in each row of the "Limits.LoadGroupCurrent400V" calculation table
 * for an ET200PRO device. It adds an error violation for each row where the first value exceeds
 * the second. Rows without exactly four columns, or whose columns 2 and 3 are not
 * CalculationResult objects, are skipped. Once every row is checked, the graph is passed on to the
 * base OnDeviceSelected.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    ///     Checks if the load group current exceed the calculated limits
    /// </summary>
    public class LoadGroupCurrent400VExceededRule : BaseDeviceRuleEt200Pro
    {
        public LoadGroupCurrent400VExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(Cyravex.Business.SelectionTool.Model.ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var rows = CalculationService.CalculateDataTable("Limits.LoadGroupCurrent400V", device, SolutionGraph).Rows;

            foreach (var row in rows)
            {
                var value = ((System.Data.DataRow)row).ItemArray;
                if (value.Length != 4)
                {
                    continue;
                }

                var currentL1 = value[2] as Cyravex.Business.SelectionTool.Model.ValueObjects.CalculationResult;
                if (currentL1 == null)
                {
                    continue;
                }
                var currentL1WithUnit = currentL1.ValueWithUnit;

                var currentL2 = value[3] as Cyravex.Business.SelectionTool.Model.ValueObjects.CalculationResult;
                if (currentL2 == null)
                {
                    continue;
                }
                var currentL2WithUnit = currentL2.ValueWithUnit;

                // Only a strictly greater column-2 value is an error, so equal values pass.
                if (!(currentL1WithUnit > currentL2WithUnit))
                {
                    continue;
                }

                // There is one violation per offending row, so a device can collect several. The
                // involved objects hold the column-3 value first and the column-2 value second,
                // both as doubles, e.g. 16 and 20 when column 2 is 20 and column 3 is 16.
                ConstraintViolations.Add(new Cyravex.Rule.RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { currentL2WithUnit.AsDouble(), currentL1WithUnit.AsDouble() }
                });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }

            base.OnDeviceSelected(deviceGraph);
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
