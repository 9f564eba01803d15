/*
 * Warning rule that flags a device when any of its modules is not plugged into a slot. The check
 * runs in OnDeviceSelected.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    public class BaseUnpluggedModulesInDeviceRule : BaseDeviceRule
    {
        public BaseUnpluggedModulesInDeviceRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var thisDevice = GetDevice(deviceGraph);

            // A graph without a device is skipped.
            if (null == thisDevice)
            {
                return;
            }

            // One violation per device, however many modules are unplugged.
            if (DeviceHelper.GetModulesNotPlugged(deviceGraph, thisDevice).Any())
            {
                ConstraintViolations.Add(new RuleConstraintViolation(thisDevice, this));
            }
        }
    }
}
