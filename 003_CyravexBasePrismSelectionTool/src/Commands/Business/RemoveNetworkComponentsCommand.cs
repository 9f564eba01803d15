namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    using System.Collections.Generic;
    using System.Linq;
    using static Base.SelectionTool.GlobalConstants;
    using Cyravex.Business.SelectionTool.Messages;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Commands.Exceptions;
    using Commands.Logging;
    using Graph;
    using Cyravex.Collections;
    using Messaging;
    using Transaction;

    /// <summary>
    ///     This command removes selected network components in all netviews or clears their networking properties in a certain netview.
    /// </summary>
    /// <remarks>
    ///     At least one of the following collection parameters has to be set for execution: <see cref="NetworkInterfaces" />, <see cref="Ports" />,
    ///     <see cref="Networks" />, <see cref="TransmissionMediums" /> or <see cref="Devices" />.
    /// </remarks>
    public class RemoveNetworkComponentsCommand : BusinessCommand
    {
        private const string RemoveSelection = "SGA.Networking.RemoveSelection";

        /// <inheritdoc />
        protected override string CommandActionContext
        {
            get { return RemoveSelection; }
        }

        /// <summary>
        ///     The collection of networking components of type <see cref="Device" /> that shall be removed from the registered <see cref="Project" /> network graph.
        /// </summary>
        /// <value>A collection of <see cref="Device" />s that shall be removed from the <see cref="Project" />.</value>
        public IEnumerable<Device> Devices { get; set; }

        /// <summary>
        ///     The collection of networking components of type <see cref="NetworkInterface" /> whose networking properties shall be removed.
        /// </summary>
        /// <value>A collection of <see cref="NetworkInterface" />s.</value>
        public IEnumerable<NetworkInterface> NetworkInterfaces { get; set; }

        /// <summary>
        ///     The collection of networking components of type <see cref="Network" /> that shall be removed from the <see cref="Project" /> network graph.
        /// </summary>
        /// <value>A collection of <see cref="Network" />s that shall be removed.</value>
        public IEnumerable<Network> Networks { get; set; }

        /// <summary>
        ///     The location in which the networking components should be removed.
        /// </summary>
        /// <value>A designated <see cref="PlacementLocation" />.</value>
        public PlacementLocations? PlacementLocation { get; set; }

        /// <summary>
        ///     The collection of networking components of type <see cref="Port" /> that shall be disconnected.
        /// </summary>
        /// <value>A collection of <see cref="Port" />s.</value>
        public IEnumerable<Port> Ports { get; set; }

        /// <summary>
        ///     The collection of networking components of type <see cref="ITransmissionMedium" /> that shall be removed from the registered <see cref="Project" /> network graph.
        /// </summary>
        /// <value>A collection of <see cref="ITransmissionMedium" />s that shall be removed from the physical netview.</value>
        public IEnumerable<ITransmissionMedium> TransmissionMediums { get; set; }

        /// <inheritdoc />
        protected override void ActionAfterTransactionContextAction()
        {
        }

        /// <inheritdoc />
        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <inheritdoc />
        protected override bool CheckExecuteParameter()
        {
            // The location decides which kinds of component are valid, so it is required. The
            // collections themselves may all be null, in which case nothing is removed.
            if (!PlacementLocation.HasValue)
            {
                throw new CommandException("placement location not set as command property");
            }
            return true;
        }

        /// <inheritdoc />
        protected override CommandResult ExecuteInternal(object parameter)
        {
            List<Identifiable> affectedIdentifiables = new List<Identifiable>();

            if (PlacementLocation != null)
            {
                switch (PlacementLocation)
                {
                    case PlacementLocations.LogicalNetview:
                    case PlacementLocations.LogicalNetworks:
                    case PlacementLocations.Logical:
                    case PlacementLocations.Logic:
                        RemoveNetworkComponentsFromLogical(affectedIdentifiables);
                        break;
                    case PlacementLocations.PhysicalNetview:
                    case PlacementLocations.PhysicalNetworks:
                    case PlacementLocations.Topologic:
                        RemoveNetworkComponentsFromPhysical(affectedIdentifiables);
                        break;
                    case PlacementLocations.Dc24VoltNetview:
                    case PlacementLocations.Dc24Volt:
                        RemoveNetworkComponentsFromDc24Volt(affectedIdentifiables);
                        break;
                }
            }

            // No redo or undo messages are attached to this removal.
            TransactionContext transactionContext = new TransactionContext(RemoveSelection, null, null);

            // The same device or network can be collected several times, for example once per
            // interface, so the facts are reduced to one entry per Id.
            object[] devices = affectedIdentifiables.Where(item => item != null).DistinctBy(item => item.Id).OfType<object>().ToArray();

            return new CommandResult { TransactionContext = transactionContext, Facts = devices };
        }

        private void RemoveNetworkComponentsFromDc24Volt(List<Identifiable> affectedIdentifiables)
        {
            // The logical and 24 V views accept only devices, interfaces and networks.
            // Transmission media and ports are rejected before anything is removed.
            if (TransmissionMediums != null && TransmissionMediums.Any())
            {
                throw new CommandException("transmission Mediums can only be removed in physical netview.");
            }
            if (Ports != null && Ports.Any())
            {
                throw new CommandException("ports can only be removed in physical netview.");
            }

            if (Devices != null)
            {
                foreach (Device device in Devices)
                {
                    SolutionGraph.Remove(device);
                    affectedIdentifiables.Add(device);
                }
            }
            if (NetworkInterfaces != null)
            {
                foreach (NetworkInterface networkInterface in NetworkInterfaces)
                {
                    // The network is looked up before the properties are reset, so it is still
                    // found and reported as affected.
                    Network network = NetworkHelper.GetNetwork(SolutionGraph, networkInterface);
                    if (null != network)
                    {
                        affectedIdentifiables.Add(network);
                    }
                    Device dev = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, networkInterface);
                    // The device is added even if the lookup returns null.
                    affectedIdentifiables.Add(dev);

                    NetworkHelper.ResetDc24VoltNetworkingProperties(SolutionGraph, networkInterface);
                }
            }
            if (Networks != null)
            {
                foreach (Network network in Networks)
                {
                    // The connected interfaces are copied to a list first, because resetting them
                    // changes the graph that is being enumerated. The network itself is removed
                    // only after all its interfaces have been reset.
                    foreach (NetworkInterface networkInterface in NetworkHelper.GetConnectedNetworkInterfaces(SolutionGraph, network).ToList())
                    {
                        NetworkHelper.ResetDc24VoltNetworkingProperties(SolutionGraph, networkInterface);
                        Device networkInterfaceDevice = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, networkInterface);
                        affectedIdentifiables.Add(networkInterfaceDevice);
                    }

                    affectedIdentifiables.Add(network);
                    SolutionGraph.Remove(network);
                }
            }
        }

        private void RemoveNetworkComponentsFromLogical(List<Identifiable> affectedIdentifiables)
        {
            if (TransmissionMediums != null && TransmissionMediums.Any())
            {
                throw new CommandException("transmission Mediums can only be removed in physical netview.");
            }
            if (Ports != null && Ports.Any())
            {
                throw new CommandException("ports can only be removed in physical netview.");
            }
            if (Devices != null)
            {
                foreach (Device device in Devices)
                {
                    SolutionGraph.Remove(device);
                    affectedIdentifiables.Add(device);
                }
            }
            if (NetworkInterfaces != null)
            {
                foreach (NetworkInterface networkInterface in NetworkInterfaces)
                {
                    Network network = NetworkHelper.GetNetwork(SolutionGraph, networkInterface);
                    if (null != network)
                    {
                        affectedIdentifiables.Add(network);
                    }
                    Device dev = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, networkInterface);
                    affectedIdentifiables.Add(dev);
                    NetworkHelper.ResetLogicalNetworkingProperties(SolutionGraph, networkInterface);
                }
            }
            if (Networks != null)
            {
                foreach (Network network in Networks)
                {
                    foreach (NetworkInterface networkInterface in NetworkHelper.GetConnectedNetworkInterfaces(SolutionGraph, network).ToList())
                    {
                        NetworkHelper.ResetLogicalNetworkingProperties(SolutionGraph, networkInterface);
                        Device networkInterfaceDevice = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, networkInterface);
                        affectedIdentifiables.Add(networkInterfaceDevice);
                    }
                    affectedIdentifiables.Add(network);
                    SolutionGraph.Remove(network);
                }
            }
        }

        private void RemoveNetworkComponentsFromPhysical(List<Identifiable> allDevices)
        {
            // The physical view accepts only devices, transmission media and ports. Interfaces and
            // networks are rejected before anything is removed.
            if (NetworkInterfaces != null && NetworkInterfaces.Any())
            {
                throw new CommandException(CommandLogMessages.PortRemoveForLogical);
            }
            if (Networks != null && Networks.Any())
            {
                throw new CommandException("networks can only be removed in logical/dc24volt netview.");
            }

            if (Devices != null)
            {
                foreach (var device in Devices)
                {
                    List<Device> allDevicesInRack;
                    // The physical properties are reset before the device is removed from the
                    // graph. Every device the helper reports is collected as affected, not just
                    // the removed one.
                    NetworkHelper.ResetPhysicalNetworkingProperties(SolutionGraph, device, out allDevicesInRack);
                    allDevices.AddRange(allDevicesInRack);

                    SolutionGraph.Remove(device);
                }
            }

            if (TransmissionMediums != null)
            {
                foreach (ITransmissionMedium transmissionMedium in TransmissionMediums)
                {
                    List<Device> devicesWithConnectedInterfaces;
                    // Transmission media are not removed from the graph here. Only the physical
                    // properties tied to them are reset.
                    NetworkHelper.ResetPhysicalNetworkingProperties(SolutionGraph, transmissionMedium, out devicesWithConnectedInterfaces);
                    allDevices.AddRange(devicesWithConnectedInterfaces);
                }
            }

            if (Ports != null)
            {
                foreach (Port port in Ports)
                {
                    List<Device> devicesOfDeletedPorts;
                    NetworkHelper.ResetPhysicalNetworkingProperties(SolutionGraph, port, out devicesOfDeletedPorts);
                    allDevices.AddRange(devicesOfDeletedPorts);
                }
            }
        }
    }
}
