/*
 * Error rule for ET200_PRO devices that checks each module of the device with
 * CalculationHelper.CheckArticleTemperature. On the first module that fails, it adds one violation
 * on the device that names that module's Mlfb, retracts the device and graph from FactLocator, and
 * returns. A device therefore gets at most one violation here, even when several modules fail.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class TemperatureModuleNotFittingRule : BaseDeviceRuleEt200Pro
    {
        public TemperatureModuleNotFittingRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }
            // check every module for his temperature property
            foreach (var module in DeviceHelper.GetModules(deviceGraph, device, false).Where(module => !CalculationHelper.CheckArticleTemperature(module.Mlfb, device, ProductService)))
                {
                    // InvolvedObjects carries the failing module's Mlfb, so the violation
                    // identifies which article caused it.
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { module.Mlfb }
                    });

                    // in any case the temperature property does not fit
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    // Stops after the first failing module, because the device and graph have
                    // already been retracted.
                    return;
                }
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
