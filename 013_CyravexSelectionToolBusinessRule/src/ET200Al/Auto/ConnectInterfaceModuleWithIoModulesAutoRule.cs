/*
 * For every ET200_AL device that has at least two racks and a plugged module in the
 * "Interfacemodule" article group, the rule records up to two missing connections from that
 * interface module. One goes to the module in the slot after the interface module, with sub ids
 * "1"/"0". The other goes to the module in slot 0 of the second rack, with sub ids "0"/"0". Then()
 * creates each recorded connection, flags it AutoGenerate and adds it to the global solution
 * graph, then replaces the device subgraph once. It ends by inserting its RulePassedFact.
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
	public class ConnectInterfaceModuleWithIoModulesAutoRule : BaseDeviceAutoRule
	{
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			if (null == deviceGraph) return;

			Device device = GetDevice(deviceGraph);
			if (null == device) return;

			List<Rack> racks = DeviceHelper.GetRacks(deviceGraph, device).ToList();
			// Count < 2 already covers the empty case. A single rack leaves nothing to link, and
			// racks[1] below relies on a second rack being present.
			if (!racks.Any() || racks.Count < 2) return;

			Module interfacemodule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService).FirstOrDefault();
			if (null == interfacemodule) return;

			List<Connection> connections = ConnectionHelper.GetConnections(deviceGraph, interfacemodule).ToList();
			// Exactly two connections counts as fully wired. Any other count (0, 1, 3 or more)
			// goes on to check which targets are missing.
			if (connections.Count == 2) return;

			// Only the first incoming slot of the interface module is used. It is treated as the
			// interface module's position in the first rack.
			Slot slotInterfaceModuleFirstRack = ModuleHelper.GetSlotsIncomming(deviceGraph, interfacemodule).FirstOrDefault();
			Slot successorSloTotInterfaceModuleFirstRack = SlotHelper.GetSuccessorSlot(deviceGraph, slotInterfaceModuleFirstRack);
			Module successorModule = SlotHelper.GetModule(deviceGraph, successorSloTotInterfaceModuleFirstRack);

			Rack secondRack = racks[1];
			Slot firstSlotOfSecondRack = RackHelper.GetSlot(deviceGraph, secondRack, 0);
			Module firstModuleInSecondRack = SlotHelper.GetModule(deviceGraph, firstSlotOfSecondRack);

			// A target counts as already connected only when some connection points to a Module
			// with the same Id. The array order (graph, device, interface module, target, sub
			// source id, sub target id) is what Then() reads back by index.
			if (null != successorModule && !connections.Any(connection => connection.Target is Module && ((Module)connection.Target).Id == successorModule.Id))
				WhenResults.Add(new RuleConstraint(new object[] {deviceGraph, device, interfacemodule, successorModule, "1", "0"}, this));

			if (null != firstModuleInSecondRack && !connections.Any(connection => connection.Target is Module && ((Module)connection.Target).Id == firstModuleInSecondRack.Id))
				WhenResults.Add(new RuleConstraint(new object[] {deviceGraph, device, interfacemodule, firstModuleInSecondRack, "0", "0"}, this));
		}

		public override void Then()
		{
			base.Then();

			var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

			// Graph, device and interface module come from the first result only. The target
			// module and both sub ids are read from each result in turn.
			var whenResults = GetWhenResultObjects<object[]>().ToList();
			if (whenResults.Any())
			{
				var whenObjects = whenResults.First();
				// Any other array length skips straight to inserting the passed fact.
				if (whenObjects.Length == 6)
				{
					var deviceGraph = whenObjects[0] as ISolutionGraph;
					var device = whenObjects[1] as Device;
					var interfacemodule = whenObjects[2] as Module;
					var successorModules = whenResults.Select(a => a[3] as Module).ToList();

					for (var i = 0; i < successorModules.Count; i++)
					{
						var successorModule = successorModules[i];
						var subSourceId = whenResults[i][4].ToString();
						var subTargetId = whenResults[i][5].ToString();
						// A null or empty value inserts the passed fact and returns at once.
						// ReplaceDeviceSubGraph is then skipped for this run, even if earlier
						// iterations already added connections.
						if (null == deviceGraph || null == device || null == interfacemodule || null == successorModule || string.IsNullOrEmpty(subSourceId) || string.IsNullOrEmpty(subTargetId))
						{
							FactLocator.Insert(new RulePassedFact<ConnectInterfaceModuleWithIoModulesAutoRule>(), this);
							return;
						}

						// Example: the successor-module result gives source "1", target "0"; the
						// second-rack result gives "0", "0".
						var connection = SolutionFactory.CreateEt200AlConnection(subSourceId,subTargetId);
						connection.SetBooleanProperty("AutoGenerate", true);
						ConnectionHelper.Add(solutionGraph, connection, interfacemodule, successorModule);
					}

					// Runs once after all connections are added, so the device subgraph reflects
					// every new link.
					RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
				}
			}

			FactLocator.Insert(new RulePassedFact<ConnectInterfaceModuleWithIoModulesAutoRule>(), this);
		}

		public override bool When()
		{
			if (!base.When()) return false;
			return IterateDevices(d => "ET200_AL" == d.DeviceTypeId);
		}
	}
}
