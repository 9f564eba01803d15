using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Collections.Generic;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{

    public class TemperatureModuleNotFittingRule : BaseDeviceRuleS71200
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemperatureModuleNotFittingRule"/> class.
        /// </summary>
        public TemperatureModuleNotFittingRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        /// Invoked, when a device was selected.
        /// </summary>
        /// <param name="deviceGraph">The device graph.</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Select the device
            var device = GetDevice(deviceGraph);

            // Device has to exist
            if (null == device) return;

            // Get a list of all modules
            var modules = DeviceHelper.GetModules(deviceGraph, device, false);

            // Read defined min and max temperatures.
            var temperatureMin = device.Properties.GetKeyValue("TemperatureMin") as string;
            // The parse results are discarded, so these lines only throw FormatException or
            // OverflowException on a non-numeric value. The range actually used comes from
            // CheckArticleTemperature.
            if (!String.IsNullOrEmpty(temperatureMin))
            {
                int.Parse(temperatureMin);
            }
            var temperatureMax = device.Properties.GetKeyValue("TemperatureMax") as string;
            if (!String.IsNullOrEmpty(temperatureMax))
            {
                int.Parse(temperatureMax);
            }

            // Check each module, if there is selected a module, that does not support the temperature range
            foreach (var module in modules.Where(module => !CalculationHelper.CheckArticleTemperature(module.Mlfb, device, ProductService)))
            {
                ConstraintViolations.Add(new RuleConstraintViolation(device, this)
                {
                    InvolvedObjects = new object[] { module.Mlfb }
                });

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
                return;
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "S7_1200");
        }
    }
}
