/*
 * Rejects an S7_1500 device where a power segment draws more power than it can supply. The
 * calculation service returns a table of segments. Rows with exactly three columns hold
 * CalculationResult values, with the current power in column 1 and the maximum power in column 2.
 * Each exceeding row records an error that carries the maximum and retracts the device and its
 * graph.
 */
using System.Data;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    /// <summary>
    /// rule E-S-013
    /// </summary>
    public class PowerSupplyNotEnoughRule : BaseDeviceRuleS71500
    {
        public PowerSupplyNotEnoughRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            DataTable powerSegments = CalculationService.CalculateDataTable("Limist.PowerSegments", device, deviceGraph);

            // A null table skips the check entirely.
            if (powerSegments == null)
            {
                return;
            }

            foreach (DataRow powerSegment in powerSegments.Rows)
            {
                var powerSegmentItemArray = powerSegment.ItemArray;

                // Rows of any other width are ignored, and column 0 is not read.
                if (powerSegmentItemArray.Length == 3)
                {
                    // Each cell must hold a CalculationResult, because as yields null for any
                    // other type and the ValueWithUnit access on it would then throw.
                    var currentPowerSm = (powerSegmentItemArray[1] as CalculationResult).ValueWithUnit;
                    var maxPowerSm = (powerSegmentItemArray[2] as CalculationResult).ValueWithUnit;

                    // Every segment over its limit adds its own violation; for example, two
                    // overloaded segments give two errors, and the retract calls repeat for each.
                    if (currentPowerSm > maxPowerSm)
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation
                                                     {
                                                         Object = device,
                                                         Rule = this,
                                                         InvolvedObjects = new object[] { maxPowerSm.AsDouble() }
                                                     }
                            );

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
            return (IterateDevices(d => "S7_1500" == d.DeviceTypeId));
        }
    }
}
