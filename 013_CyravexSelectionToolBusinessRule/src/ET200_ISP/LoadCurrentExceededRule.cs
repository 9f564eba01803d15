/*
 * Compares a device's computed power-supply load current with its computed limit and reports an
 * error when the load is higher. Both values come from the inherited CalculationService by key,
 * and the violation carries them for display.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    /// <summary>
    ///     LoadCurrentExceededRule.
    /// </summary>
    public class LoadCurrentExceededRule : BaseDeviceRuleEt200Isp
    {
        #region ctors

        public LoadCurrentExceededRule()
        {
            RuleType = "Error";
        }

        #endregion ctors

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var loadCurrent = CalculationService.CalculateValueWithUnit("Limits.PowerSupplyCurrent.Current", device,
                deviceGraph);
            var maxCurrent = CalculationService.CalculateValueWithUnit("Limits.PowerSupplyCurrent.Max", device,
                deviceGraph);
            // The comparison is strictly greater, so a load equal to the limit passes.
            if (loadCurrent > maxCurrent)
            {
                // Involved objects are ordered limit first, then load, each converted to
                // milliamperes and taken as an integer. After the violation is added, the device
                // and its graph are retracted.
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[]
                    {
                        maxCurrent.AsUnit(Units.Unit.MilliAmpere).AsInt(),
                        loadCurrent.AsUnit(Units.Unit.MilliAmpere).AsInt()
                    }
                });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}
