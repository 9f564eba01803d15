/*
 * Reports an error for an ET200_M device with ActiveBackplaneBus "True" in either of two cases: a
 * slot holds more than one BusModule article, or a slot holds one while the bus module on its left
 * has SlotCount 2 and already covers it. Slots are scanned rack by rack. The first hit records the
 * violation, retracts the device and its graph, and ends the scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.Mlfbs.Et200M;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Et200M;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200M {
	public class TwoBusModulesInActiveBackplaneBusSlotRule : BaseDeviceRuleEt200M {
		public TwoBusModulesInActiveBackplaneBusSlotRule() {
			RuleType = RuleTypes.Error;
		}

		/// <summary>
		/// Returns true only when all of the following hold: the predecessor slot holds a BusModule
		/// article, that module's SlotCount equals 2, its slots include this slot or do not number
		/// exactly two, and it is not this slot's own target.
		/// </summary>
		private bool LeftModuleBusModuleCoversCurrentSlot(ISolutionGraph deviceGraph, Slot slot) { 
			Slot leftSlot = SlotHelper.GetPredecessorSlot(deviceGraph, slot, true);
			if (null == leftSlot) {
				return false;
			}
			Article busModule = SlotHelper.GetArticles(deviceGraph, leftSlot, false, false)
				.FirstOrDefault(a => ProductService.IsMemberOfArticleGroup(a.Mlfb, "BusModule"));
			if (null == busModule) {
				return false;
			}
			ValueWithUnit busModuleSlotCapacity = ProductService.GetArticlePropertyValue(busModule.Mlfb, "SlotCount");
			// A missing SlotCount or any value other than 2 means the left module cannot reach
			// into this slot.
			if (busModuleSlotCapacity.IsNull || busModuleSlotCapacity.NumberValueIsEqual(2) == false) {
				return false;
			}
			IEnumerable<Slot> plugbasedBusModulSlots = ArticleHelper.GetSlots(deviceGraph, busModule);
			// A two-slot module whose two slots both differ from this one does not cover it. If it
			// spans positions 4 and 5 and this is slot 5, the check falls through.
			if (plugbasedBusModulSlots.Count() == 2 && plugbasedBusModulSlots.All(busModuleSlot => busModuleSlot != slot)) {
				return false;
			}
			// When this slot's target is that same bus module, the article here is the left module
			// itself and not a second one, so it is not an overlap.
			if (slot.Target as Accessory == busModule) {
				return false;
			}
			return true;
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
			Device device = GetDevice(deviceGraph);
			if (null == device) {
				return;
			}
			if (device.Properties.GetKeyValue("ActiveBackplaneBus") as string != bool.TrueString) {
				//Just for active backplane bus rules
				return;
			}
			foreach (Rack rack in deviceGraph.GetRacks(device)) {
				foreach (Slot slot in deviceGraph.GetSlots(rack)) {
					IEnumerable<Article> busModules = SlotHelper.GetArticles(deviceGraph, slot, false, false)
						.Where(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "BusModule"));
					if (busModules.Any()) {
						// Either a duplicate within one slot or an overlap from the left neighbour
						// is enough. Count() enumerates the filtered query again.
						if ((busModules.Count() > 1) || LeftModuleBusModuleCoversCurrentSlot(deviceGraph, slot)) {
							ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
							FactLocator.Retract(device);
							FactLocator.Retract(deviceGraph);
							return;
						}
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
