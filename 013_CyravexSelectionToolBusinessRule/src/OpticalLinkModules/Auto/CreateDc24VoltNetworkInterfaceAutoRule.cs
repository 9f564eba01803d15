using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.OpticalLinkModules.Auto
{
    /// <summary>
    /// Creates the DC 24 V network interfaces of optical link modules, handled like the switches
    /// with or without switch racks.
    /// </summary>
    public class CreateDc24VoltNetworkInterfaceAutoRule : BaseSwitchDc24VoltNetworkInterfaceAutoRule
    {
        public override void Then()
        {
            base.Then();

            MarkAsDone<CreateDc24VoltNetworkInterfaceAutoRule>();
        }

        /// <summary>
        /// Always returns true, so the rule is marked done even when no optical link module exists.
        /// </summary>
        public override bool When()
        {
            if (base.When())
            {
                IterateDevices(device => device.DeviceTypeId == "OpticalLinkModules");
            }

            return true;
        }
    }
}
