using System;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.Mlfbs.Et200M;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Et200M;

namespace Cyravex.SelectionTool.Business.Rules.Et200M {
	public class NoGapInActiveBackplaneBusRule : BaseDeviceRuleEt200M {
		public NoGapInActiveBackplaneBusRule() {
			RuleType = RuleTypes.Warning;
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
			Device device = GetDevice(deviceGraph);
			//Only for active backplane bus devices
			if (device.Properties.GetKeyValue("ActiveBackplaneBus") as string != bool.TrueString) {
				return;
			}

			foreach (Rack rack in deviceGraph.GetRacks(device)) {
				Slot firstFreeSlot = null;
				// Positions below 3 are skipped; the bus is checked only from slot position 3
				// onward, in rack order.
				foreach (Slot slot in deviceGraph.GetSlots(rack)
					.OrderBy(s => s.SlotPositionInRack)
					.Where(slot => slot.SlotPositionInRack >= 3)) {
					// A slot counts as occupied when it holds any article, of any kind.
					bool slotIsOccupied = SlotHelper.GetArticles(deviceGraph, slot, false, false).Any();
					//Slot is free right now, remember it as free
					if (!slotIsOccupied) {
						// Overwritten on each free slot; once an occupied slot follows any free
						// one, a gap exists.
						firstFreeSlot = slot;
					}
					//If slot is not anymore free and there has been a free slot some slot before, then there is a gap
					if (slotIsOccupied && (null != firstFreeSlot)) {
						// The warning points at the last free slot before the occupied one, and
						// each rack reports at most one gap.
						ConstraintViolations.Add(new RuleConstraintViolation {
							Object = firstFreeSlot,
							Rule = this,
							Parent = device
						});
						break;
					}
				}
			}
		}

		public override bool When() {
			if (!base.When()) {
				return false;
			}
			return IterateDevices((d) => "ET200_M" == d.DeviceTypeId);
		}
	}
}
