/*
 * Error rule that applies the rack-count check of BaseRackCountExceededRule to PanelIpc477DPro and
 * IndustrialFlatPanelWide devices.
 */
using Cyravex.Business.Model;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class ExtensionUnitsCountExceededRule : BaseRackCountExceededRule
    {
	    public ExtensionUnitsCountExceededRule()
	    {
            RuleType = RuleTypes.Error;
	    }

        /// <summary>
        /// Overrides the base rule's maximum rack count for these two device types.
        /// </summary>
        protected override int MaxRackCount => 2;
        
        public override bool When()
        {
            if (!base.When()) return false;
            return
                IterateDevices(
                    device =>
                        Cyravex.Business.SelectionTool.Model.DeviceTypes.Ipc.PanelIpc477DPro == device.DeviceTypeId || Cyravex.Business.SelectionTool.Model.DeviceTypes.Ipc.IndustrialFlatPanelWide == device.DeviceTypeId);
        }
    }
}
