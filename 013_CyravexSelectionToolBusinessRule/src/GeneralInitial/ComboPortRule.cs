/*
 * Keeps the network ports of combo slots on industrial-communication devices in step with how each
 * slot is occupied. For each combo slot under a device, a port name is derived and a direct port
 * with that name is looked up on the source article's network interfaces. That port is then
 * removed or created as the slot requires. Lookups run on the device graph, while removal and
 * creation act on the global solution graph. Any change triggers replacement of the device
 * subgraph.
 */
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Specific.ComboSlotPort;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;

namespace Cyravex.SelectionTool.Business.Rules.GeneralInitial
{
    public class ComboPortRule : BaseDeviceAutoRule
    {
        public ComboPortRule()
        {
            RuleType = "Auto";
        }

        private bool CheckSlot(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph, Device device, Slot slot)
        {
            var slotInfo = ProductService.GetSlotInfo(slot.SlotTypeId);
            // Slots with no slot info or a non-combo type are left alone and count as unchanged.
            if (null == slotInfo || !slotInfo.IsCombo)
            {
                return false;
            }

            // needsPort is true when the slot's Source and Target differ; in that case an existing
            // direct port with the derived name is disconnected and removed.
            var needsPort = slot.Source != slot.Target;
            var portName = ComboSlotPortHelper.GetPortName(ProductService, deviceGraph, device, slot);

            var directPort = GetDirectPort(deviceGraph, slot, portName);
            if (needsPort && directPort != null)
            {
                NetworkHelper.DisconnectAndRemovePort(solutionGraph, directPort, directPort.NetworkInterface);
                return true;
            }

            // When Source equals Target, a missing port is created only if a name was derived and
            // the source article has a direct network interface; otherwise nothing changes.
            if (!needsPort && directPort == null && !string.IsNullOrEmpty(portName))
            {
                var networkInterface = GetNetworkInterface(deviceGraph, slot);
                if (networkInterface != null)
                {
                    CreatePort(solutionGraph, networkInterface, portName);
                    return true;
                }
            }

            return false;
        }

        private void CreatePort(ISolutionGraph solutionGraph, NetworkInterface networkInterface, string portName)
        {
            // The new port takes the first unused port sort of the interface and an RJ45
            // Industrial Ethernet plug type, and it is added as a one-item sequence.
            var portSort = NetworkHelper.GetFirstMissingPortSort(solutionGraph, networkInterface);
            var port = SolutionFactory.CreatePort(portName, networkInterface, "PlugType_IE_RJ45", portSort, null);
            NetworkHelper.AddPorts(solutionGraph, networkInterface, port.Yield());
        }

        private static Port GetDirectPort(ISolutionGraph deviceGraph, Slot slot, string portName)
        {
            var article = slot.Source as Article;
            // Returns the first port under the article's direct network interfaces whose name
            // equals portName, or null when none matches.
            return ArticleHelper.GetDirectNetworkInterfaces(deviceGraph, article)
                .SelectMany(ni => deviceGraph.GetOutgoingEdges(ni))
                .OfType<Port>()
                .FirstOrDefault(port => port.Name == portName);
        }

        private static NetworkInterface GetNetworkInterface(ISolutionGraph deviceGraph, Slot slot)
        {
            var article = slot.Source as Article;
            // Only interfaces found in Direct connection mode count, and the first one is used.
            return NetworkHelper.GetNetworkInterfaces(deviceGraph, article, NetworkHelper.ConnectionMode.Direct).FirstOrDefault();
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);

            // This is resolved before the device check because both CheckSlot and the subgraph
            // replacement act on this global graph.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var changed = false;
            var slots = Search<IGraph, INode, IEdge>.BreathFirst.OutgoingEdges(deviceGraph, device).OfType<Slot>().ToList();
            slots.ForEach(slot =>
                {
                    var slotChanged = CheckSlot(solutionGraph, deviceGraph, device, slot);
                    changed |= slotChanged;
                });

            if (changed)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
        }

        public override void Then()
        {
            base.Then();

            MarkAsDone<ComboPortRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => DeviceTypes.IndustrialCommunication.GetAll().Contains(d.DeviceTypeId));
        }
    }
}
