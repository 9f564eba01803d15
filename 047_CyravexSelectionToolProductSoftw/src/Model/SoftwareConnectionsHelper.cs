/*
 * Gathers the connections to show for one device in a solution graph and wraps each as a
 * SoftwareConnection paired with the device at its other end. Sources are the device's direct
 * outgoing and incoming connections, incoming connections on its articles, and PROFINET IO system
 * links. It also finds software devices already in the solution that a selector type requires for
 * the device, and rates each one by the connection mode of that software device. The public query
 * methods are lazy iterators, so graph lookups run only when the result is enumerated.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core;
using Cyravex.Base.Windows.SelectionTool.Controls.ContentControl;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.SoftwareConnections;
using Cyravex.Graph;
using System;
using System.Collections.Generic;
using System.Linq;
using SpecificSoftwareConnectionsHelper = Cyravex.Business.SelectionTool.Specific.SoftwareConnections.SoftwareConnectionsHelper;

namespace Cyravex.SelectionTool.Product.SoftwareConnections.Model
{
    public static class SoftwareConnectionsHelper
    {
        /// <summary>
        /// Drops connections whose type is one of four names, by exact case-sensitive string match.
        /// The filter is deferred like any Where.
        /// </summary>
        public static IEnumerable<Connection> FilterDisplayingConnections(IEnumerable<Connection> connections)
        {
            return
                connections.Where(
                    c =>
                        c.ConnectionType != "IoLinkDevice" && c.ConnectionType != "ET200AL" &&
                        c.ConnectionType != "ConfigurationOptionAssignment" && c.ConnectionType != "Sizer");
        }

        public static IEnumerable<SoftwareConnection> GetConnections(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            // Outgoing connections, where the other end is the target.
            var directOutputConnections = FilterDisplayingConnections(ConnectionHelper.GetConnections(solutionGraph, device, false, null));
            foreach (var connection in directOutputConnections)
            {
                // GetDevice returns null for a null target, because the type tests fail, so such
                // connections are skipped by the check below.
                var connectedDevice = GetDevice(connection.Target as Identifiable, solutionGraph);
                // The check compares Ids, not references, so only connections that really start at
                // this device are kept.
                if (connection.Target != null && connection.Source.Id == device.Id && connectedDevice != null)
                {
                    yield return new SoftwareConnection(connection, connectedDevice, new List<Device>(), true);
                }
            }

            // Incoming connections, where the other end is the source and this device must be the
            // target.
            var directInputConnections = FilterDisplayingConnections(ConnectionHelper.GetConnections(solutionGraph, device, true, null));
            foreach (var connection in directInputConnections)
            {
                var connectedDevice = GetDevice(connection.Source as Identifiable, solutionGraph);
                if (connection.Source != null && connection.Target.Id == device.Id && connectedDevice != null)
                {
                    yield return new SoftwareConnection(connection, connectedDevice, new List<Device>(), true);
                }
            }

            // Collects incoming connections on each article under the device. For these, the
            // connected device is the Device parent of the connection's source.
            var givenDeviceArticleConnections = FilterDisplayingConnections(solutionGraph.GetChildren<Article>(device, false)
                .SelectMany(a => ConnectionHelper.GetDirectIncomingConnections(solutionGraph, a, null)));
            foreach (var connection in givenDeviceArticleConnections)
            {
                var connectedDevice = solutionGraph.GetParent<Device>(connection.Source);
                // Sources without a Device parent are skipped.
                if (connectedDevice != null)
                {
                    yield return new SoftwareConnection(connection, connectedDevice, new List<Device>(), true);
                }
            }

            // PROFINET links come last. Every connection yielded by this method is marked allowed
            // and has an empty list of other devices.
            foreach (var connection in GetProfinetIoSystemConnections(device, solutionGraph, productService))
            {
                yield return connection;
            }
        }

        /// <summary>
        /// A Device is returned as it is, and an Article is resolved to its owning device through
        /// the graph. Anything else, including null, gives null.
        /// </summary>
        private static Device GetDevice(Identifiable identifiable, ISolutionGraph solutionGraph)
        {
            if (identifiable is Device)
            {
                return identifiable as Device;
            }

            if (identifiable is Article)
            {
                return solutionGraph.GetDevice(identifiable);
            }

            return null;
        }

        public static IEnumerable<SoftwareConnection> GetExistingSoftware(ISolutionGraph solutionGraph,
            IProductService productService, string softwareSelectorType, Device device)
        {
            var solution = solutionGraph.GetSolution();
            // Materialized once, because the device list is filtered again for each candidate
            // software.
            var allDevices = solutionGraph.GetChildren<Device>(solution, false).ToList();
            var possibleNewSoftwareConnections = GetPossibleNewSoftwareConnections(softwareSelectorType, device);
            foreach (var possibleNewSoftwareConnection in possibleNewSoftwareConnections)
            {
                // && binds tighter than ||. A device qualifies when its type equals the software
                // and no Mlfb is given, or when any of its articles has the Mlfb, whatever its
                // type. For example, with Mlfb "M1", a device of the matching type qualifies only
                // if one of its articles has Mlfb "M1".
                var softwareDevices = allDevices.Where(d => d.DeviceTypeId == possibleNewSoftwareConnection.Software && string.IsNullOrEmpty(possibleNewSoftwareConnection.Mlfb) || DeviceHelper.GetArticles<Article>(solutionGraph, d, false).Any(a => a.Mlfb == possibleNewSoftwareConnection.Mlfb));
                foreach (var softwareDevice in softwareDevices)
                {
                    // Checked again with the found device's own type id, since an Mlfb match can
                    // bring in a device of another type.
                    if (SoftwareSelectorHelper.CheckDeviceRequireSoftware(softwareSelectorType, softwareDevice.DeviceTypeId, device))
                    {
                        // FirstOrDefault gives null when the two devices are not connected yet.
                        var connection = SoftwareSelectorHelper.GetConnections(device, softwareDevice, softwareSelectorType).FirstOrDefault();
                        // ToList keeps the list from being enumerated twice, once for the allowed
                        // check and once by the constructor.
                        var otherConnectedDevices = SoftwareSelectorHelper.GetOtherConnectedDevices(softwareDevice, device, softwareSelectorType).ToList();
                        var isConnectionAllowed = IsConnectionAllowed(productService, device, softwareDevice, otherConnectedDevices, softwareSelectorType);

                        yield return new SoftwareConnection(connection, softwareDevice, otherConnectedDevices, isConnectionAllowed);
                    }
                }
            }
        }

        /// <summary>
        /// Lazily keeps only those software types of the selector that the device requires.
        /// </summary>
        public static IEnumerable<SoftwareInfo> GetPossibleNewSoftwareConnections(string softwareSelectorType, Device device)
        {
            var allDeviceTypes = SoftwareSelectorHelper.GetSoftwareDeviceTypes(softwareSelectorType);
            foreach (var deviceType in allDeviceTypes)
            {
                if (SoftwareSelectorHelper.CheckDeviceRequireSoftware(softwareSelectorType, deviceType.Software, device))
                {
                    yield return deviceType;
                }
            }
        }

        /// <summary>
        /// Unlike the public queries, the IO controller connections are read eagerly here, and the
        /// pairs are built in a list before mapping.
        /// </summary>
        private static IEnumerable<SoftwareConnection> GetProfinetIoSystemConnections(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            var profinetIoSystemConnectionTuples = new List<Tuple<Connection, Device>>();
            var connections = IoControllerHelper.GetConnections(solutionGraph, productService, device).ToList();
            foreach (var connection in connections)
            {
                var targetNetworkInterface = connection.Target as NetworkInterface;
                var sourceNetworkInterface = connection.Source as NetworkInterface;

                var targetDevice = NetworkHelper.GetDeviceForNetworkInterface(solutionGraph, targetNetworkInterface);
                var sourceDevice = NetworkHelper.GetDeviceForNetworkInterface(solutionGraph, sourceNetworkInterface);

                // Devices are compared by reference. A connection adds each end that is not this
                // device, so it can add both ends or none.
                if (targetDevice != device)
                {
                    profinetIoSystemConnectionTuples.Add(Tuple.Create(connection, targetDevice));
                }
                if (sourceDevice != device)
                {
                    profinetIoSystemConnectionTuples.Add(Tuple.Create(connection, sourceDevice));
                }
            }

            // The Select is deferred but runs over the list that is already filled.
            var result = profinetIoSystemConnectionTuples.Select(connectionTuple => new SoftwareConnection(connectionTuple.Item1, connectionTuple.Item2, new List<Device>(), true));

            return result;
        }

        /// <summary>
        /// Several selector types share quantity-based ghost selection, and general connections
        /// also allow a base article. Any other value, including null, throws.
        /// </summary>
        public static GhostSelectionMode GetSelectionMode(string softwareSelectorType)
        {
            switch (softwareSelectorType)
            {
                case "EngineeringSoftware":
                case "AutomationSoftware":
                case "FieldPg":
                case "RuntimeSoftware":
                case "SinemaRemoteConnect":
                    return GhostSelectionMode.SHC_WithQuantity;
                case "GeneralConnections":
                    return GhostSelectionMode.SHC_QuantityOptionalWithBaseArticle;
                default:
                    throw new NotImplementedException("unknown softwareSelectorType: " + softwareSelectorType);
            }
        }

        private static bool IsConnectionAllowed(IProductService productService, Device thisDevice,
            Device toConnectedDevice, IEnumerable<Device> otherConnectedDevices, string softwareSelectorType)
        {
            // The connection type is looked up with a null second argument and depends only on the
            // selector type.
            var connectionType = SoftwareSelectorHelper.GetConnectionType(softwareSelectorType, null);

            // The mode comes from the software device, not from the device being edited.
            var connectionMode = SpecificSoftwareConnectionsHelper.GetConnectionMode(productService, toConnectedDevice, connectionType);

            switch (connectionMode)
            {
                case SoftwareConnectionMode.OnlySingle:
                    // With no other connected devices the result is true.
                    return !otherConnectedDevices.Any();
                case SoftwareConnectionMode.OnlySameType:
                    // True only when no other connected device has this device's type id. For
                    // example, this device has type "A" and the others "B" and "C", so the result
                    // is true. One other device of type "A" makes it false. An empty list gives
                    // true.
                    return otherConnectedDevices.All(otherConnectedDevice => otherConnectedDevice.DeviceTypeId != thisDevice.DeviceTypeId);
                case SoftwareConnectionMode.Multiple:
                    return true;
                default:
                    // Any mode value not handled above throws.
                    throw new ArgumentOutOfRangeException("connectionModeFromConnectedDevice");
            }
        }
    }
}
