/*
 * Both limits come from the calculation service of BaseDeviceRuleEt200Al. A null value for either
 * limit makes the rule return silently. Unlike the input check, this one does not look at the
 * plugged modules at all.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Graph;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al
{
    public class AdressSpaceOutputExceededRule : BaseDeviceRuleEt200Al
    {
        #region Constructor

        public AdressSpaceOutputExceededRule()
        {
            RuleType = "Error";
        }

        #endregion

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // The keys used here are the AdressSpaceOut ones, so this check compares the output
            // values.
            var currentOutput = CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Current", device, deviceGraph);
            if (currentOutput.IsNull)
            {
                return;
            }

            var maxAdressOutput = CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Max", device, deviceGraph);
            if (maxAdressOutput.IsNull)
            {
                return;
            }

            // The check is strict: a current value equal to the maximum, say 128 of 128, passes,
            // and 129 of 128 is reported.
            if (currentOutput > maxAdressOutput)
            {
                // The maximum is passed as an int in InvolvedObjects. Retracting the device and
                // its graph follows the same pattern as the other error rules.
                ConstraintViolations.Add(new RuleConstraintViolation{ Object = device, Rule = this, InvolvedObjects = new object[]{maxAdressOutput.AsInt()}});
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => ("ET200_AL") == d.DeviceTypeId);
        }
    }
}
