/*
 * Rejects an S7_1500 device that contains a module whose allowed temperature range does not fit
 * the device, as judged by CalculationHelper.CheckArticleTemperature. Only the first unfitting
 * module is reported, with its allowed minimum and maximum formatted as display text. The device
 * and its graph are then retracted.
 */
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    public class TemperatureModuleNotFittingRule : BaseDeviceRuleS71500
    {
        public TemperatureModuleNotFittingRule()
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

            // The Where filter is lazy, so because of the return below, modules after the first
            // unfitting one are never checked.
            foreach (var moduleWithWrongTemperature in DeviceHelper.GetModules(deviceGraph, device, false).Where(module => !CalculationHelper.CheckArticleTemperature(module.Mlfb, device, ProductService)))
            {
                // A null culture is passed to AsDisplayValue, and the cast selects the CultureInfo
                // overload.
                var minTemperature = CalculationHelper.GetAllowedMinTemperature(moduleWithWrongTemperature.Mlfb, device, ProductService).AsDisplayValue((CultureInfo)null, false);
                var maxTemperature = CalculationHelper.GetAllowedMaxTemperature(moduleWithWrongTemperature.Mlfb, device, ProductService).AsDisplayValue((CultureInfo)null, false);
                ConstraintViolations.Add(
                    new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { moduleWithWrongTemperature, minTemperature, maxTemperature }
                    });

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);

                // Leaves the loop after one violation, so a device yields at most one error from
                // this rule.
                return;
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
