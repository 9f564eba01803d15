/*
 * Reports an error for an ET200_MP device when any of its modules fails the article temperature
 * check against that device.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    public class TemperatureModuleNotFittingRule : BaseDeviceRuleEt200Mp
    {
        #region Ctor

        public TemperatureModuleNotFittingRule()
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
            // The Where is lazy, so the check runs only until the first failing module is found.
            var modules = DeviceHelper
                .GetModules(deviceGraph, device, false)
                .Where(module => !CalculationHelper.CheckArticleTemperature(module.Mlfb, device, ProductService));
            foreach (var module in modules)
            {
                // Only the first failing module is named; the break stops after one violation and
                // one retraction of the device and its graph.
                ConstraintViolations.Add(new RuleConstraintViolation(device, this) { InvolvedObjects = new object[] { module } });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
                break;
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
