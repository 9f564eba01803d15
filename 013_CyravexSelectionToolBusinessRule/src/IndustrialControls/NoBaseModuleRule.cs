using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    /// <summary>
    /// Industrial controls rule, prevents to add any other module than the current measuring or current/voltage measuring modules, without adding the Base Module to the Simocode pro session 
    /// </summary>
    public class NoBaseModuleRule : IndustrialControlsBaseDeviceRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoBaseModuleRule"/> class.
        /// </summary>
        public NoBaseModuleRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Called when a device is selected
        /// </summary>
        /// <param name="deviceGraph">device graph</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
                return;

            var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();

            // A device with no modules in its racks is valid even without a base module.
            if (!modules.Any())
                return;

            // With a base module present, any mix of modules is allowed.
            if (HasBaseModule(device, deviceGraph))
                return;

            // Without a base module, only current measuring and current/voltage measuring modules
            // are allowed; any other module breaks the rule.
            if (modules.All(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "CurrentMeasuring")
                                      || ProductService.IsMemberOfArticleGroup(module.Mlfb, "CurrentVoltageMeasuring")))
                return;

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this
            });
            // The device and graph are retracted so later rules skip the invalid configuration.
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        /// <summary>
        /// Whens this instance.
        /// </summary>
        /// <returns></returns>
        public override bool When()
        {
            if (!base.When())
                return false;

            // Only Simocode pro V devices are checked.
            return IterateDevices(d => d.DeviceTypeId == "SimocodeProV");
        }
    }
}
