/*
 * Makes sure each selected ET200_ECO device has a rack with at least one slot. When picks devices
 * whose type id is "ET200_ECO", and OnDeviceSelected queues each device graph as a constraint.
 * Then reads those graphs back. It creates a one-slot rack for a device without racks, or adds a
 * slot to any existing rack that has none, and replaces the device subgraph only when something
 * changed. A RackExistsFact and a passed fact are inserted at the end even if no device needed a
 * change.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Specific.IoSystems.eco;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECO.Auto
{
	/// <summary>
	/// Rule to sets a new <see cref="Rack" /> to an ET200_ECO device, if no rack exists.
	/// </summary>
	public class NotExistsRackAutoRule : BaseDeviceAutoRule
	{
		/// <summary>
		/// Number of slot names requested from Helper.CreateSlotNames when a rack without slots is
		/// filled.
		/// </summary>
		private const int SlotCount = 1;

		public override bool When()
		{
			if (!base.When())
				return false;

			return IterateDevices(d => "ET200_ECO" == d.DeviceTypeId);
		}

		public override void Then()
		{
			base.Then();

			// New racks and slots are created in this global graph, not in the per-device graphs
			// read in the loop below.
			var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
			if (solutionGraph == null)
			{
				throw new NullReferenceException("solutionGraph");
			}

			foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
			{
				Device device = GetDevice(deviceGraph);

				var racks = deviceGraph.GetRacks(device).ToList();
				if (!racks.Any())
				{
					// CreateNewRack has already given the new rack its slots.
					racks.Add(CreateNewRack(solutionGraph, device, SlotCount));

					RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
				}
				else
				{
					// Collects changes over all racks, so the subgraph is replaced once and only
					// if some rack actually got slots.
					var hasRackBeenChanged = false;
					foreach (var rack in racks)
					{
						if (CreateSlots(solutionGraph, rack))
						{
							hasRackBeenChanged = true;
						}
					}
					if (hasRackBeenChanged)
					{
						RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
					}
				}
			}
			FactLocator.Insert(new RackExistsFact(), this);
			FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			WhenResults.Add(new RuleConstraint
			{
				Object = deviceGraph,
				Rule = this
			});
		}

		private Rack CreateNewRack(ISolutionGraph solutionGraph, Device device, int slotCount)
		{
			var rack = solutionGraph.CreateRack(device, "ET-200eco-Rack");
			// A rack created here starts with a proposed order quantity of zero.
			rack.ProposedOrderQuantity = 0;

			CreateSlots(solutionGraph, rack);

			return rack;
		}

		/// <summary>
		/// Returns true only when the rack had no slots and CreateSlots returned at least one. A
		/// rack that already has slots is left untouched and yields false.
		/// </summary>
		private bool CreateSlots(ISolutionGraph solutionGraph, Rack rack)
		{
			var slots = solutionGraph.GetSlots(rack).ToList();

			if (slots.Any())
			{
				return false;
			}

			return solutionGraph.CreateSlots(rack, Helper.CreateSlotNames(SlotCount)).Any();
		}
	}
}
