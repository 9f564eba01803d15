/*
 * Reports an error when a module's "SlotCount" article property is larger than the number of slots
 * it holds and the extra slots would fall on another module. The missing slots are probed by
 * walking successor slots from the highest held position. The first occupied slot adds a violation
 * with the required count and stops the whole check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
	public class ModuleNotEnoughSlotsRule : BaseDeviceRuleS7400
	{
		public ModuleNotEnoughSlotsRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			Device device = GetDevice(deviceGraph);
			// Modules without a "SlotCount" value are left out, so AsInt below only runs on
			// modules that have one.
			List<Module> pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Where(mod => !ProductService.GetArticlePropertyValue(mod.Mlfb, "SlotCount").IsNull).ToList ();

			if (!pluggedModules.Any ())
				return;

			foreach (Module module in pluggedModules) 
			{
				int numberSlots = ProductService.GetArticlePropertyValue (module.Mlfb, "SlotCount").AsInt ();

				if (numberSlots == 1)
					continue;

				List<Slot> slots = ArticleHelper.GetSlots (deviceGraph, module).OrderBy (sl => sl.SlotPositionInRack).ToList();

				if (slots.Count () == numberSlots)
					continue;

				int i = slots.Count();
				int lastPosition = slots.Max (slo => slo.SlotPositionInRack);
				Slot lastSlot = slots.FirstOrDefault (slo => slo.SlotPositionInRack == lastPosition);

				// Example: SlotCount 3 with one held slot at position 4 walks up to two
				// successors. An occupied successor raises the error, and a null successor ends
				// the walk without a violation.
				for (; i < numberSlots; i++) 
				{
					Slot successorSlot = SlotHelper.GetSuccessorSlot (deviceGraph, lastSlot);
					if (successorSlot == null)
						break;
					
					Module pluggedModule = SlotHelper.GetModule (deviceGraph, successorSlot);
					
					if (null != pluggedModule) 
					{
						ConstraintViolations.Add (new RuleConstraintViolation () 
							{
								Object = device,
								Rule = this,
								InvolvedObjects = new object[] { numberSlots }
							});

						FactLocator.Retract (device);
						FactLocator.Retract (deviceGraph);
						return;
					}

					lastSlot = successorSlot;
				}
			}
		}

		public override bool When ()
		{
			return base.When () && IterateDevices (d => "S7_400" == d.DeviceTypeId);
		}
	}
}
