/*
 * Runs the inherited DC 24 V network-interface rule for ScalanceXR300WG devices once both WG rack
 * rules are done, then marks itself done.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXR300WG.Auto
{
    public class CreateDc24VoltNetworkInterfaceAutoRule : BaseSwitchDc24VoltNetworkInterfaceAutoRule
    {
        public override void Then()
        {
            base.Then();

            this.MarkAsDone<CreateDc24VoltNetworkInterfaceAutoRule>();
        }

        public override bool When()
        {
            var last = this.IsDone<NotExistsRackAutoRule>();
            if (last == false)
                return false;
            last = this.IsDone<SetRackInfoAutoRule>();
            if (last == false)
                return false;

            if (base.When()) 
            {
                this.IterateDevices( device=> device.DeviceTypeId == "ScalanceXR300WG");
            }
            // Returns true even when base.When fails or no device matches, so Then runs as soon as
            // both rack rules are done.
            return true;
        }
    }
}
