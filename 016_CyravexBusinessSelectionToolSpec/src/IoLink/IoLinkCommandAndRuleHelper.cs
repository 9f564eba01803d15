/*
 * Helpers for IoLink master and slave wiring in a solution graph. They build port-based display
 * names, find a free port among "0" to "3", read a device's port back from its incoming
 * "IoLinkDevice" connection, list the first module of each connected slave device, attach an
 * article's IoLink network interface to a master network, and create the master-to-slave
 * connection. The port travels as the "IoLinkPortNumber" property on "IoLinkDevice" connections.
 * CreateMasterSlaveIoLinkConnection stores it as a string, GetAvailablePortNumber compares it as
 * invariant-culture text, and GetIoLinkPortFromConnection parses it back to an int, giving -1 when
 * it is absent or unreadable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Text;
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Specific.IoLink
{
    public static class IoLinkCommandAndRuleHelper
    {
        private const string ShortMlfb = "3RA6";
        private const string IoLinkForeignDeviceName = "IoLinkForeignDeviceName";
        private const string Separator = " / ";
        public const string IoLinkDeviceNamePort = "IoLinkDeviceNamePort";

        /// <summary>
        /// The localized "IoLinkDeviceNamePort" text is used as a format string with the address as
        /// {0}. An empty MLFB gives only that port text. Otherwise " / " and a suffix are appended:
        /// the foreign-device text for foreign products, "3RA6" for any MLFB starting with it, the
        /// first seven characters when longer than seven, or the whole MLFB. The prefix check runs
        /// before the length cut, so "3RA6120-1AB32" yields "3RA6" while "3RT2015-1BB41" yields
        /// "3RT2015".
        /// </summary>
        public static string CreateProperDeviceName(string mlfb, int address, IProductService productService,
            ITextProvider<string> textAppComponent)
        {
            var ioLinkDeviceNamePort = textAppComponent.GetText(IoLinkDeviceNamePort);

            if (string.IsNullOrEmpty(mlfb))
            {
                return string.Format(ioLinkDeviceNamePort, address);
            }
            if (productService.IsMemberOfArticleGroup(mlfb, "ForeignProduct"))
            {
                return string.Format(ioLinkDeviceNamePort, address) + Separator +
                       textAppComponent.GetText(IoLinkForeignDeviceName);
            }
            if (mlfb.StartsWith(ShortMlfb))
            {
                return string.Format(ioLinkDeviceNamePort, address) + Separator + mlfb.Substring(0, 4);
            }
            // Longer MLFBs are cut to seven characters.
            if (mlfb.Length > 7)
            {
                return string.Format(ioLinkDeviceNamePort, address) + Separator + mlfb.Substring(0, 7);
            }
            return string.Format(ioLinkDeviceNamePort, address) + Separator + mlfb;
        }

        public static string GetAvailablePortNumber(Module connectionSource, ISolutionGraph solutionGraph)
        {
            // this is a two step method because we need to intersect two sets, which have to be loaded into memorey anyway.
            var usedPorts = 
                ConnectionHelper.GetDirectOutgoingConnections(solutionGraph, connectionSource, conn => conn.ConnectionType == "IoLinkDevice")
                .Select(conn => conn.GetProperty("IoLinkPortNumber"))
                .Where(item => item != null)
                .Select(p => Convert.ToString(p, CultureInfo.InvariantCulture));

            // Except keeps the candidate order, so the lowest free port wins: with ports 0 and 2
            // in use the result is "1". When all four are taken, FirstOrDefault returns null.
            var availablePorts = new []{ "0", "1", "2", "3" }.Except(usedPorts);
            var availablePortNumber = availablePorts.FirstOrDefault();
            return availablePortNumber;
        }

        /// <summary>
        /// Returns -1 when the device has no incoming connections or none of type "IoLinkDevice".
        /// Otherwise it returns the port of the first such connection.
        /// </summary>
        public static int GetIoLinkDevicePortNumber(Device device, ISolutionGraph solutionGraph)
        {
            var conns = ConnectionHelper.GetDirectIncomingConnections(solutionGraph, device, null).ToList();
            if (!conns.Any())
            {
                return -1;
            }
            var ioLinkConn = conns.FirstOrDefault(item => item.ConnectionType == "IoLinkDevice");
            if (ioLinkConn == null)
            {
                return -1;
            }
            return GetIoLinkPortFromConnection(ioLinkConn);
        }

        public static int GetIoLinkPortFromConnection(Connection conn)
        {
            object port;
            // The value goes through ToString before parsing, so both string and numeric stored
            // ports are accepted. A missing key, a null value or non-numeric text all give -1.
            conn.Properties.TryGetValue("IoLinkPortNumber", out port);
            if (port == null)
            {
                return -1;
            }
            int retVal;
            if (int.TryParse(port.ToString(), out retVal))
            {
                return retVal;
            }
            return -1;

        }

        /// <summary>
        /// The null checks run as soon as the method is called. The returned sequence is lazy, so
        /// the graph is only queried when it is enumerated. Connection targets that are not Devices
        /// are dropped, and a device without any module contributes nothing.
        /// </summary>
        public static IEnumerable<Article> GetIoLinkSlaves(ISolutionGraph solutionGraph, Article ioLinkMaster)
        {
            if (solutionGraph == null)
            {
                throw new ArgumentNullException("solutionGraph");
            }
            if (null == ioLinkMaster)
            {
                throw new ArgumentNullException("ioLinkMaster");
            }
            // the first module in the first rack of the connected device is the master for this device.
            var ioLinkSlaves = ConnectionHelper.GetConnections(solutionGraph, ioLinkMaster, false,
                    connection => connection.ConnectionType == "IoLinkDevice")
                .Select(conn => conn.Target)
                .OfType<Device>().SelectMany(d => GetModulesInSlots(d, solutionGraph).Take(1));

            return ioLinkSlaves;
        }

        /// <summary>
        /// Only the first rack is looked at. A device without racks falls back to those of its
        /// modules that have an IoLink network interface. In a rack, empty slots are skipped and
        /// the modules come in slot order, which is what lets GetIoLinkSlaves take the first one.
        /// </summary>
        private static IEnumerable<Module> GetModulesInSlots(Device device, ISolutionGraph solutionGraph)
        {
            if (null == device)
            {
                throw new ArgumentNullException("device");
            }
            if (null == solutionGraph)
            {
                throw new ArgumentNullException("solutionGraph");
            }

            var racks = DeviceHelper.GetRacks(solutionGraph, device, false).ToList();
            if (!racks.Any())
            {
                // Rackless devices
                return solutionGraph.GetModules(device)
                        .Where(module => NetworkHelper.GetNetworkInterfaces(solutionGraph, module, NetworkHelper.ConnectionMode.All)
                            .Any(net => net.NetworkType == "IoLink"))
                        .ToList();
            }
            var rack = racks.FirstOrDefault();
            // Slots with no module are skipped.
            return RackHelper.GetSlots(solutionGraph, rack).Select(item => SlotHelper.GetModule(solutionGraph, item))
                .Where(module => module != null);
        }

        public static void ConnectArticleToMasterNetwork(Article article, bool isSlave, ISolutionGraph solutionGraph,
            Model.Network.Network masterNetwork, string slotPosition = null)
        {
            // Only the first interface of network type "IoLink" is used. An article without one is
            // left unconnected, and no error is raised.
            var network = NetworkHelper.GetNetworkInterfaces(solutionGraph, article, NetworkHelper.ConnectionMode.All)
                .FirstOrDefault(networkInterface => networkInterface.NetworkType == "IoLink");
            if (network == null)
            {
                return;
            }

            if (slotPosition != null)
            {
                // The two branches differ only in this step: a given slot position becomes the
                // interface address before connecting. Without a slot position the existing
                // address is kept.
                network.Address = slotPosition;
                if (isSlave)
                {
                    // If the network interface is connected to an IoLink network and it’s networkinterface type is
                    // “IoLinkDevice” then it is an IoLink device and has address field as the port number to which
                    // it is connected.
                    network.RunningMode = "IoLinkDevice";
                }
                NetworkHelper.Connect(solutionGraph, network, masterNetwork);
                return;
            }
            if (isSlave)
            {
                // If the network interface is connected to an IoLink network and it’s networkinterface type is
                // “IoLinkDevice” then it is an IoLink device and has address field as the port number to which
                // it is connected.
                network.RunningMode = "IoLinkDevice";
            }
            NetworkHelper.Connect(solutionGraph, network, masterNetwork);
        }

        /// <summary>
        /// The master module is the source and the slave device is the target. The port string is
        /// stored unchanged, so it should be one of the "0" to "3" values GetAvailablePortNumber
        /// hands out, for lookups and free-port checks to agree.
        /// </summary>
        public static void CreateMasterSlaveIoLinkConnection(Module ioLinkMasterArticle, 
            string ioLinkPort,
            Device ioLinkSlaveDevice, ISolutionGraph solutionGraph)
        {
            var conn = SolutionFactory.CreateConnection();
            conn.ConnectionType = "IoLinkDevice";
            conn.Properties.Add("IoLinkPortNumber", ioLinkPort);
            ConnectionHelper.Add(solutionGraph, conn, ioLinkMasterArticle, ioLinkSlaveDevice);
        }
    }
}
