/*
 * Auto rule that reshapes the Profinet ports of coupler modules plugged into the racks of network
 * transition devices. When runs IterateDevices over network transition devices, marks the rule
 * done and returns true whether or not any device matched. In each device handed to
 * OnDeviceSelected, a rack module qualifies when its AccessoryType property matches the constant
 * and it has exactly two non-virtual Profinet interfaces. Those two interfaces are aligned with
 * the virtual interfaces of the module's bus adapters, and then the adapters' own interfaces are
 * removed. Edits go into SolutionGraph and are copied into the device graph only when something
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using Cyravex.Units;
using Cyravex.SelectionTool.Business.Rules.Base;
using Port = Cyravex.Business.SelectionTool.Model.Network.Port;

namespace Cyravex.SelectionTool.Business.Rules.NetworkTransitions.Auto
{
    public class AdjustPnPnCouplerNetworkInterfaces : PureBaseDeviceRule
    {
        private const string AccessoryType = "NetworkTransitions_PNPNCouplerV4x";

        public AdjustPnPnCouplerNetworkInterfaces()
        {
            RuleType = RuleTypes.Auto;
        }

        /// <summary>
        /// Makes the ports of networkInterface match the ports that the product data gives for the
        /// adapter's virtual interfaces of the same network type. Returns true when the port count
        /// or any plug type group differed. Example: with 3 product ports and 2 graph ports, the
        /// third product port is added; with 1 product port and 3 graph ports, graph ports 1 and 2
        /// are removed along with their cables.
        /// </summary>
        private bool FixPorts(NetworkInterface networkInterface, Accessory busAdapter)
        {
            var portsFromProductService = ProductService.GetNetworkInterfacesWithNetworkPorts(busAdapter.Mlfb)
                .Where(n => n.Key.NetworkType == networkInterface.NetworkType)
                .Where(n => n.Key.IsVirtual)
                .SelectMany(n => n.Value)
                .ToList();

            //disconnect cables
            foreach (var modulePort in portsFromProductService)
            {
                modulePort.Source = null;
                modulePort.Target = null;
            }

            // graphPorts is read before AddPorts, so the loops below and the return value work
            // from the old count and never revisit the added ports.
            var graphPorts = SolutionGraph.GetPorts(networkInterface).ToList();
            SolutionGraph.AddPorts(networkInterface, portsFromProductService.Skip(graphPorts.Count));

            for (int i = portsFromProductService.Count; i < graphPorts.Count; i++)
            {
                RemoveCables(graphPorts[i]);
                SolutionGraph.Remove(graphPorts[i]);
            }

            var updated = false;
            // Name and sort are rewritten only when the plug type group changes; a port whose
            // group already matches keeps its name and sort even if those differ.
            for (int i = 0; i < Math.Min(portsFromProductService.Count, graphPorts.Count); i++)
            {
                var graphPort = graphPorts[i];
                var productServicePort = portsFromProductService[i];
                if (graphPort.PlugTypeGroup != productServicePort.PlugTypeGroup)
                {
                    RemoveCables(graphPort);
                    graphPort.PlugTypeGroup = productServicePort.PlugTypeGroup;
                    graphPort.Sort = productServicePort.Sort;
                    graphPort.Name = productServicePort.Name;
                    updated = true;
                }
            }

            return portsFromProductService.Count != graphPorts.Count || updated;
        }

        private IEnumerable<Accessory> GetBusAdapters(Module module)
        {
            return SolutionGraph.GetArticles<Accessory>(module)
                .Where(a => ProductService.IsMemberOfArticleGroup(a.Mlfb, DeviceTypes.Accessories.BusAdapter));
        }

        /// <summary>
        /// Checks only that the article's AccessoryType property equals the constant; it does not
        /// count adapters.
        /// </summary>
        private bool HasTwoBusAdapters(IArticle article)
        {
            return ProductService.GetArticlePropertyValue(article.Mlfb, "AccessoryType") == AccessoryType.As(Unit.String);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);

            var device = GetDevice(deviceGraph);

            var modulesPluggedInRacks = DeviceHelper.GetModulesPluggedInRacks(SolutionGraph, device);
            bool changed = false;
            foreach (var module in modulesPluggedInRacks)
            {
                if (HasTwoBusAdapters(module))
                {
                    var networkInterfaces = SolutionGraph.GetNetworkInterfaces(module)
                        .Where(n => n.NetworkType == NetworkTypes.Profinet && !n.IsVirtual)
                        .ToList();

                    // Modules without exactly two such interfaces are left untouched, and so are
                    // modules without any bus adapter.
                    if (networkInterfaces.Count == 2)
                    {
                        var adapters = GetBusAdapters(module).ToList();
                        if (adapters.Count >= 1)
                        {
                            changed |= FixPorts(networkInterfaces[0], adapters[0]);
                            // With a single adapter, the second interface is left with no ports at
                            // all.
                            if (adapters.Count < 2)
                            {
                                changed |= RemovePorts(networkInterfaces[1]);
                            }
                            else
                            {
                                changed |= FixPorts(networkInterfaces[1], adapters[1]);
                            }
                            // Once the adapter interfaces have been removed, a later pass over
                            // ports that already match reports no change and skips the replace.
                            foreach (var busAdapter in adapters)
                            {
                                changed |= RemoveNetworkInterfaces(busAdapter);
                            }
                        }
                    }
                }
            }

            if (changed)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
            }
        }

        private void RemoveCables(Port port)
        {
            // Only a port whose Target is an IConnector has cables to reset; each attached
            // transmission medium has its physical networking properties reset.
            var transmissionMediums = (port.Target as IConnector == null) ? Enumerable.Empty<ITransmissionMedium>() : SolutionGraph.GetTransmissionMediums((IConnector) port.Target);
            foreach (var tm in transmissionMediums)
            {
                List<Device> reorderedDevices;
                SolutionGraph.ResetPhysicalNetworkingProperties(tm, out reorderedDevices);
            }
        }

        private bool RemoveNetworkInterfaces(Accessory article)
        {
            var networkInterfaces = SolutionGraph.GetNetworkInterfaces(article).ToList();
            SolutionGraph.Remove(networkInterfaces);
            return networkInterfaces.Count > 0;
        }

        private bool RemovePorts(NetworkInterface networkInterface)
        {
            var graphPorts = SolutionGraph.GetPorts(networkInterface).ToList();
            foreach (var port in graphPorts)
            {
                RemoveCables(port);
                SolutionGraph.Remove(port);
            }

            return graphPorts.Count > 0;
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            IterateDevices(d => d.DeviceTypeId == DeviceTypes.IndustrialCommunication.NetworkTransitions);

            // The rule is marked done on every call that gets past the base check, and
            // AllAutoRulesCompletedRule waits for that mark.
            MarkAsDone<AdjustPnPnCouplerNetworkInterfaces>();

            return true;
        }
    }
}
