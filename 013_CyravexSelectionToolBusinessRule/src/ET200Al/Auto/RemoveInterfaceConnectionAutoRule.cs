/*
 * Removes connections from an ET200_AL device's interface module whose target is gone or in an
 * unexpected slot. A target is kept when it is not an Article, has no slot, sits in slot 1 of a
 * "Central" rack, or sits in slot 0 of an "Extension" rack. Every other Article target, including
 * one no longer present in the device graph, is queued for deletion. Then() removes the queued
 * connections from the global solution graph, replaces the device subgraph, and inserts its
 * RulePassedFact.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al.Auto
{
	public class RemoveInterfaceConnectionAutoRule : BaseDeviceAutoRule
	{
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			if (null == deviceGraph) return;

			Device device = GetDevice(deviceGraph);
			if (null == device) return;

			Module interfacemodule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService).FirstOrDefault();
			if (null == interfacemodule) return;

			List<Connection> connections = ConnectionHelper.GetConnections(deviceGraph, interfacemodule).ToList();
			List<Connection> connectionsToDelete = new List<Connection>();
			foreach (Connection connection in connections)
			{
				Article artcileTarget = connection.Target as Article;
				// Connections to anything other than an Article are never touched.
				if (null == artcileTarget) continue;
				// A target missing from the device graph is a dangling connection. It is deleted
				// without a slot lookup.
				if (!deviceGraph.ExistsIdentifiable(artcileTarget))
				{
					connectionsToDelete.Add(connection);
					continue;
				}
				var slot = ArticleHelper.GetSlot(deviceGraph, artcileTarget);
				// A target without a slot is kept.
				if(null == slot) continue;
				var rack = SlotHelper.GetRack(deviceGraph, slot);
				// A slot with no rack ends the method. Connections collected so far are then not
				// recorded either.
				if (null == rack) return;
				// Example: a target at position 1 of a "Central" rack or position 0 of an
				// "Extension" rack stays. Position 2 of a "Central" rack is deleted.
				if (slot.SlotPositionInRack == 1 && rack.RackType == "Central") continue;
				if (slot.SlotPositionInRack == 0 && rack.RackType == "Extension") continue;
				connectionsToDelete.Add(connection);
			}

			if (connectionsToDelete.Any())
				WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, connectionsToDelete }, this));
		}

		public override void Then()
		{
			base.Then();

			var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

				foreach (var whenObjects in GetWhenResultObjects<object[]>())
				{
					if (whenObjects.Length == 3)
					{
						var deviceGraph = whenObjects[0] as ISolutionGraph;
						var device = whenObjects[1] as Device;
						var connections = whenObjects[2] as IList<Connection>;

						if (null != deviceGraph && null != device && null != connections)
						{
							// Removal happens in the global graph before the device subgraph is
							// replaced.
							ConnectionHelper.Remove(solutionGraph, connections.ToArray());
							RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
						}
					}
				}


			FactLocator.Insert(new RulePassedFact<RemoveInterfaceConnectionAutoRule>(), this);
		}

		public override bool When()
		{
			if (!base.When()) return false;
			return IterateDevices(d => "ET200_AL" == d.DeviceTypeId);
		}
	}
}
