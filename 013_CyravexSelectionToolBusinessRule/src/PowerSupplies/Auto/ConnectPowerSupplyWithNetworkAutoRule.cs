/*
 * Auto rule that connects the power supply accessories of power supply devices to a DC 24 V
 * network whose Id is stored in a property on the accessory. It waits until the 24 V interface
 * creation rule is marked done; after that, When iterates power supply devices and returns true.
 * For each device, OnDeviceSelected makes the connections in the globally resolved solution graph
 * and then copies the device sub-graph back from it. Then marks the rule done.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using NetworkAdministration = Cyravex.Business.SelectionTool.Model.Network.NetworkHelper;

namespace Cyravex.SelectionTool.Business.Rules.PowerSupplies.Auto
{
    public class ConnectPowerSupplyWithNetworkAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph solutionGraph)
        {
            base.OnDeviceSelected(solutionGraph);

            var device = GetDevice(solutionGraph);

            if (null == device)
            {
                return;
            }

            // Interfaces and networks are looked up and connected in this global graph, while the
            // accessories themselves are read from the device graph.
            var tempSolutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == tempSolutionGraph)
            {
                return;
            }

            foreach (var powerSupply in solutionGraph.GetAccessories(device).Where(IsPowerSupply))
            {
                var networkInterface = GetFreeDc24VoltInterface(tempSolutionGraph, powerSupply);
                if (null == networkInterface)
                {
                    // This power supply is skipped; the remaining ones are still processed and
                    // connections already made are copied back by ReplaceDeviceSubGraph.
                    continue;
                }

                // This runs only after a free interface is found, so a supply with no free 24 V
                // interface keeps its property for a later pass.
                var network = GetNetworkToConnectTo(powerSupply, tempSolutionGraph);
                if (null == network)
                {
                    continue;
                }

                tempSolutionGraph.Connect(networkInterface, network);
            }

            RuleHelper.ReplaceDeviceSubGraph(solutionGraph, device, this, tempSolutionGraph, FactLocator);
        }

        /// <summary>
        /// Picks the first DC 24 V interface that has no network, or returns null if all of them
        /// are connected or none exist.
        /// </summary>
        private static NetworkInterface GetFreeDc24VoltInterface(ISolutionGraph solutionGraph, Accessory powerSupply)
        {
            return solutionGraph.GetDirectNetworkInterfaces(powerSupply)
                .Where(IsDc24VoltInterface)
                .FirstOrDefault(networkInterface => IsNotConnected(solutionGraph, networkInterface));
        }

        /// <summary>
        /// Reading the property also removes it, even when its value is not a string or no network
        /// has that Id, so each request gets one attempt. An Id that matches an object other than a
        /// Network also yields null.
        /// </summary>
        private static Network GetNetworkToConnectTo(Accessory powerSupply, ISolutionGraph solutionGraph)
        {
            if (!powerSupply.Properties.ContainsKey("ConnectWithDc24VoltNetwork"))
            {
                return null;
            }

            var networkId = powerSupply.Properties["ConnectWithDc24VoltNetwork"] as string;
            powerSupply.Properties.Remove("ConnectWithDc24VoltNetwork");

            return null == networkId ? null : solutionGraph.GetIdentifiables(identifiable => identifiable.Id == networkId).FirstOrDefault() as Network;
        }

        private static bool IsDc24VoltInterface(NetworkInterface networkInterface)
        {
            return networkInterface.NetworkType == NetworkTypes.Dc24Volt;
        }

        private static bool IsNotConnected(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            return null == NetworkAdministration.GetNetwork(solutionGraph, networkInterface);
        }

        /// <summary>
        /// True when any device type name of the article, using exact editions, appears in the
        /// power supply type list.
        /// </summary>
        private bool IsPowerSupply(Accessory accessory)
        {
            return ProductService.GetDeviceTypesForArticle(accessory.Mlfb, EditionsFilterMode.ExactEditions)
                .Select(dt => dt.Name)
                .Intersect(DeviceTypes.PowerSupplies.GetAll())
                .Any();
        }

        public override void Then()
        {
            base.Then();
            MarkAsDone<ConnectPowerSupplyWithNetworkAutoRule>();
        }

        public override bool When()
        {
            if (!IsDone<CreateDc24VoltNetworkInterfaceAutoRule>())
            {
                return false;
            }

            if (base.When())
            {
                IterateDevices(device => DeviceTypes.PowerSupplies.GetAll().Contains(device.DeviceTypeId));
            }

            return true;
        }
    }
}
