/*
 * Reports paired slots on ComfortPanelPro racks that both hold a module. A rack's
 * "ControlElementsDependenceSlotIndex" product property gives how many slots, counted from the
 * front, are tied to their mirror slot counted from the back. For each such pair where both slots
 * hold a module and neither module is an emergency stop switch, Then records a violation naming
 * both slot positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Attributes;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ComfortPanelPro {
	public class ModulesInConnectedSlotsRule : PureBaseDeviceRule {
		public ModulesInConnectedSlotsRule() {
			RuleType = "Error";
		}

		private int GetConnectedSlotIndex(Cyravex.Business.Model.IArticle rack) {
			return ProductService.GetArticlePropertyValue(rack.Mlfb, "ControlElementsDependenceSlotIndex").AsInt();
		}
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
			WhenResults.Add(new RuleConstraint(deviceGraph, this));
		}

		#region Implementation of RsThenPart

		public override void Then() {
			var solutionGraphs = GetWhenResultObjects<ISolutionGraph>();

			foreach (var solutionGraph in solutionGraphs) {
				var device = GetDevice(solutionGraph);

				foreach (var rack in solutionGraph.GetRacks(device)) {
					var slots = solutionGraph.GetSlots(rack).ToList();
					if (!slots.Any())
						continue;

					int connectedSlotIndex = GetConnectedSlotIndex(rack);
					// An index of 0 leaves no pairs to check, so the rack is skipped.
					if (connectedSlotIndex == 0)
						continue;

					for (int i = 0; i < connectedSlotIndex; i++) {
						var slotAndModule = GetSlotAndModule(slots, i, solutionGraph);

						if (null == slotAndModule)
							continue;

						// This is the mirror position: with 8 slots, index 0 pairs with 7 and
						// index 1 pairs with 6.
						var oppositSlotIndex = slots.Count - 1 - i;

						var oppositeSlotAndModule = GetSlotAndModule(slots, oppositSlotIndex, solutionGraph);

						if (null == oppositeSlotAndModule)
							continue;

						// An emergency stop switch on either side exempts the pair.
						if (this.ProductService.IsMemberOfArticleGroup(slotAndModule.Item2.Mlfb, "EmergencyStopSwitch") ||
							this.ProductService.IsMemberOfArticleGroup(oppositeSlotAndModule.Item2.Mlfb, "EmergencyStopSwitch"))
							continue;

						ConstraintViolations.Add(new RuleConstraintViolation {
							Object = device,
							Rule = this,
							InvolvedObjects = new object[] {slotAndModule.Item1.SlotPositionInRack, oppositeSlotAndModule.Item1.SlotPositionInRack}
						});
					}
				}


			}
		}

		/// <summary>
		/// Returns null when the index is out of range, when the slot is null, or when the slot
		/// holds no module, so callers skip empty or missing slots instead of failing.
		/// </summary>
		private static Tuple<Slot, Module> GetSlotAndModule(IReadOnlyList<Slot> slots, int slotIndex, ISolutionGraph deviceGraph) {
			if (slotIndex < 0 || slots.Count <= slotIndex)
				return null;

			var slot = slots[slotIndex];
			if (slot == null)
				return null;

			var module = deviceGraph.GetModule(slot);
			if (module == null)
				return null;
			return new Tuple<Slot, Module>(slot, module);
		}


		#endregion Implementation of RsThenPart

		#region Implementation of RuleBase

		public override bool When() {
			if (!base.When()) {
				return (false);
			}

			return IterateDevices(d => ("ComfortPanelPro" == d.DeviceTypeId));
		}


		#endregion Implementation of RuleBase
	}
}
