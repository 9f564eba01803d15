/*
 * Warns when an S7_1500 device's calculated total current consumption exceeds the "MaxSumCurrent"
 * rating of its plugged power module. The check is skipped when there is no device or no power
 * module. It is also skipped when either value is null. After a violation, which carries the
 * required current as a display value, the device and graph are retracted.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Specific.Controller.S71500;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    // ReSharper disable once UnusedMember.Global
    public class PowerModuleNotEnoughRule : BaseDeviceRuleS71500
    {
        public PowerModuleNotEnoughRule()
        {
            RuleType = "Warning";
        }

        /// <summary>
        /// Returns the first module that S71500Helper classes as a power module, or null when none
        /// is plugged. Only that first module's rating is compared.
        /// </summary>
        private Article GetPluggedPowerModule(Device device)
        {
            return DeviceHelper.GetModules(SolutionGraph, device).FirstOrDefault(mod => S71500Helper.IsPowerModule(ProductService,mod.Mlfb));
        }

        private ValueWithUnit GetPowerModuleMaxSumCurrent(string mlfb)
        {
            return ProductService.GetArticlePropertyValue(mlfb, "MaxSumCurrent");
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            //only if there is a PM
            var powerModule = GetPluggedPowerModule(device);
            if (null == powerModule)
            {
                return;
            }

            // The required current comes from the "Limits.LimitsSumCurrentConsumption" calculation
            // for this device and graph.
            var currentConsumptionsRequired = CalculationService.CalculateValueWithUnit("Limits.LimitsSumCurrentConsumption", device, deviceGraph);
            if (currentConsumptionsRequired.IsNull)
            {
                return;
            }
            var maxCurrent = GetPowerModuleMaxSumCurrent(powerModule.Mlfb);
            if (maxCurrent.IsNull)
            {
                return;
            }
            // The comparison allows equality. For example, a required 2 A against a 2 A rating
            // passes, while 2.5 A against the same rating is reported.
            if (currentConsumptionsRequired <= maxCurrent)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new Object[] { currentConsumptionsRequired.AsDisplayValue(null, false)}
            });
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_1500" == d.DeviceTypeId);
        }
    }
}
