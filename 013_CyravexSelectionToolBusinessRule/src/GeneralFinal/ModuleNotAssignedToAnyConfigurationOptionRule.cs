/*
 * Checks only devices whose boolean "ConfigurationControl" property is set. The modules plugged in
 * the device's racks are taken in order, and the first one for which the solution graph lists no
 * configuration option is named in one warning, together with the device name.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Warns about a device with configuration control ("ConfigurationControl") that holds a
    /// plugged module assigned to no configuration option. The first such module is named.
    /// </summary>
    public class ModuleNotAssignedToAnyConfigurationOptionRule : PureBaseDeviceRule
    {
        public ModuleNotAssignedToAnyConfigurationOptionRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // Modules come from the device graph, but their options are looked up in the full
            // solution graph. A device with no plugged modules yields no warning.
            var module = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device)
                .FirstOrDefault(m => !SolutionGraph.GetConfigurationOptions(m).Any());
            if (null == module)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { device.Name, new TextId(module.Mlfb, TextId.TextTypes.ProductText) }
            });
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => d.GetBooleanPropery("ConfigurationControl"));
        }
    }
}
