/*
 * Caps the inherited emergency-stop-switch-per-extension-unit check at 2 for ComfortPanelPro
 * devices; When adds the device-type filter after the base conditions pass.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Model;
using Cyravex.Rule;


namespace Cyravex.SelectionTool.Business.Rules.ComfortPanelPro {
	public class TwoEmergencyStopSwitchProExtensionUnitRule : BaseTwoEmergencyStopSwitchProExtensionUnitRule {
		protected override int MaxEmergencyStopSwitchesCount {
			get {
				return 2;
			}
		}

		public override bool When() {
			if (!base.When()) {
				return (false);
			}

			return IterateDevices(d => ("ComfortPanelPro" == d.DeviceTypeId));
		}
	}
}
