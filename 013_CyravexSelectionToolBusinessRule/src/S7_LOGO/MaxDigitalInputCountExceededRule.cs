/*
 * Flags an error when the digital inputs counted for a LOGO device exceed its allowed maximum.
 * Both values come from CalculationService under the Limits.DigitalInput and
 * Limits.MaxDigitalInput keys. The rule runs only when a Cpu-group module is plugged into the
 * racks, and When applies base.When and a LOGO filter.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
    public class MaxDigitalInputCountExceededRule : BaseDeviceRuleS7Logo
    {
        public MaxDigitalInputCountExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (!DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")))
                return;

            var digitalInputsAmount = CalculationService.CalculateValueWithUnit("Limits.DigitalInput", device, deviceGraph);
            var maxDigitalInputs = CalculationService.CalculateValueWithUnit("Limits.MaxDigitalInput", device, deviceGraph);


            // Equal counts pass, so a maximum of 24 allows 24 inputs. The violation carries the
            // maximum, then the count as an int, and then the device and graph are retracted.
            if (digitalInputsAmount > maxDigitalInputs)
            {

                ConstraintViolations.Add(new RuleConstraintViolation()
                {
                    Object=device, Rule = this, InvolvedObjects = new object[]{maxDigitalInputs, digitalInputsAmount.AsInt()}
                });

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }

        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "LOGO" == d.DeviceTypeId);
        }
    }
}
