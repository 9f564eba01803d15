/*
 * Warns about an ET200_SP device when any load group's summed current exceeds that group's
 * maximum. OnDeviceSelected reads the Limits.LoadGroupCurrent table from CalculationService and
 * compares the third and fourth column of each row. When holds the rule back until IsDone reports
 * OneBaseUnitPerModuleRule, which inserts a RulePassedFact of its own type at the end of each run.
 */
using System.Data;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>Provides functionality for the type <see cref="LoadGroupCurrentExceededRule" />.
    /// </summary>
    public class LoadGroupCurrentExceededRule : BaseDeviceRuleEt200Sp
    {
        /// <summary>Provides functionality for the type <see cref="LoadGroupCurrentExceededRule" />.
        /// </summary>
        public LoadGroupCurrentExceededRule()
        {
            RuleType = "Warning";
        }

        /// <summary>Called when [device selected].
        /// </summary>
        /// <param name="deviceGraph">The device graph.</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // Only the exact string "False" disables the check; a missing property or any other
            // value lets it run.
            if (device.Properties.GetKeyValue("CalculateSumCurrent") as string == bool.FalseString)
            {
                return;
            }

            var result = CalculationService.CalculateDataTable("Limits.LoadGroupCurrent", device, deviceGraph);
            if (result == null)
            {
                return;
            }

            foreach (DataRow row in result.Rows)
            {
                var items = row.ItemArray;
                // Rows without exactly four columns, or whose current columns are not
                // CalculationResult objects, are skipped rather than failing the rule.
                if (items.Length != 4)
                {
                    continue;
                }

                var sumCurrent = items[2] as CalculationResult;
                var maxCurrent = items[3] as CalculationResult;
                if (sumCurrent == null || maxCurrent == null)
                {
                    continue;
                }

                double sumCurrentValue = sumCurrent.ValueWithUnit.AsDouble();
                double maxCurrentValue = maxCurrent.ValueWithUnit.AsDouble();

                // Each exceeding row adds its own violation. For example, sums of 5 and 3 against
                // maxima of 4 and 4 give one violation. Nothing is retracted for this warning.
                if (sumCurrentValue > maxCurrentValue)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                }
            }
        }

        /// <summary>Called when [before selection update].
        /// </summary>
        /// <returns></returns>
        public override bool When()
        {
            // This is checked before base.When, so the rule is not evaluated until the base unit
            // rule is done.
            if (!IsDone<OneBaseUnitPerModuleRule>())
            {
                return false;
            }

            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => d.DeviceTypeId == "ET200_SP");
        }
    }
}
