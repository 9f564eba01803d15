/*
 * Adds a connector of kind Plug to each unconnected port of one specific terminal-module article
 * in every matching device. OnDeviceSelected queues the device graph. Then resolves the global
 * solution graph and finds accessories in the device from the Terminalmodule and direct article
 * groups, keeping those with the one article number. It walks their network interfaces and ports,
 * adding a connector plus a physical-connection edge in the solution graph for each free port. The
 * device subgraph is replaced only when a connector was added, and the passed fact is inserted at
 * the end regardless.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto
{
    public class AddPlugForDirectConnectionAutoRule : BaseDeviceAutoRule
    {

        private const string EmptyType = "EmptyType";
        private const string ProfiSafe = "ProfiSafe";

        public AddPlugForDirectConnectionAutoRule()
        {
            RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == solutionGraph)
            {
                throw new System.NullReferenceException(nameof(solutionGraph));
            }

            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var isChanged = false;

                var device = GetDevice(deviceGraph);
                // Here a queued graph without a device is an error rather than being skipped.
                if (null == device)
                {
                    throw new RuleException(this, "missing device");
                }

                var directComponents = SolutionProductHelper.GetAccessoriesInDeviceByArticleGroups(device, new List<string> { "Terminalmodule", "direct" }, deviceGraph, ProductService, null).ToList();

                if (directComponents.Any())
                {
                    foreach(var tm in directComponents.Where(tm => "6ES7194-4AC00-0AA0" == tm.Mlfb))
                    {
                        var networkInterfaces = NetworkHelper.GetNetworkInterfaces(deviceGraph, tm);

                        foreach (var networkInterface in networkInterfaces)
                        {
                            // Materialized before the loop below starts adding connectors.
                            var ports = NetworkHelper.GetPorts(deviceGraph, networkInterface).ToList();

                            foreach (var port in ports)
                            {
                                // Ports that already have a connector are left alone, so a rerun
                                // adds nothing new.
                                if (null == port.Connector)
                                {
                                    var newConnector = NetworkHelper.AddConnector(solutionGraph, port, "Plug");
                                    var pc = SolutionFactory.CreatePhysicalConnection(newConnector, newConnector as Identifiable);
                                    solutionGraph.AddEdge(pc);
                                    isChanged = true;
                                }
                            }
                        }
                    }
                }

                // isChanged stays false when there is no matching terminal module or no free port,
                // so untouched devices keep their subgraph.
                if (isChanged)
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
            }

            FactLocator.Insert(new RulePassedFact<AddPlugForDirectConnectionAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
           WhenResults.Add(new RuleConstraint { Object = deviceGraph, Rule = this });
        }
    }
}
