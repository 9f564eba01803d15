using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Copies complete NetworkSubgraphs of ProfinetNetworks and adds the new CopiedDevices to the newly copied network.
    /// This command also clones the network with it interfaces and modules
    /// </summary>
    public class CreateMigratedDevicesCommand : AddSubGraphsCommand
    {
        /// <summary>
        /// Key: DeviceId, Value: LogicalConnections for a Device
        /// The Network in the Tuple is the OriginalNetwork
        /// </summary>
        public Dictionary<string, IEnumerable<LogicalConnection>> DeviceToNetworkMap { get; set; }

        /// <summary>
        /// Wenn true und im DeviceToNetworkMap ist das Profibusnetz enthalten, dann werden Pofibusnetze nicht in Profinet-Netwerke konvertiert
        /// </summary>
        public bool KeepProfibus { get; set; }

        /// <summary>
        /// Add the devices to the clone networks
        /// </summary>
        private void AddDevicesToClonedNetworks()
        {
            // add all occuring networks to solution. I think there can't be filtered to get it in a linqtec way
            foreach (var networkToSubnetworks in DeviceToNetworkMap.SelectMany((devCon) => devCon.Value.Select(lc => new { Connection = lc, lc.Network, DeviceId = devCon.Key })).GroupBy(pair => pair.Network))
            {
                // Connections are grouped by their original network, so each original network
                // yields exactly one new network however many devices used it.
                var originalNetwork = networkToSubnetworks.Key;

                // create a new network and add it to solution
                // no MACs or IPs are set here
                if(originalNetwork.NetworkType != "Profinet" && originalNetwork.NetworkType != "Profibus")
                {
                    // Networks of any other type are skipped and get no migrated copy.
                    continue;
                }

                // Profinet and Profibus both become Ethernet unless KeepProfibus is set, and then
                // only Profibus stays Profibus.
                var type = "Ethernet";
                if (KeepProfibus && originalNetwork.NetworkType == "Profibus")
                {
                    type = "Profibus";
                }

                // The new network starts with no addresses; they are filled in per interface when
                // each device is connected below.
                var newNetwork = SolutionFactory.CreateNetwork(type);

                // set name
                newNetwork.Name = originalNetwork.Name + "_M";

                // add it to solution
                SolutionHelper.AddNetwork(SolutionGraph, SolutionGraph.GetSolution(), newNetwork);

                // add all affected devices to the network
                foreach (var pair in networkToSubnetworks)
                {
                    AddDeviceToNetwork(pair.DeviceId, pair.Connection.NetworkInterface, newNetwork);
                }
            }
        }

        private IEnumerable<Identifiable> AddDevicesToNetworksInternal()
        {
            AddDevicesToClonedNetworks();

            // Returns the original networks, not the new copies, with each network listed once
            // even when several devices shared it.
            return DeviceToNetworkMap.Values.SelectMany(tuple => tuple.Select(lc => lc.Network)).Distinct();
        }

        private void AddDeviceToNetwork(string deviceId, NetworkInterface sourceInterface, Network newNetwork)
        {
            var device = SolutionGraph.GetIdentifiables<Device>().FirstOrDefault(dev => dev.Id == deviceId);
            // An id with no matching device in the graph is passed over silently.
            if (device == null)
            {
                return;
            }

            // first suitable interface is taken
            var newInterface = NetworkHelper.GetNetworkInterfaces(SolutionGraph, device).FirstOrDefault(ni => ni.NetworkType == newNetwork.NetworkType && ni.Address == null);
            if (newInterface == null)
            {
                return;
            }

            CreateConnectNewInterface(sourceInterface, newNetwork, newInterface);
        }

        protected override bool CheckExecuteParameter()
        {
            if (DeviceToNetworkMap == null)
            {
                throw new CommandException("DeviceToNetworkMap");
            }
            return base.CheckExecuteParameter();
        }

        private void CreateConnectNewInterface(NetworkInterface sourceInterface, Network newNetwork, NetworkInterface newInterface)
        {
            // The address is prepared before connecting, so the interface already carries its
            // address when it joins the network.
            if (newNetwork.NetworkType == "Profibus")
            {
                PrepareProfibusInterface(sourceInterface, newInterface);
            }
            else
            {
                PrepareProfinetInterface(sourceInterface, newInterface, newNetwork);
            }

            NetworkHelper.Connect(SolutionGraph, newInterface, newNetwork);
        }

        /// <summary>
        /// Replaces the last address component of newIp with lastComponent
        /// </summary>
        /// <param name="newIp"></param>
        /// <param name="lastComponent"></param>
        /// <returns></returns>
        private static string CreateIpByReplacingLastAddressComponent(System.Net.IPAddress newIp, string lastComponent)
        {
            var components = newIp.ToString().Split('.').ToList();
            components.RemoveAt(3);
            components.Add(lastComponent);
            return string.Join(".", components);
        }

        /// <summary>
        /// Create new devices
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<IIdentifiable<string>> OnSubGraphsAdded()
        {
            // An empty map returns nothing and creates no networks.
            if (DeviceToNetworkMap.Any())
            {
                return AddDevicesToNetworksInternal();
            }

            return Enumerable.Empty<IIdentifiable<string>>();
        }


        private static void PrepareProfibusFromProfibusNetwork(INetworkInterface sourceInterface, INetworkInterface newInterface)
        {
            // for profibus hosts we simply use the same profibusaddress
            newInterface.Address = sourceInterface.Address;
            newInterface.RunningMode = sourceInterface.RunningMode;
        }


        /// <summary>
        /// Only a Profibus source passes its address on; any other source leaves the new Profibus
        /// interface unchanged.
        /// </summary>
        private static void PrepareProfibusInterface(INetworkInterface sourceInterface, INetworkInterface newInterface)
        {
            switch (sourceInterface.NetworkType)
            {
                case "Profibus":
                    PrepareProfibusFromProfibusNetwork(sourceInterface, newInterface);
                    break;
            }
        }

        private void PrepareProfinetFromProfibusInterface(INetworkInterface sourceInterface, NetworkInterface newInterface,
            Network newNetwork)
        {
            //find next free IP
            var ip = NetworkHelper.FindNextFreeIpInNetwork(SolutionGraph, newNetwork);

            // try to recycle last component of export ip
            var recycledIp = CreateIpByReplacingLastAddressComponent(ip, sourceInterface.Address);


            newInterface.Address = NetworkHelper.IsAddressInUse(SolutionGraph, newNetwork, recycledIp) ? ip.ToString() : recycledIp;
            newInterface.RunningMode = "IoDevice";
            // A Profibus source has no subnet mask to carry over, so class C is set.
            newInterface.SubnetMask = Cyravex.Net.IpAddressHelper.SubnetMasks.ClassC.ToString();
        }

        private static void PrepareProfinetFromProfinetInterface(NetworkInterface sourceInterface, NetworkInterface newInterface)
        {
            newInterface.Address = sourceInterface.Address;
            newInterface.RunningMode = sourceInterface.RunningMode;
            newInterface.SubnetMask = sourceInterface.SubnetMask;
        }

        private void PrepareProfinetInterface(NetworkInterface sourceInterface, NetworkInterface newInterface,
            Network newNetwork)
        {
            // An interface that already has an address is left as it is.
            if (newInterface.Address != null)
            {
                return;
            }

            switch (sourceInterface.NetworkType)
            {
                case "Profibus":
                    PrepareProfinetFromProfibusInterface(sourceInterface, newInterface, newNetwork);
                    break;

                // profinet as default, should be the same for profinetPrio
                default:
                     // Every source type other than Profibus is treated as Profinet and copies
                     // address, mode and mask unchanged.
                     PrepareProfinetFromProfinetInterface(sourceInterface, newInterface);
                    break;
            }
        }
    }
}
