/*
 * Applies the inherited check for one RFID adapter per extension rack to ComfortPanelPro devices,
 * as an Error rule. When selects devices whose type is returned by GetDeviceTypes, and Then
 * delegates to StepThroughDevicesWithExtensionRacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;


using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.ComfortPanelPro {
	/// <summary>
	///   Prfuefung ob mehr als ein RFID Serial Adapter in einer Extension Rack ausgewaehlt ist.
	/// </summary>
	public class RfidReaderOnlyOneInExtensionRackSelectedRule : BaseRfidReaderOnlyOneInExtensionRackSelectedRule {
		public RfidReaderOnlyOneInExtensionRackSelectedRule() {
			RuleType = "Error";
		}

		#region Implementation of RuleBaseChildren

		protected override IEnumerable<string> GetDeviceTypes() {
			yield return "ComfortPanelPro";
			yield break;
		}


		#endregion Implementation of RuleBaseChildren

		#region Überschreibungen von BaseRuleBase

		public override void Then() {
			StepThroughDevicesWithExtensionRacks();
		}

		public override bool When() {
			if (!base.When()) {
				return (false);
			}

			// GetDeviceTypes is called inside the lambda, so a new iterator is created for each
			// device tested.
			return IterateDevices(d=>GetDeviceTypes().Contains(d.DeviceTypeId));
		}

		#endregion Überschreibungen von BaseRuleBase
	}
}
