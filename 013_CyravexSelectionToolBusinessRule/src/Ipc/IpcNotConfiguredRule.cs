/*
 * Info rule that reports each IPC device whose first module has not been marked by an MlfbChanged
 * property, and passes the device name along. All the work happens in OnDeviceSelected, behind the
 * BaseDeviceRuleIpc gate.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class IpcNotConfiguredRule : BaseDeviceRuleIpc, IAcknowledgebalRule
    {
        public IpcNotConfiguredRule()
        {
            RuleType = RuleTypes.Info;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var module = DeviceHelper.GetModules(deviceGraph, device).FirstOrDefault();
            if (null == module) return;
            
            var mlfbChanged = module.Properties.GetKeyValue("MlfbChanged") as string;

            // Ordinal string comparison with "True": a null value, a non-string value, "False" or
            // lower-case "true" all raise the message.
            if (bool.TrueString != mlfbChanged)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] {device.Name}
                });
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;
            return IterateDevices(device => DeviceTypes.Ipc.GetAll().Contains(device.DeviceTypeId));
        }
    }
}
