/*
 * Sets AS-Interface running modes, master or slave, on network interfaces that have none. When
 * resolves the interface facts. If any of them lack a running mode, When passes the solution graph
 * and those interfaces on as constraints. Then walks the connected interfaces, reads from the
 * product service whether each one can be master or slave, and picks a mode. A per-network cache
 * of whether a master exists makes only the first master-capable interface on a network the
 * master, unless an interface can only be master. Then ends by inserting a passed fact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.AsInterface.Auto
{
    public class DefaultRunningModeAutoRule : BaseRule
    {
        public DefaultRunningModeAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == solutionGraph)
                throw new RuleException(this, "missing solution graph");

            var networkInterfaces = FactLocator.Resolve<NetworkInterface>(this).ToList();
            if (!networkInterfaces.Any())
            {
                FactLocator.Insert(new RuleConditionCompletedFact<DefaultRunningModeAutoRule>(), this);
                return false;
            }

            var noRunningModeNetworkInterfaces = networkInterfaces.Where(networkPort => String.IsNullOrEmpty(networkPort.RunningMode));

            if (!noRunningModeNetworkInterfaces.Any())
            {
                FactLocator.Insert(new RuleConditionCompletedFact<DefaultRunningModeAutoRule>(), this);
                return false;
            }

            // The condition-completed fact is inserted on each non-throwing path, so the condition
            // counts as completed whether or not the rule fires.
            FactLocator.Insert(new RuleConditionCompletedFact<DefaultRunningModeAutoRule>(), this);
            WhenResults.Add(new RuleConstraint(solutionGraph, this));
            WhenResults.Add(new RuleConstraint(noRunningModeNetworkInterfaces, this));
            return true;
        }


        public override void Then()
        {
            base.Then();
            // The cache is cleared at the start of each run, so master states from an earlier run
            // of Then are not reused.
            ScannedNetworks.Clear();

            var graph = GetWhenResultObjects<ISolutionGraph>().First();
            var networkInterfaces = GetWhenResultObjects<IEnumerable<NetworkInterface>>().First().ToList();

            foreach (var networkInterface in networkInterfaces)
            {
                // Interfaces that are not connected keep an empty running mode.
                if (!NetworkHelper.IsConnected(graph, networkInterface))
                    continue;

                var device = graph.GetParent<Device>(networkInterface);
                if (null == device)
                    throw new RuleException(this, "device not found");

                var article = ArticleHelper.GetArticle(graph, networkInterface);

                RunningModesTuple runningModes;
                // If the article lists a port with this interface's name, the master and slave
                // capabilities come from the product properties, and a missing value counts as
                // false. Otherwise the interface is treated as able to act only as slave.
                if (ProductService.GetNetworkInterfacesWithNetworkPorts(article.Mlfb).Any(art => art.Key.Name == networkInterface.Name))
                {
                    var properties = ProductService.GetNetworkInterfaceProperties(article.Mlfb, networkInterface, device.DeviceTypeId);
                    runningModes = new RunningModesTuple(properties.RunningModeMaster ?? false, properties.RunningModeSlave ?? false);
                }
                else
                {
                    runningModes = new RunningModesTuple(false, true);
                }
                // Master is chosen when the network has no master yet and the interface can be
                // master, or when the interface can only be master. For example, a (true, true)
                // interface on a network without a master becomes Master. The next (true, true)
                // interface on that network becomes Slave. A (true, false) interface is always
                // Master, and a (false, false) interface is left unset.
                if ((!NetworkHasMaster(graph, networkInterface) && runningModes.Master) || (runningModes.Master && !runningModes.Slave))
                {
                    // erste gefundenes Interface mit Fähigkeit, den Bus beherrschen zu können, wird Master
                    networkInterface.RunningMode = RunningModes.AsInterface.Master;

                    // hier mit die Buscontroller rausholen
                    var network = NetworkHelper.GetNetwork(graph, networkInterface);
                    // NetworkHasMaster has already cached this network in the condition above, so
                    // the entry is found and replaced with a true one, and later interfaces on the
                    // network then see a master. For an interface without a network nothing is
                    // cached.
                    var scannedNetwork = ScannedNetworks.FirstOrDefault(t => t.Item1 == network);
                    // nur einmalige Ausführung für ein Netzeerk
                    if (null != scannedNetwork)
                    {
                        ScannedNetworks.Remove(scannedNetwork);
                        ScannedNetworks.Add(new Tuple<Network, bool>(network, true));
                    }
                }
                else if (runningModes.Slave)
                {
                    // nur der erste Fall, dass nur 1 Fähigkeit hat wird auf Slave geschaltet
                    networkInterface.RunningMode = RunningModes.AsInterface.Slave;
                }
            }

            FactLocator.Insert(new RulePassedFact<DefaultRunningModeAutoRule>(), this);
        }

        private bool NetworkHasMaster(ISolutionGraph graph, NetworkInterface networkInterface)
        {
            var network = NetworkHelper.GetNetwork(graph, networkInterface);
            if (null == network)
                return false;

            var scannedNetwork = ScannedNetworks.FirstOrDefault(t => t.Item1 == network);
            if (null == scannedNetwork)
            {
                // The first query for a network scans its connected interfaces for an existing
                // master, and the answer is cached so later calls skip the scan.
                var networkHasMaster = NetworkHelper.GetConnectedNetworkInterfaces(graph, network).Any(np => np.RunningMode == RunningModes.AsInterface.Master);
                scannedNetwork = new Tuple<Network, bool>(network, networkHasMaster);
                ScannedNetworks.Add(scannedNetwork);
            }

            return scannedNetwork.Item2;
        }

        /// <summary>
        /// Each entry pairs a network with whether it has a master. The list is created on first
        /// access.
        /// </summary>
        private IList<Tuple<Network, bool>> _scannedNetworks;

        private IList<Tuple<Network, bool>> ScannedNetworks => _scannedNetworks ?? (_scannedNetworks = new List<Tuple<Network, bool>>());
    }
}
