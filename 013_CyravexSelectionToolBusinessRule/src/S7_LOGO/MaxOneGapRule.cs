using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
	/// <summary>
	/// Es darf maximal eine Modulaufnahme ohne Modul bestueckt sein.
	/// </summary>
	/// <remarks>
	/// Typ: Fehler
	/// </remarks>
	public class MaxOneGapRule : BaseDeviceRuleS7Logo
	{
		
		/// <summary>
		/// Initializes a new instance of the <see cref="MaxOneGapRule"/> class.
		/// </summary>
		public MaxOneGapRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			if (null == device) return;
			var rackOfDevice = deviceGraph.GetRacks(device).FirstOrDefault();  
			if (null == rackOfDevice) return;

			var count = 0;
			// The slots are sorted by their position in the rack, so the loop walks them from left
			// to right.
			var slots = deviceGraph.GetSlots(rackOfDevice).OrderBy(s => s.SlotPositionInRack).ToList();
			Slot gapSlot = null;

			//Starting at 1 because 0 is filled with the logic module
			for (var i = 1; i < slots.Count; i++)
			{
				var articleCount = SlotHelper.GetArticles(deviceGraph, slots[i], false, false).Count();
                // The error only fires when a module follows at least two empty slots; for
                // example, [logic, empty, empty, module] fails, while trailing empty slots never
                // fail.
                if(articleCount > 0 && count > 1)
				{
					// The last empty slot seen before the module is the one highlighted.
					ConstraintViolations.Add(new RuleConstraintViolation
					{
						Parent = device,
						Object = gapSlot,
						Rule = this
					});
					FactLocator.Retract(device);
					FactLocator.Retract(deviceGraph);
					break;
				}
				else if(articleCount == 0)
				{
					count++;
					gapSlot = slots[i];
				}
			}
		}

		public override bool When()
		{
			if (!base.When()) { return false; }

		    return IterateDevices(d => "LOGO" == d.DeviceTypeId);
		}
	}
}
