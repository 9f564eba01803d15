/*
 * Error rule that searches all modules of an S7_400 device for one whose temperature range fails
 * CalculationHelper.CheckArticleTemperature for that device. For the first such module, it reads
 * its temperature limits, records a violation, and retracts the device and graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class TemperatureModuleNotFittingRule : BaseDeviceRuleS7400
    {
        public TemperatureModuleNotFittingRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
                return;

            foreach (var unFittingModule in DeviceHelper.GetModules(deviceGraph, device).Where(module => !CalculationHelper.CheckArticleTemperature(module.Mlfb, device, ProductService)))
            {
                double minTemp;
                double maxTemp;
                CalculationHelper.GetArticleTemperature(unFittingModule.Mlfb, device, ProductService, out minTemp, out maxTemp);

                // Involved objects are ordered Mlfb, maximum, then minimum temperature, which the
                // message must match.
                ConstraintViolations.Add(new RuleConstraintViolation(device, this) { InvolvedObjects = new object[] { unFittingModule.Mlfb, maxTemp, minTemp } });

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
                // Returning inside the loop reports only the first unfitting module.
                return;
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
