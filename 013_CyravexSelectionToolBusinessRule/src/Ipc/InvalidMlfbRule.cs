/*
 * Warns about IPC devices whose first module carries an IsInvalidIpcConfiguration property, and
 * keeps that module's proposed order quantity in step with the flag. The check and the violation
 * both happen in OnDeviceSelected, for the device types from DeviceTypes.Ipc.GetAll(), behind the
 * BaseDeviceRuleIpc gate.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class InvalidMlfbRule : BaseDeviceRuleIpc
    {
        public InvalidMlfbRule()
        {
            RuleType = Cyravex.Business.Rules.RuleTypes.Warning;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var module = DeviceHelper.GetModules(deviceGraph, device).FirstOrDefault();
            if(null == module) return;
            
            var invalidIpcConfiguration = module.Properties.GetKeyValue("IsInvalidIpcConfiguration");
            if (invalidIpcConfiguration != null)
            {
                // An invalid module's proposed quantity is set to 0, and the property value is
                // passed along with the warning.
                module.ProposedOrderQuantity = 0;

                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] {invalidIpcConfiguration}
                });
            }
            else
            {
                // Undoes an earlier zeroing once the property is gone: 0 becomes 1, while any
                // other quantity such as 3 is left alone.
                if (module.ProposedOrderQuantity == 0)
                {
                    module.ProposedOrderQuantity = 1;
                }
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;
            return
                IterateDevices(
                    device => DeviceTypes.Ipc.GetAll().Contains(device.DeviceTypeId));
        }
    }
}
