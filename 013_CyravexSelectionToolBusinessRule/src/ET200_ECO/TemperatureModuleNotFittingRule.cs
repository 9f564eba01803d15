/*
 * Reports ET200_ECO devices holding a module whose article number fails
 * CalculationHelper.CheckArticleTemperature. Through BaseDeviceRuleEt200Eco it runs only after the
 * automatic phase, and a failing device is recorded as an Error violation and retracted together
 * with its device graph.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECO
{
    public class TemperatureModuleNotFittingRule : BaseDeviceRuleEt200Eco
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
            
            var modules = deviceGraph.GetModules(device, false).ToList();
            var modulesWrongTemperature = modules.Where(module => !CalculationHelper.CheckArticleTemperature(module.Mlfb, device, ProductService));
            // The return inside the loop stops at the first failing module, so a device gets at
            // most one violation and is retracted once.
            foreach (var module in modulesWrongTemperature)
            {
                ConstraintViolations.Add(new RuleConstraintViolation() { Object = device, Rule = this, InvolvedObjects = new object[] { module.Mlfb } });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
                return;
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices((d) => "ET200_ECO" == d.DeviceTypeId);

        }
    }
}
