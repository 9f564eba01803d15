/*
 * Joins network interfaces that are linked by cables added in the current change-tracking
 * transaction. Then reads the recorded add operations and keeps the cables placed in the
 * NetworkArticle container. It maps each cable's ports to real network interfaces and passes them
 * to Connect. Connect either creates a new network for two unconnected interfaces or attaches the
 * free interface to the network its partner already uses, then applies networking defaults. When
 * marks the rule done as soon as the base check passes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.ComponentModel;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Transaction;

namespace Cyravex.SelectionTool.Business.Rules.GeneralInitial
{
    public class CreateNetworkForCableAutoRule : BaseRule
    {
        public CreateNetworkForCableAutoRule()
        {
            RuleType = "Auto";
        }

        private void Connect(List<NetworkInterface> networkInterfaces, ITransmissionMedium cable)
        {
            // left is the first interface not yet on a network, and right is the first other one;
            // e.g. interfaces A (free) and B (on network N) give left A and right B, so A joins N.
            var left = networkInterfaces.FirstOrDefault(n => !NetworkHelper.IsConnected(SolutionGraph, n));
            var right = networkInterfaces.FirstOrDefault(n => n != left);
            if (left == null || right == null)
            {
                return;
            }

            var network = NetworkHelper.GetNetwork(SolutionGraph, right);
            if (null == network)
            {
                var leftDevice = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, left);
                var rightDevice = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, right);
                // When both interfaces sit on the same device, no network is created.
                if (leftDevice == rightDevice)
                {
                    return;
                }
                var networkType = left.NetworkType;
                // A Profinet interface still gets a network of type Ethernet, and the network is
                // named after the cable's medium name.
                if (networkType == "Profinet")
                { 
                    networkType = "Ethernet";
                }
                network = SolutionFactory.CreateNetwork(networkType);
                network.Name = cable.MediumName;
                SolutionHelper.AddNetwork(SolutionGraph, SolutionGraph.GetSolution(), network);
                NetworkHelper.Connect(SolutionGraph, left, network);
                NetworkHelper.Connect(SolutionGraph, right, network);
            }
            else
            {
                var leftDevice = SolutionGraph.GetDevice(left);
                var connectedDevices = NetworkHelper.GetConnectedDevices(SolutionGraph, network);
                // If left's device is already on the partner's network, the connection is skipped.
                if (connectedDevices.Contains(leftDevice))
                {
                    return;
                }
                NetworkHelper.Connect(SolutionGraph, left, network);
            }
            RuleHelper.SetNetworkingDefaults(ProductService, SolutionGraph, network);
        }

        private IEnumerable<Cable> GetCables(ArticleContainer container)
        {
            // Each recorded object is turned into a list; Add entries yield their first element,
            // and only cables whose parent is the given container are kept.
            return
                ((ChangeTrackingManager<TransactionContext, IEnumerable<object>>)FactLocator
                    .ResolveGlobal<IChangeTrackingService>().Manager)
                .Transaction.RecordingStrategy.RecordedObjects
                .Select(o => o.ToList())
                .Where(IsAdd)
                .Select(a => a[0])
                .OfType<Cable>()
                .Where(c => SolutionGraph.GetParent<ArticleContainer>(c) == container);
        }

        private IEnumerable<NetworkInterface> GetNetworkInterfaces(IEnumerable<Port> ports)
        {
            foreach (var port in ports)
            {
                var networkInterface = NetworkHelper.GetNetworkInterface(SolutionGraph, port);
                // A virtual interface is replaced by the first non-virtual interface of the same
                // network type on its parent article; without a parent article or such an
                // interface, the port contributes nothing.
                if (networkInterface.IsVirtual)
                {
                    var article = NetworkHelper.GetArticleForNetworkInterface(SolutionGraph, networkInterface);
                    var parentArticle = SolutionGraph.GetParent<Article>(article);
                    if (null == parentArticle)
                    {
                        continue;
                    }

                    var networkInterfaceParent = NetworkHelper.GetNetworkInterfaces(SolutionGraph, parentArticle)
                        .FirstOrDefault(n => !n.IsVirtual && n.NetworkType == networkInterface.NetworkType);
                    if (null != networkInterfaceParent)
                    {
                        yield return networkInterfaceParent;
                    }
                }
                else
                {
                    yield return networkInterface;
                }
            }
        }

        private static bool IsAdd(List<object> list)
        {
            // The type test guards the cast, so an entry whose second element is not a
            // collection-change action never counts as an add.
            return list[1] is NotifyCollectionChangedAction && (NotifyCollectionChangedAction) list[1] == NotifyCollectionChangedAction.Add;
        }

        public override void Then()
        {
            base.Then();

            var networkArticleContainer = SolutionHelper.GetArticleContainer(SolutionGraph, "NetworkArticle");
            if (networkArticleContainer == null)
            {
                return;
            }

            var cables = GetCables(networkArticleContainer).ToList();
            foreach (var cable in cables)
            {
                var ports = NetworkHelper.GetPorts(SolutionGraph, cable);
                var networkInterfaces = GetNetworkInterfaces(ports).ToList();
                // The cable is skipped when all its ports map to one interface or when more than
                // one interface is already connected.
                if (networkInterfaces.Distinct().Count() == 1 || networkInterfaces.Count(n => NetworkHelper.IsConnected(SolutionGraph, n)) > 1)
                {
                    continue;
                }

                Connect(networkInterfaces, cable);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // The rule is marked done here in When, before Then runs.
            MarkAsDone<CreateNetworkForCableAutoRule>();
            return true;
        }
    }
}
