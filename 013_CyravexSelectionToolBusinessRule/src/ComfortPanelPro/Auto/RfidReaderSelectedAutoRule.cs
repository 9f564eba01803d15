/*
 * Applies the inherited RFID reader auto rule to ComfortPanelPro devices. When selects devices
 * whose type is listed by GetDeviceTypes, OnDeviceSelected queues each selected graph as a
 * constraint, and Then delegates the work to StepThroughDevicesWithExtensionRacks.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using System.Collections.Generic;
using System.Linq;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Runtime;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ComfortPanelPro.Auto {
	public class RfidReaderSelectedAutoRule : BaseRfidReaderSelectedAutoRule {
		public RfidReaderSelectedAutoRule() {
			RuleType = "Auto";
		}

		public override bool When() {
			if (!base.When()) {
				return false;
			}

			// The filter reuses GetDeviceTypes, so the accepted types are defined in one place.
			return IterateDevices(d => GetDeviceTypes().Contains(d.DeviceTypeId));
		}

		public override void Then()
		{
			StepThroughDevicesWithExtensionRacks();
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			WhenResults.Add(new RuleConstraint(deviceGraph, this));
		}

		/// <summary>Ermittelt die Geraetetypen</summary>
		/// <returns>Liste von Geraetetypen</returns>
		protected override IEnumerable<string> GetDeviceTypes() {
			yield return "ComfortPanelPro";
			yield break;
		}
	}
}
