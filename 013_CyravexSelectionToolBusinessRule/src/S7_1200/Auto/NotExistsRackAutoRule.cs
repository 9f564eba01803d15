/*
 * Gives S7_1200 devices a rack with slots. During matching, OnDeviceSelected fills any rack that
 * has no slots and replaces the device subgraph if slots were created. It queues only device
 * graphs that have no racks at all. Then creates a rack and its slots in the global solution graph
 * for each queued device graph. It replaces the device subgraph only when slots were created, and
 * finally inserts its passed fact.
 */
using System;
using System.Linq;

using Cyravex.SelectionTool.Business.Rules.Base;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

using Cyravex.SelectionTool.Business.Rules.Facts;

using Cyravex.Business.SelectionTool.Specific.Controller.S71200;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200.Auto
{
	public class NotExistsRackAutoRule : BaseDeviceAutoRule
	{
		public NotExistsRackAutoRule()
		{
			RuleType = "Auto";
		}

		public override bool When()
		{
			if (base.When() == false)
			{
				return false;
			}

			return IterateDevices(d => "S7_1200" == d.DeviceTypeId);
		}

		public override void Then()
		{
			base.Then();

			var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

			foreach (ISolutionGraph deviceGraph in GetWhenResultObjects<ISolutionGraph>())
			{
                var device = GetDevice(deviceGraph);

                var rack = S71200Helper.CreateRack(solutionGraph, device);

                var slots = S71200Helper.CreateSlots(ProductService, solutionGraph, rack);

                // If no slots were created for the new rack, the subgraph replacement is skipped
                // for this device.
                if (slots.Any() == false)
                {
                    continue;
                }
                
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);                
			}

			FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			
		    // The list is materialised so the racks can be both enumerated and tested for
		    // emptiness below.
		    var racks = deviceGraph.GetRacks(device).ToList();

		    var rackWillChange = false;

		    foreach (var rack in racks)
		    {
		        var slots = deviceGraph.GetSlots(rack).ToList();

		        // Racks that already have slots are left as they are.
		        if (slots.Any())
		        {
                    continue;
		        }
                
                var createdSlots = S71200Helper.CreateSlots(ProductService, SolutionGraph, rack);
                
		        if(createdSlots.Any())
                {
				    rackWillChange = true;
                }
		    }

			if (rackWillChange)
			{
				RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
			}

            // Only devices without any rack reach Then. Racks that merely lacked slots were
            // handled above.
            if (racks.Any() == false)
            {
                WhenResults.Add(new RuleConstraint
                {
                    Object = deviceGraph,
                    Rule = this
                });
            }
            
		}
	}
}
