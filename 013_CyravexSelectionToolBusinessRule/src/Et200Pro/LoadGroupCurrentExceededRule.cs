/*
 * Reports an error for an ET200_PRO device when a row of the "Limits.LoadGroupCurrent" table from
 * CalculationService has a load current above its group current. Each failing row adds a violation
 * that carries the group value, and the device and its graph are retracted from FactLocator.
 */
using System;
using System.Data;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    /// the IoDevice must have enough current
    /// </summary>
    public class LoadGroupCurrentExceededRule : BaseDeviceRuleEt200Pro
    {
        public LoadGroupCurrentExceededRule() { RuleType = "Error"; }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (device == null) return;

            // The check is skipped only when the property is the string "False", which is the text
            // false.ToString() gives; any other value lets the check run.
            if (device.Properties.GetKeyValue("CalculateSumCurrent") as string == false.ToString())
                return; //do not violate rule

            var calculationReferenceTable = CalculationService.CalculateDataTable("Limits.LoadGroupCurrent", device, deviceGraph);
            if (null == calculationReferenceTable) return;

            foreach (DataRow row in calculationReferenceTable.Rows)
            {
                var values = row.ItemArray;
                // Rows must have exactly four columns, with column 2 as the load current and
                // column 3 as the group current; rows of any other shape are ignored.
                if (values.Length != 4) continue;

                var loadCurrent = values[2] as CalculationResult;
                var groupCurrent = values[3] as CalculationResult;
                if (loadCurrent == null || groupCurrent == null) continue;
                var valLoad = loadCurrent.ValueWithUnit.AsDouble();
                var valGroup = groupCurrent.ValueWithUnit.AsDouble();
                // The negated <= also treats a NaN on either side as exceeded; for example, a load
                // of 2.5 against a group value of 2.0 is a violation.
                if (!(valLoad <= valGroup))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { valGroup } });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                }
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
