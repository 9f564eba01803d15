/*
 * Reports an error when a power segment of an ET200_MP device needs more power than it is supplied
 * with. OnDeviceSelected asks the calculation service for a data table of segments and compares
 * each row's demand with its supply.
 */
using System;
using Cyravex.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    public class PowerSupplyNotEnoughRule : BaseDeviceRuleEt200Mp
    {
        #region Ctor

        public PowerSupplyNotEnoughRule()
        {
            RuleType = "Error";
        }

        #endregion

        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            var table = CalculationService.CalculateDataTable("Limist.PowerSegments", device, deviceGraph);

            if (table == null)
            {
                return;
            }

            foreach (var row in table.Rows)
            {
                // Rows with fewer than three items are skipped; item 1 is read as demand and item
                // 2 as supply.
                var rowValues = ((System.Data.DataRow)row).ItemArray;

                if (rowValues.Length >= 3)
                {
                    var powerDemandValue = (rowValues[1] as CalculationResult).ValueWithUnit.AsDouble();

                    var powerSupplyValue = (rowValues[2] as CalculationResult).ValueWithUnit.AsDouble();

                    // Example: a demand of 12.5 against a supply of 10 adds a violation that
                    // carries 10; each failing row adds its own violation.
                    if (powerDemandValue > powerSupplyValue)
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation()
                        {
                            Object = device,
                            Rule = this,
                            InvolvedObjects = new object[] { powerSupplyValue },
                        });

                        // The device and its graph are retracted for each failing row, and the
                        // loop still checks the remaining rows.
                        FactLocator.Retract(device);
                        FactLocator.Retract(deviceGraph);
                    }
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }

        #endregion
    }
}
