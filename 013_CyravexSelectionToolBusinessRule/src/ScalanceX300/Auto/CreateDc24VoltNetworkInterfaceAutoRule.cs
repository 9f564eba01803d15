/*
 * Applies the BaseSwitchDc24VoltNetworkInterfaceAutoRule logic to ScalanceX300 devices, but only
 * after NotExistsRackAutoRule and SetRackInfoAutoRule are marked done. This ordering lets it act
 * on devices whose racks were already added and typed.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX300.Auto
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
            if (!IsDone<NotExistsRackAutoRule>())
            {
                return false;
            }

            if (!IsDone<SetRackInfoAutoRule>())
            {
                return false;
            }

            if (base.When())
            {
                IterateDevices(device => device.DeviceTypeId == "ScalanceX300");
            }

            // Only the two rack prerequisites can make When false. A failing base check still
            // returns true.
            return true;
        }
    }
}
