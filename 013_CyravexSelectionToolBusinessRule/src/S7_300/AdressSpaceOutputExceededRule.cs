/*
 * Raises an error when the output address space used by an S7_300 device exceeds its computed
 * maximum, in the same way as the input address-space rule. The check runs only when the racks
 * hold modules and at least one of them is a Cpu. A limit that cannot be parsed as an integer
 * skips the check.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;
using System.Globalization;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    [Serializable]
    public class AdressSpaceOutputExceededRule : BaseDeviceRuleS7300
    {
        #region Constructor

        public AdressSpaceOutputExceededRule()
        {
            RuleType = "Error";
        }

        #endregion
        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);

            if (!pluggedModules.Any())
                return;

            if (!pluggedModules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")))
                return;

            int current;
            // The current value is computed under the AdressSpaceOut key. Text that does not parse
            // as an integer returns silently.
            if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out current))
                return;

            int max;
            if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Max", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out max))
                return;

            // The comparison is strict: equal values pass, and only current greater than max is
            // reported.
            if(current > max)
            {
                // The constructor that takes the device and the rule replaces the Object and Rule
                // initializers; max is the only involved object.
                ConstraintViolations.Add(new RuleConstraintViolation(device, this)
                {
                    InvolvedObjects = new object[] { max },                    
                });

                // The device and its graph are retracted after the violation, as in the input
                // rule.
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }

        }

        public override bool When()
        {
            if (!base.When())
                return false;

            //does the rule apply to this device type?
            return IterateDevices(d => "S7_300" == d.DeviceTypeId); 
        }
        #endregion


    }
}
