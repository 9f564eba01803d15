/*
 * Limits the number of modules in the "AnalogInputOutput" article group to the
 * "MaxAnalogModulesCount" article property of the first module in the "Cpu" group. The method
 * returns without a violation when the device, its first rack, a Cpu module or the property is
 * missing, or when the property is 0. A module that is in both the "Cpu" and "Module230V" groups
 * raises the allowed count to 4. On a violation, the first analog module is flagged under the
 * device, and the device and its graph are retracted.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
    /// <summary>
    /// The maximum possible count of analog input/output modules may not be exceeded by the LOGO! 12...24 module(s).
    /// </summary>
    public class MaxAnalogModulesWith1224Rule : BaseDeviceRuleS7Logo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxAnalogModulesWith1224Rule"/> class.
        /// </summary>
        public MaxAnalogModulesWith1224Rule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) 
                return;
            var rackOfDevice = deviceGraph.GetRacks(device).FirstOrDefault();
            if (null == rackOfDevice) 
                return;

            var pluggedModules = deviceGraph.GetModulesPluggedInRacks(device);

            var cpuModule = pluggedModules.FirstOrDefault(mod => ProductService.GetArticleGroupNames(mod.Mlfb).Contains("Cpu"));
            if (cpuModule == null) { return; }

            var maxAnalogModulesInformation = ProductService.GetArticlePropertyValue(cpuModule.Mlfb, "MaxAnalogModulesCount");
            if (maxAnalogModulesInformation == null) { return; }
            var maxAnalogModules = maxAnalogModulesInformation.AsInt();

            // A limit of 0 switches the check off rather than forbidding analog modules.
            if (0 == maxAnalogModules) { return; }

            var analogModules = pluggedModules.Where(module => ProductService.GetArticleGroupNames(module.Mlfb).Contains("AnalogInputOutput"));
            // With a limit of 2, two analog modules pass here, but three go on to the 230V check.
            if (analogModules.Count() <= maxAnalogModules) { return; }

            // This exception uses a fixed bound of 4. With a limit of 2 and a Cpu-and-230V module
            // present, 3 or 4 analog modules pass, while 5 still give a violation.
            if (pluggedModules.Any(module => ProductService.GetArticleGroupNames(module.Mlfb).Contains("Cpu") && ProductService.GetArticleGroupNames(module.Mlfb).Contains("Module230V")) && analogModules.Count() <= 4)
                return;

            // The first analog module is the flagged object and the device is its parent, so the
            // violation is tied to a specific module.
            ConstraintViolations.Add(
				new RuleConstraintViolation
				{
					Parent = device,
					Object = analogModules.First(),
					InvolvedObjects = new object[] { maxAnalogModules },
					Rule = this
				});
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When()) { return false; }

            return IterateDevices(d => "LOGO" == d.DeviceTypeId);
        }
    }
}
