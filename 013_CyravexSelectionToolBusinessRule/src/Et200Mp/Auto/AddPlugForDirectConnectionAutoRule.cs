/*
 * Adds a plug connector to each unconnected port of direct-connection interface modules in
 * ET200_MP devices. When runs the base check, iterates the matching devices and marks the rule
 * done. For each device, OnDeviceSelected takes the rack-plugged modules of the "Interfacemodule"
 * group that also belong to the "direct" group and walks their network interfaces and ports.
 * AddConnectionWithConnectorToGraph adds a "Plug" connector and a physical connection edge for
 * each port into the global solution graph. The device subgraph is replaced only when at least one
 * port changed.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto
{
    public class AddPlugForDirectConnectionAutoRule : BaseDeviceAutoRule
    {
        #region Ctor

        public AddPlugForDirectConnectionAutoRule()
        {
            RuleType = "Auto";
        }

        #endregion
        #region Methods

        /// <summary>
        /// Ports that already have a connector are skipped, so a rerun adds nothing twice; e.g.
        /// ports [with, without, without] get two connectors and the method returns true.
        /// </summary>
        static private bool AddConnectionWithConnectorToGraph(IEnumerable<Port> ports, ISolutionGraph solutionGraph)
        {
            var portsChanged = false;


            foreach (var port in ports)
            {
                if (port.Connector == null)
                {
                    var connector = NetworkHelper.AddConnector(solutionGraph, port, "Plug");
                    // Both ends of the new connection are the connector itself.
                    var connection = SolutionFactory.CreatePhysicalConnection(connector, connector as Identifiable);
                    solutionGraph.AddEdge(connection);
                    portsChanged = true;
                }
            }

            return portsChanged;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);

            var device = GetDevice(deviceGraph);
            if (device == null) { return; }


            var modules = SolutionProductHelper
                .GetPluggedModulesInRacksByArticleGroup(
                    device,
                    "Interfacemodule",
                    deviceGraph,
                    ProductService);

            if (modules == null || !modules.Any()) { return; }

            var dpSlaves = modules.Where(
                module =>
                    ProductService.IsMemberOfArticleGroup(module.Mlfb, "direct"));

            if (!dpSlaves.Any()) { return; }

            // New connectors and edges go into this global graph, while deviceGraph is only read.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            if (solutionGraph == null) { throw new System.NullReferenceException("solutionGraph"); }

            var portsChanged = false;

            foreach (var dpSlave in dpSlaves)
            {
                var networkInterfaces = NetworkHelper.GetNetworkInterfaces(deviceGraph, dpSlave);

                var portsPerNetworkInterface =
                    networkInterfaces.Select(networkInterface => NetworkHelper.GetPorts(deviceGraph, networkInterface));

                foreach (var ports in portsPerNetworkInterface)
                {
                    // The |= keeps the flag true once any interface reported a change.
                    portsChanged |= AddConnectionWithConnectorToGraph(ports, solutionGraph);
                }
            }

            if (portsChanged)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            var result = IterateDevices(d => "ET200_MP" == d.DeviceTypeId);

            // The rule is marked done after the iteration, whatever its result.
            this.MarkAsDone<AddPlugForDirectConnectionAutoRule>();

            return result;
        }

        #endregion
    }
}
