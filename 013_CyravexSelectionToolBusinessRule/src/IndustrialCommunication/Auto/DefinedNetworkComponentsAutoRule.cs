/*
 * Gives devices that have no network interface a generated set of interfaces, ports and antennas.
 * OnDeviceSelected records each such device with its graph. Then works on the global solution
 * graph: it adds a module with three interfaces and seven ports, adds five antennas bound to the
 * first two interfaces, and connects antennas to ports interface by interface. Finally it replaces
 * the device subgraph and inserts its passed fact.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialCommunication.Auto
{
    public class DefinedNetworkComponentsAutoRule : BaseDeviceAutoRule
    {
        private Dictionary<NetworkInterface, IEnumerable<Port>> CreateNetworkInterfacesAndPorts()
        {
            return ProductService.GetNetworkInterfacesWithNetworkPorts(null);
        }

        /// <summary>
        /// Adds five antennas to the device in the given graph and pairs each with an interface:
        /// three of the first article number with the first interface found, and two of the second
        /// with the second interface. Throws when either argument is null or the device has no
        /// interface.
        /// </summary>
        private IEnumerable<Tuple<Antenna, NetworkInterface>> GetAntennas(ISolutionGraph solutionGraph, Device device)
        {
            if (solutionGraph == null)
                throw new ArgumentNullException("solutionGraph");

            if (null == device)
                throw new ArgumentNullException("device");

            var networkInterfaces = NetworkHelper.GetNetworkInterfaces(solutionGraph, device).ToList();

            if (!networkInterfaces.Any())
            {
                throw new RuleException(this, "no network interface found.");
            }

            var antennaNetworkinterfaces = new List<Tuple<Antenna, NetworkInterface>>();

            for (int i = 0; i < 3; i++)
            {
                var antenna = new Antenna("6GK5795-6DC00-0AA0");
                solutionGraph.AddArticle(device, antenna);
                antennaNetworkinterfaces.Add(new Tuple<Antenna, NetworkInterface>(antenna, networkInterfaces[0]));
            }

            for (int i = 0; i < 2; i++)
            {
                var antenna = new Antenna("6GK5793-8DJ00-0AA0");
                solutionGraph.AddArticle(device, antenna);
                antennaNetworkinterfaces.Add(new Tuple<Antenna, NetworkInterface>(antenna, networkInterfaces[1]));
            }

            return antennaNetworkinterfaces;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // A null or empty interface list marks the device as needing generated components;
            // devices that already have an interface add nothing.
            var networkInterfaces = NetworkHelper.GetNetworkInterfaces(deviceGraph, device);
            if (networkInterfaces == null || !networkInterfaces.Any())
            {
                this.WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));
            }
        }

        public override bool When()
        {
            return false;
        }

        /// <summary>
        /// Builds the interface layout on the given graph: one module attached to the device and
        /// three Profinet interfaces with indexes 0 to 2, each linked to the module.
        /// </summary>
        private void TestCreateInterfaceAndPorts(ISolutionGraph solutionGraph, Device device)
        {
            if (solutionGraph == null)
                throw new ArgumentNullException("solutionGraph");

            if (null == device)
                throw new ArgumentNullException("device");

            var module = SolutionFactory.CreateModule("6GK5788-2GD00-0AB0");
            solutionGraph.AddArticle(device, module);

            var interface1 = SolutionFactory.CreateNetworkInterface("Interface1", "Profinet", 0, false);
            var interface2 = SolutionFactory.CreateNetworkInterface("Interface2", "Profinet", 1, false);
            var interface3 = SolutionFactory.CreateNetworkInterface("Interface3", "Profinet", 2, false);

            solutionGraph.AddNode(interface1);
            solutionGraph.AddNode(interface2);
            solutionGraph.AddNode(interface3);

            solutionGraph.AddEdge(SolutionFactory.CreateIdentifiableAssociation(module, interface1));
            solutionGraph.AddEdge(SolutionFactory.CreateIdentifiableAssociation(module, interface2));
            solutionGraph.AddEdge(SolutionFactory.CreateIdentifiableAssociation(module, interface3));

            // subModuleSlot keeps counting across the loops, so Port_1 to Port_3 on Interface1 get
            // slots 0 to 2, Port_4 to Port_6 on Interface2 get 3 to 5, and Port_7 on Interface3
            // gets 6.
            int subModuleSlot = 0;
            for (int i = 1; i <= 3; i++)
            {
                solutionGraph.AddEdge(SolutionFactory.CreatePort("Port_" + i, interface1, "PlugType_Anntenna", subModuleSlot));
                subModuleSlot++;
            }
            for (int i = 4; i <= 6; i++)
            {
                solutionGraph.AddEdge(SolutionFactory.CreatePort("Port_" + i, interface2, "PlugType_Anntenna", subModuleSlot));
                subModuleSlot++;
            }
            solutionGraph.AddEdge(SolutionFactory.CreatePort("Port_7", interface3, "PlugType_IE_RJ45", subModuleSlot));
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
                throw new NullReferenceException("solutionGraph");

            foreach (object[] whenResult in GetWhenResultObjects<Object[]>())
            {
                if (whenResult.Length == 2)
                {
                    var deviceGraph = whenResult[0] as ISolutionGraph;
                    var device = whenResult[1] as Device;

                    if (deviceGraph != null && null != device)
                    {
                        // The interfaces must exist before GetAntennas runs, because it reads them
                        // from the same graph and throws when none is found.
                        TestCreateInterfaceAndPorts(solutionGraph, device);
                        var antennaNetworkinterfaces = GetAntennas(solutionGraph, device).ToList();

                        foreach (var networkInterface in NetworkHelper.GetNetworkInterfaces(solutionGraph, device).ToList())
                        {
                            // Only antennas paired with this interface are taken; interfaces with
                            // no pairing are skipped.
                            var antennas = antennaNetworkinterfaces.Where(item => item.Item2 == networkInterface).Select(item => item.Item1).ToList();

                            if (antennas.Any())
                            {
                                // Each port takes the first antenna still unused and removes it
                                // from the list. When the list runs out, the remaining ports stay
                                // free, so an interface with three ports but two antennas keeps
                                // one port unconnected.
                                foreach (var port in NetworkHelper.GetPorts(solutionGraph, networkInterface))
                                {
                                    if (!antennas.Any())
                                    {
                                        break;
                                    }

                                    Antenna selectedAntenna = antennas.First();

                                    NetworkHelper.Connect(solutionGraph, port, selectedAntenna);
                                    antennas.Remove(selectedAntenna);
                                }
                            }
                        }

                        // The changes were made on the global graph, which is passed to
                        // ReplaceDeviceSubGraph along with the recorded device graph.
                        RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                    }
                }
            }

            FactLocator.Insert(new RulePassedFact<DefinedNetworkComponentsAutoRule>(), this);
        }
    }
}
