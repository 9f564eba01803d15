/*
 * Makes sure each selected SIPLUS_HCS3200 device has a rack. When selects devices with that type
 * id, and OnDeviceSelected queues each device graph. For a device without racks, Then creates a
 * rack in the global solution graph, named after the first rack product found for the device type,
 * gives it the single slot "0", and replaces the device subgraph. Devices that already have racks
 * are left as they are, even if those racks have no slots. A RackExistsFact and a passed fact are
 * always inserted at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Business.SelectionTool.Specific;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS3200.Auto
{
	public class NotExistsRackAutoRule : PureBaseDeviceRule
	{
		/// <summary>
		/// Default count for CreateSlotNames, so a new rack gets exactly one slot.
		/// </summary>
		private const int DefaultSlotQuantity = 1;

		/// <summary>
		/// Initializes a new instance of the NotExistsRackAutoRule class.
		/// </summary>
		public NotExistsRackAutoRule()
		{
			RuleType = "Auto";
		}

		private Rack CreateNewRack(ISolutionGraph solutionGraph, Device device)
		{
			// Takes the first rack product listed for the device type. If there is none,
			// FirstOrDefault gives null, and that null is passed on to CreateRack.
			var rackMlfb = Mlfbs.GetRacksForDeviceType(device.DeviceTypeId, ProductService).FirstOrDefault();
			var rack = solutionGraph.CreateRack(device, rackMlfb);
			// The new rack is neither ordered nor counted, and its "RackLength" property is set to
			// "Auto".
			rack.ProposedOrderQuantity = 0;
			rack.IsOrder = false;
			rack.Properties.Add("RackLength", "Auto");

			return rack;
		}

		/// <summary>
		/// Yields "0", "1", … up to quantity − 1. With the default of 1 it yields only "0"; a
		/// quantity of 0 or less yields nothing.
		/// </summary>
		private static IEnumerable<string> CreateSlotNames(int quantity = DefaultSlotQuantity)
		{
			for (var i = 0; i < quantity; i++)
			{
				yield return $"{i:d}";
			}
		}

		/// <summary>
		/// A rack that already has slots keeps them unchanged.
		/// </summary>
		private static void CreateSlots(ISolutionGraph solutionGraph, Rack rack)
		{
			var slots = solutionGraph.GetSlots(rack).ToList();

			if (slots.Any())
			{
				return;
			}

			solutionGraph.CreateSlots(rack, CreateSlotNames());
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			WhenResults.Add(new RuleConstraintViolation
			{
				Object = deviceGraph,
				Rule = this
			});
		}

		public override void Then()
		{
			base.Then();

			var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
			if (solutionGraph == null)
			{
				throw new NullReferenceException("solutionGraph");
			}

			foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
			{
				var device = GetDevice(deviceGraph);

				var racks = deviceGraph.GetRacks(device).ToList();
				if (!racks.Any())
				{
					var rack = CreateNewRack(solutionGraph, device);
					CreateSlots(solutionGraph, rack);
					racks.Add(rack);

					RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
				}
			}
			// Inserted after the loop, so the facts appear even when every device already had a
			// rack.
			FactLocator.Insert(new RackExistsFact(), this);
			FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
		}

		public override bool When()
		{
			if (!base.When())
				return false;

			return IterateDevices(d => "SIPLUS_HCS3200" == d.DeviceTypeId);
		}
	}
}
