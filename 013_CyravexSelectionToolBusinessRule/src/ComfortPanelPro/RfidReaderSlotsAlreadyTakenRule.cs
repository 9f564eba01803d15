using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ComfortPanelPro {
	/// <summary>
	///   Prueft ob ein RFID-Serial Adapter an einem ComfortPanel Pro in einer schon belegten Schnittstelle gesteckt ist.
	/// </summary>
	public class RfidReaderSlotsAlreadyTakenRule : BaseRfidReaderSlotsAlreadyTakenRule {
		/// <summary>
		/// ComfortPanelPro is the only type checked for taken RFID interfaces.
		/// </summary>
		protected override IEnumerable<string> GetDeviceTypes() {
			yield return "ComfortPanelPro";
			yield break;
		}
		/// <summary>
		/// Implementation of RuleBase.
		/// </summary>
		public override void Then() {
			// Checking is done per device by walking its extension racks.
			StepThroughDevicesWithExtensionRacks();
		}

		public override bool When() {
			if (!base.When()) {
				return (false);
			}

			return IterateDevices(d => GetDeviceTypes().Contains(d.DeviceTypeId));
		}
	}
}
