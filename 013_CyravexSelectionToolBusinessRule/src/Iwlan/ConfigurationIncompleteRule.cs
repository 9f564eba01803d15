/*
 * Warns for each IWLAN or IwlanSystemConfigurator device whose ConfigurationIncomplete property is
 * true or reads as null; only an explicit false passes, and no conformity is recorded.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using System;

namespace Cyravex.SelectionTool.Business.Rules.Iwlan
{
    public class ConfigurationIncompleteRule : PureBaseDeviceRule
    {
        public ConfigurationIncompleteRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            bool? isConfigurationIncomplete = device.Properties.GetKeyValueAsBoolean("ConfigurationIncomplete");

            // A null result is handled the same as true, so a device without a usable boolean
            // value is flagged.
            if (isConfigurationIncomplete == null || ((bool)isConfigurationIncomplete))
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this
                });
            }
        }


        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => d.DeviceTypeId == "IWLAN" || d.DeviceTypeId == "IwlanSystemConfigurator");
        }

    }
}
