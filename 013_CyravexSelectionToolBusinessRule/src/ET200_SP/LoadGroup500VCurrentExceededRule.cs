/*
 * Warns when a 500V load group on an ET200_SP device draws more current than its limit. The
 * calculation service's table "Limits.LoadGroupCurrent500V" supplies the rows. Each row whose
 * current exceeds its maximum adds its own violation, carrying that maximum. Then() also inserts a
 * passed fact for this rule after the base work.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class LoadGroup500VCurrentExceededRule : BaseDeviceRuleEt200Sp
    {
        public LoadGroup500VCurrentExceededRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (device == null)
            {
                return;
            }

            // Only the exact string "False" disables the check; a missing property or any other
            // value, such as "false", lets it run.
            var propertySumCurrent = device.Properties.GetKeyValue("CalculateSumCurrent") as string;
            if (propertySumCurrent == bool.FalseString)
            {
                return;
            }

            var result =
                CalculationService.CalculateDataTable("Limits.LoadGroupCurrent500V", device, deviceGraph);
            if (result == null)
            {
                return;
            }

            foreach (var dataRow in result.Rows)
            {
                // Rows are DataRow objects, and ItemArray gives their cell values in column order.
                var rowData = ((System.Data.DataRow) dataRow).ItemArray;

                // row should have exact 4 values
                if (rowData.Length == 4)
                {
                    var calcCurrent = rowData[2] as CalculationResult;
                    var calcCurrentMax = rowData[3] as CalculationResult;

                    if (calcCurrent != null && calcCurrentMax != null)
                    {
                        var absCurrent = calcCurrent.ValueWithUnit.AsDouble();
                        var absMaxCurrent = calcCurrentMax.ValueWithUnit.AsDouble();

                        // Strictly greater: e.g. 4.0 against a 4.0 maximum passes, and 4.1 fails.
                        if (absCurrent > absMaxCurrent)
                        {
                            // sum current exceeded
                            ConstraintViolations.Add(new RuleConstraintViolation
                            {
                                Object = device,
                                Rule = this,
                                InvolvedObjects = new object[] {absMaxCurrent}
                            });
                        }
                    }
                }
            }
        }

        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<LoadGroup500VCurrentExceededRule>(), this);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
