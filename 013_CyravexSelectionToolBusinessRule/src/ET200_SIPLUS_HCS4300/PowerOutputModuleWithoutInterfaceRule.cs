/*
 * Warns when the first rack of a SIPLUS_HCS4300 device holds a PowerOutputModule but no
 * Interfacemodule. The violation names the device as parent and the first such power output module
 * as the object. Unlike the error rules, this rule retracts nothing.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300
{
    public class PowerOutputModuleWithoutInterfaceRule : PureBaseDeviceRule
    {
        public PowerOutputModuleWithoutInterfaceRule()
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

            // Only the first rack is checked. A device without a rack gets no warning.
            var rack = deviceGraph.GetRacks(device).FirstOrDefault();

            if (null == rack)
            {
                return;
            }

            var pluggedModules = deviceGraph.GetPluggedModules(rack);

            var containsInterfaceModule = pluggedModules.Any(module =>
                ProductService.GetArticleGroupNames(module.Mlfb).Contains("Interfacemodule"));

            var powerOutputModule = pluggedModules.FirstOrDefault(module =>
                ProductService.GetArticleGroupNames(module.Mlfb).Contains("PowerOutputModule"));

            // No warning is given when there is no power output module, or when any interface
            // module is plugged in the same rack.
            if (null == powerOutputModule || containsInterfaceModule)
            {
                return;
            }
            
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Parent = device,
                Object = powerOutputModule,
                Rule = this
            });
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "SIPLUS_HCS4300" == d.DeviceTypeId);
        }
    }
}
