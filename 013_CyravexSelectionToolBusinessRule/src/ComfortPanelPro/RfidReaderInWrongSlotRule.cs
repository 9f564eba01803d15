/*
 * Binds the inherited RFID wrong-slot check to ComfortPanelPro. When keeps devices whose type is
 * listed by GetDeviceTypes, OnDeviceSelected queues each device graph, and Then delegates to
 * StepThroughDevicesWithExtensionRacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;


using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.ComfortPanelPro {
	/// <summary>
	///   Prueft ob ein RFID-Serial Adapter an einem ComfortPanel Pro in eine falsche Schnittstelle gesteckt ist.
	/// </summary>
	public class RfidReaderInWrongSlotRule : BaseRfidReaderInWrongSlotRule {
		public override bool When() {
			if (!base.When()) {
				return false;
			}

			return this.IterateDevices(d => GetDeviceTypes().Contains(d.DeviceTypeId));
		}

		public override void Then()
		{
			this.StepThroughDevicesWithExtensionRacks();
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			this.WhenResults.Add(new RuleConstraint(deviceGraph, this));
		}

		#region BaseRfidReaderInWrongSlotRule Members

		/// <summary>
		/// When also uses this list, so a type added here is selected there too.
		/// </summary>
		protected override IEnumerable<string> GetDeviceTypes() {
			yield return "ComfortPanelPro";
			yield break;
		}

		#endregion
	}
}
