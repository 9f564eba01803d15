/*
 * A warning rule for two panel IPC device types. When runs the base check and then returns what
 * IterateDevices gives for devices of those types. OnDeviceSelected records each device graph it
 * receives as a when-result. Then looks up the device in each recorded graph and adds one
 * violation for every device that has any rack.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class PreassembledConfigurationNotDeliveredRule : PureBaseDeviceRule
    {
        public PreassembledConfigurationNotDeliveredRule()
        {
            RuleType = RuleTypes.Warning;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            foreach (var solutionGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(solutionGraph);

                // One rack is enough to raise the warning; a device with no racks raises nothing.
                if (DeviceHelper.GetRacks(solutionGraph, device, false).Any())
                {
                    ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => DeviceTypes.Ipc.PanelIpc477DPro == d.DeviceTypeId || DeviceTypes.Ipc.IndustrialFlatPanelWide == d.DeviceTypeId);
        }
    }
}
