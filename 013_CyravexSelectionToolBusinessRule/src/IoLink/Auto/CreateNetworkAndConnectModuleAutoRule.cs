/*
 * Connects each selected IoLink device to an IoLink network shared with the module that feeds it.
 * Starting from the device's first plugged rack, OnDeviceSelected finds the rack's IoLink
 * interface and skips it if it is already connected. It then follows the incoming IoLinkDevice
 * connection back to a module. It reuses that module's IoLink network, or creates a uniquely named
 * one and connects the module to it first. Any missing step returns without change, and Then only
 * marks the rule done.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.IoLink.Auto
{
    public class CreateNetworkAndConnectModuleAutoRule : BaseDeviceAutoRule
    {
        private const string UniqueFormat = "{0}_{1}";

        public CreateNetworkAndConnectModuleAutoRule() {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);

            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var racks = DeviceHelper.GetArticlesPluggedInRacks(deviceGraph, device).ToList();
            if (!racks.Any())
            {
                return;
            }

            var rack = racks.FirstOrDefault();
            if (null == rack)
            {
                return;
            }

            // Only the first interface of the rack whose network type is IoLink is used.
            var controllerInterface = NetworkHelper.GetNetworkInterfaces(deviceGraph, rack, default (NetworkHelper.ConnectionMode))
                                          .FirstOrDefault(item => item.NetworkType == "IoLink");
            if (null == controllerInterface)
            {
                return;
            }

            // Returning when the interface is already connected keeps repeated runs from
            // connecting it again.
            if (NetworkHelper.IsConnected(SolutionGraph, controllerInterface))
            {
                return;
            }

            var sourceConnections = ConnectionHelper.GetDirectIncomingConnections(SolutionGraph, device, null).ToList();
            if (!sourceConnections.Any())
            {
                return;
            }

            // The cast to Edge<INode> exposes Source. The ?. operator yields null when no
            // IoLinkDevice connection exists, and the type check below then returns.
            var incommingSource =
                ((Edge<INode>) sourceConnections.FirstOrDefault(item => item.ConnectionType == "IoLinkDevice"))?.Source;
            if (!(incommingSource is Module))
            {
                return;
            }

            var module = incommingSource as Module;
            var moduleNi = NetworkHelper.GetNetworkInterfaces(SolutionGraph, module, default (NetworkHelper.ConnectionMode))
                                 .FirstOrDefault(item => item.NetworkType == "IoLink");
            if (null == moduleNi)
            {
                return;
            }

            // Find or create network for IoLink and connect master module (controller) if required
            var network = NetworkHelper.GetNetwork(SolutionGraph, moduleNi);
            // A network is created only when the module has none, and the module is connected to
            // it before the device, so both end up on the same network.
            if (null == network)
            {
                // create Network and connect it
                network = CreateMasterNetwork();
                NetworkHelper.Connect(SolutionGraph, moduleNi, network);
            }

            // Connect device to network
            controllerInterface.RunningMode = "IoLinkDevice";
            NetworkHelper.Connect(SolutionGraph, controllerInterface, network);
        }

        /// <summary>
        /// Builds an IoLink network, names it against the names of existing IoLink networks, and
        /// adds it to the solution before returning it.
        /// </summary>
        private Network CreateMasterNetwork()
        {
            var network = SolutionFactory.CreateNetwork("IoLink");
            var usedNames =
                NetworkHelper.GetNetworks(SolutionGraph, "IoLink").Select(item => item.Name);
            var newName = CreateIoLinkUniqueName(usedNames);
            network.Name = newName;
            SolutionHelper.AddNetwork(SolutionGraph, SolutionGraph.GetSolution(), network);
            return network;
        }

        private string CreateIoLinkUniqueName(System.Collections.Generic.IEnumerable<string> existingNames)
        {
            // The localized IoLink text is the base name, and UniqueFormat is passed as the
            // pattern for combining it with a second value.
            return NameHelper.CreateUniqueName(TextProvider.GetText("IoLink"), UniqueFormat, existingNames, false);
        }

        public override void Then() {
            base.Then();
            MarkAsDone<CreateNetworkAndConnectModuleAutoRule>();
        }

        public override bool When() {
            return base.When() && IterateDevices(d => ("IoLink" == d.DeviceTypeId));
        }
    }
}
