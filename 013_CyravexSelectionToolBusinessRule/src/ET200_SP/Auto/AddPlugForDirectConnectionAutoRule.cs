/*
 * Ensures that each port of one specific direct-connection bus adapter on an ET200_SP device
 * carries a plug. When filters devices by type, and OnDeviceSelected stores each matching device
 * graph as a when-result. Then walks those graphs. For each one it looks up the device's bus
 * adapter accessories and keeps those with a single article number. For every port with no
 * connector it adds a "Plug" connector and a physical connection edge to the global solution
 * graph. A device subgraph is replaced in the global graph only when it received a plug, and this
 * rule's passed fact is inserted at the end either way.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    /// <summary>
    ///   Legt den Bustecker des Bus Adapter anhand seiner Schnittstellen fest.
    /// </summary>
    public class AddPlugForDirectConnectionAutoRule : BaseDeviceAutoRule
    {
        public AddPlugForDirectConnectionAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        // ##################################################
        // #############     Methodes from BaseRule    ######
        // ##################################################

        public override void Then()
        {
            base.Then();

            // New connectors and edges go into the global graph, while ports are read from the
            // per-device graph, so the rule fails at once if the global graph is absent.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == solutionGraph)
            {
                throw new System.NullReferenceException("solutionGraph");
            }

            foreach (var graph in GetWhenResultObjects<ISolutionGraph>())
            {
                //Flags
                bool isChanged = false;

                //Actual device
                var device = GetDevice(graph);
                if (device == null)
                    throw new RuleException(this, "Device is null");
                if (graph == null)
                    throw new RuleException(this, "solutiongraph is null");
                var busAdapters = SolutionProductHelper.GetAccessoriesInDeviceByArticleGroups(device, new List<string> { "BusAdapter", "direct" }, graph, ProductService, null, true)
                    .ToList();

                if (busAdapters.Any())
                {
                    // Only adapters with exactly this article number get plugs; any other bus
                    // adapter returned above is ignored.
                    var busAdapters200 = busAdapters.Where(tm => tm.Mlfb == "6ES7193-6AF00-0AA0");

                    foreach (var busAdapter200 in busAdapters200)
                    {
                        var networkinterfaces = NetworkHelper.GetNetworkInterfaces(graph, busAdapter200);
                        foreach (var networkinterface in networkinterfaces)
                        {
                            var ports = NetworkHelper.GetPorts(graph, networkinterface).ToList();

                            foreach (var port in ports)
                            {
                                // Ports that already have a connector are skipped, so a port gets
                                // a plug only when none is present.
                                if (port.Connector == null)
                                {
                                    var plug = NetworkHelper.AddConnector(solutionGraph, port, "Plug");
                                    var connection = SolutionFactory.CreatePhysicalConnection(plug, plug as Identifiable);
                                    solutionGraph.AddEdge(connection);
                                    isChanged = true;
                                }
                            }
                        }
                    }
                }

                // isChanged is reset for each device graph, so only devices that actually received
                // a plug have their subgraph replaced.
                if (isChanged)
                    RuleHelper.ReplaceDeviceSubGraph(graph, device, this, solutionGraph, FactLocator);
            }

            FactLocator.Insert(new RulePassedFact<AddPlugForDirectConnectionAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When()) return false;
            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint { Object = deviceGraph, Rule = this });
        }
    }
}
