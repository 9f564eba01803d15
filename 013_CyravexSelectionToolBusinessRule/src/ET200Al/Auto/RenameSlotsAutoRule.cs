/*
 * OnDeviceSelected records every ET200_AL device, storing its graph, the device and its slots in
 * one object array. The slots are taken rack by rack, sorted by SlotPositionInRack inside each
 * rack. Then gives each slot its index as its name and rebuilds the device subgraph when at least
 * one name changed, then inserts the passed fact on every run.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al.Auto
{
	/// <summary>
	/// Numbers the slots of ET200_AL devices consecutively from "0", rack by rack in slot order,
	/// so the interface module slot is "0" as ModuleInWrongSlotRule expects.
	/// </summary>
	public class RenameSlotsAutoRule : BaseDeviceAutoRule
	{
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			if (null == deviceGraph) return;

			var device = GetDevice(deviceGraph);
			if (null == device) return;

			// The racks come in the order DeviceHelper.GetRacks returns them for the true
			// argument; only the slots within a rack are sorted here.
			var slots = DeviceHelper.GetRacks(deviceGraph, device, true)
				.SelectMany(rack => deviceGraph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack)).ToList();
			// Positions 0, 1 and 2 hold the graph, the device and the slot list, in the order Then
			// reads them back.
			WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, slots }, this));
		}

		public override void Then()
		{
			base.Then();

			var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

			foreach (var whenObjects in GetWhenResultObjects<object[]>())
			{
				var deviceGraph = whenObjects[0] as ISolutionGraph;
				var device = whenObjects[1] as Device;
				var slots = (IList<Slot>) whenObjects[2];

				var changed = false;
				for (var i = 0; i < slots.Count; i++)
				{
					// The invariant culture keeps the names plain digits. For example, slots named
					// "0", "1" and "3" leave the first two alone, rename the third to "2", and set
					// changed.
					var name = i.ToString(CultureInfo.InvariantCulture);
					if (slots[i].Name == name) continue;

					slots[i].Name = name;
					changed = true;
				}

				// The subgraph is rebuilt only when a name changed.
				if (changed)
					RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
			}

			// This is inserted whether or not any slot was renamed.
			FactLocator.Insert(new RulePassedFact<RenameSlotsAutoRule>(), this);
		}

		public override bool When()
		{
			if (!base.When()) return false;
			return IterateDevices(d => "ET200_AL" == d.DeviceTypeId);
		}
	}
}
