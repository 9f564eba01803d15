/*
 * Once NotExistsRackAutoRule and SetRackInfoAutoRule are done, this runs the inherited
 * network-interface handling over ScalanceXM400 devices and then marks itself done.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXM400.Auto
{
    public class CreateDc24VoltNetworkInterfaceAutoRule : BaseSwitchDc24VoltNetworkInterfaceAutoRule
    {
        public override void Then()
        {
            base.Then();
            MarkAsDone<CreateDc24VoltNetworkInterfaceAutoRule>();
        }

        public override bool When()
        {
            if (!IsDone<NotExistsRackAutoRule>()) { return false; }
            if (!IsDone<SetRackInfoAutoRule>()) { return false; }
            
            // When base.When is false, the device iteration is skipped, but the method still
            // returns true.
            if (base.When())
                IterateDevices(device => device.DeviceTypeId == "ScalanceXM400");
            return true;
        }
    }
}
