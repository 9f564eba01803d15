/*
 * Reports an error on an ET200_ECOPN device naming the first module whose article fails the
 * temperature check against that device. The device and its graph are then retracted from the
 * facts; When also waits, through the base class, for the ET200_ECOPN auto rules to be marked
 * done.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECOPN
{
    /// <summary>
    /// Reports an error for the first module of an ET200_ECOPN device whose article does not fit
    /// the device's temperature range.
    /// </summary>
    public class TemperatureModuleNotFittingRule : BaseDeviceRuleEt200EcoPn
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

            // FirstOrDefault stops at the first failing module, so each device gets at most one
            // violation.
            var module = deviceGraph.GetModules(device, false).FirstOrDefault(m => !CalculationHelper.CheckArticleTemperature(m.Mlfb, device, ProductService));
            if (null == module)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { module.Mlfb } });
            // Only a device with a finding is retracted; a device that passes stays in the facts.
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_ECOPN" == d.DeviceTypeId);
        }
    }
}
