/*
 * For ET200_AL devices whose interface module has exactly one connection or more than two, every
 * rack that none of those connections reaches is recorded. Then() links the interface module to
 * the lowest-positioned module in each such rack that is not itself an interface module. The new
 * connection's sub source id is the opposite of the first existing connection's. Each added
 * connection triggers its own device subgraph replacement, and the rule finishes by inserting its
 * RulePassedFact.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al.Auto
{
	public class ConnectSecondRackAutoRule : BaseDeviceAutoRule
	{
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			if (null == deviceGraph) return;

			Device device = GetDevice(deviceGraph);
			if (null == device) return;

			var racks = DeviceHelper.GetRacks(deviceGraph, device).ToList();
			if (!racks.Any()) return;

			Module interfacemodule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService).FirstOrDefault();
			if (null == interfacemodule) return;

			var connections = ConnectionHelper.GetConnections(deviceGraph, interfacemodule).ToList();
			// No connections, or exactly two, means there is nothing for this rule to do. Only
			// counts of 1 or 3 and more continue.
			if (!connections.Any() || connections.Count == 2) return;

			foreach (Rack rack in racks)
			{
                // rack1 is the value the lambda below compares against.
                var rack1 = rack;
                // A connection covers this rack when its target's parent Rack is the same rack,
                // compared with ==. Targets that are not Identifiable are ignored.
                var connectionToSecondRack = connections.Where(item => item.Target is Identifiable).FirstOrDefault(item => SolutionGraphExtension.GetParent<Rack>(deviceGraph, item.Target as Identifiable) == rack1);
				if (null == connectionToSecondRack)
					WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, rack, interfacemodule }, this));
			}
		}

		public override void Then()
		{
			base.Then();

			var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
			foreach (var whenObjects in GetWhenResultObjects<object[]>())
			{
                    if (whenObjects.Length == 4)
                    {
                        var deviceGraph = whenObjects[0] as ISolutionGraph;
                        var device = whenObjects[1] as Device;
                        var rack = whenObjects[2] as Rack;
                        var interfaceModule = whenObjects[3] as Module;

                        if (null != deviceGraph && null != device && null != rack && null != interfaceModule)
                        {
                            var newConnection = SolutionFactory.CreateEt200AlConnection(
                                ConnectionHelper.GetConnections(deviceGraph, interfaceModule).First().GetStringPropery("SubSourceId") == "0" ? "1" : "0", "0");
                            newConnection.SetBooleanProperty("AutoGenerate", true);
                            // Modules are sorted by SlotPositionInRack and interface modules are
                            // skipped. With an interface module at position 0 and an IO module at
                            // 1, the module at position 1 is picked.
                            var successorModule = RackHelper.GetPluggedModules(deviceGraph, rack).OrderBy(mod => ArticleHelper.GetSlot(deviceGraph, mod).SlotPositionInRack).FirstOrDefault(mod => !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Interfacemodule"));
                            // A rack with no eligible module gets no connection and no subgraph
                            // replacement.
                            if (null == successorModule) continue;
                            ConnectionHelper.Add(solutionGraph, newConnection, interfaceModule, successorModule);
                            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                        }
                    }
            }

			FactLocator.Insert(new RulePassedFact<ConnectSecondRackAutoRule>(), this);
		}

		public override bool When()
		{
			if (!base.When()) return false;
			return IterateDevices(d => "ET200_AL" == d.DeviceTypeId);
		}
	}
}
