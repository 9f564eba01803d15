using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;
using Node = Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl.Node;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model
{
    /// <summary>
    /// Static factory for the CAEX element objects; every element gets an ID, either reused from
    /// the graph element or a fresh GUID string, so repeated exports can keep stable IDs where the
    /// source already carries one.
    /// </summary>
    internal class AutomationMlFactory
    {
        /// <summary>
        /// Creates the communication interface.
        /// </summary>
        /// <param name="networkInterface">Network interface.</param>
        /// <returns>DataRoles Communication interface.</returns>
        public static CommunicationInterface CreateCommunicationInterface(NetworkInterface networkInterface)
        {
            // The ID is reused from the network interface when it has one, so links built
            // elsewhere against that ID still resolve; the attribute array starts empty rather
            // than null.
            return new CommunicationInterface
            {
                ID = GetExistingOrNewId(networkInterface),
                Name = $"{networkInterface.Name}",
                Attribute = new AttributeType[0]
            };
        }

        /// <summary>
        /// Creates the communication interface for ipc.
        /// </summary>
        /// <param name="networkInterface">Network interface.</param>
        /// <param name="positionStart">Position number of the communication interface.</param>
        /// <returns>UserRole instead of DataRole Communication interface.</returns>
        public static DeviceItem CreateCommunicationInterfaceForIpc(NetworkInterface networkInterface, int positionStart)
        {
            // Built as a DeviceItem instead of a CommunicationInterface so it can carry a position
            // number and the built-in flag; the ID is reused from the interface when one is
            // stored.
            return new DeviceItem
            {
                ID = GetExistingOrNewId(networkInterface),
                Name = $"{networkInterface.Name}",
                Attribute = new AttributeType[0],
                PositionNumber = positionStart,
                BuiltIn = true
            };
        }

        /// <summary>
        /// Creates the communication interface for ipc with new id.
        /// </summary>
        /// <param name="networkInterface">Network interface.</param>
        /// <returns>DataRoles CommunicationInterface.</returns>
        public static CommunicationInterface CreateCommunicationInterfaceForIpcWithNewId(NetworkInterface networkInterface)
        {
            // Always takes a fresh GUID, never the stored one, so this element cannot collide with
            // another element already exported under the interface's stored ID; position is fixed
            // at 1.
            return new CommunicationInterface
            {
                ID = GetNewId(),
                Name = networkInterface.Name,
                Attribute = new AttributeType[0],
                Label = networkInterface.Name,
                PositionNumber = 1,
                BuiltIn = true
            };
        }

        /// <summary>
        /// Creates the communication port interface.
        /// </summary>
        /// <param name="name">Namer.</param>
        /// <returns>ControlRoleClasses CommunicationPortInterface.</returns>
        public static CommunicationPortInterface CreateCommunicationPortInterface(string name)
        {
            // Each call yields a new GUID, so two port interfaces with the same name still stay
            // distinct elements.
            return new CommunicationPortInterface
            {
                ID = GetNewId(),
                Name = name
            };
        }

        /// <summary>
        /// Creates the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <returns>Device.</returns>
        public static Model.AutomationMl.Device CreateDevice(Cyravex.Business.SelectionTool.Model.Device device)
        {
            // The device keeps its stored AutomationML ID when present, so a device exported twice
            // gets the same ID both times.
            return new Model.AutomationMl.Device
            {
                ID = GetExistingOrNewId(device),
                Name = device.Name
            };
        }

        /// <summary>
        /// Creates the device item.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <returns>DeviceItem.</returns>
        public static DeviceItem CreateDeviceItem(string name)
        {
            // Device items are never tied to a source element and always get a new GUID.
            return new DeviceItem
            {
                ID = GetNewId(),
                Name = name,
                Attribute = new AttributeType[0]
            };
        }

        /// <summary>
        /// Creates the device user folder.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>DeviceUserFolder.</returns>
        public static DeviceUserFolder CreateDeviceUserFolder(Cyravex.Business.SelectionTool.Model.Project project)
        {
            // The folder takes its ID from the project element, while the automation project built
            // from the same project always gets a new one.
            return new DeviceUserFolder
            {
                ID = GetExistingOrNewId(project),
                Name = project.Name
            };
        }

        /// <summary>
        /// Creates the document.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>FileClasses DocumentType.</returns>
        public static CAEXFile CreateDocument(string fileName)
        {
            // Rejects both null and empty names; the exception type is ArgumentNullException even
            // for an empty string.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new System.ArgumentNullException(nameof(fileName));
            }

            // The schema version written here is the same text as the V215 value constant; the
            // hierarchy list starts empty and is filled in by the caller.
            return new CAEXFile
            {
                FileName = fileName,
                SchemaVersion = "2.15",
                InstanceHierarchy = new CAEXFileInstanceHierarchy[0]
            };
        }

        /// <summary>
        /// Creates the instance hierarchy.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        /// <param name="elements">Elements of the root element.</param>
        /// <returns>CAEXFileInstanceHierarchy.</returns>
        public static CAEXFileInstanceHierarchy CreateInstanceHierarchy(string projectName, IEnumerable<InternalElementType> elements)
        {
            // Materializes the sequence once; a lazy source such as the subnets iterator is
            // enumerated at this point, creating its GUIDs now.
            return new CAEXFileInstanceHierarchy { Name = projectName, InternalElement = elements.ToArray() };
        }

        /// <summary>
        /// Creates the internal link.
        /// </summary>
        /// <param name="element">Port of element A or B.</param>
        /// <param name="name">Name of the link.</param>
        /// <returns>GeneralInstanceClasses InternalLinkType.</returns>
        public static InternalLink CreateInternalLink(IGraphElement element, string name)
        {
            // Uses the graph element's stored ID when it has one, so a link exported twice keeps
            // its ID.
            return new InternalLink
            {
                ID = GetExistingOrNewId(element),
                Name = name
            };
        }

        /// <summary>
        /// Creates the io system.
        /// </summary>
        /// <param name="name">Namer.</param>
        /// <returns>DeviceClasses IoSystemType.</returns>
        public static IoSystem CreateIoSystem(string name)
        {
            // Every IO system gets its own endpoint object with a fresh ID; only the endpoint name
            // is shared.
            var logicalEndpoint = CreateLogicalEndpoint("LogicalEndPoint_IoSystem");

            return new IoSystem
            {
                ID = GetNewId(),
                Name = name,
                Attribute = new AttributeType[0],
                ExternalInterface = new InterfaceClassType[] { logicalEndpoint }
            };
        }

        /// <summary>
        /// Creates the ipc port.
        /// </summary>
        /// <param name="port">The IPC port.</param>
        /// <returns>CommunicationPortInterface.</returns>
        public static CommunicationPort CreateIpcPort(Port port)
        {
            // Creates a new port interface element per call, so no two ports share an interface
            // ID.
            var ci = CreateCommunicationPortInterface("CommunicationPortInterface");

            // A port with no sort value gets position 0.
            return new CommunicationPort
            {
                ID = GetNewId(),
                Name = port.Name,
                Label = port.Name,
                PositionNumber = port.Sort ?? 0,
                BuiltIn = true,
                ExternalInterface = new InterfaceClassType[] { ci }
            };
        }
        /// <summary>
        /// Creates the logical endpoint.
        /// </summary>
        /// <param name="name">Namer.</param>
        /// <returns>ControlRoleClasses LogicalEndpoint.</returns>
        public static LogicalEndpoint CreateLogicalEndpoint(string name)
        {
            // The ID is new on every call; the name alone does not identify an endpoint.
            return new LogicalEndpoint
            {
                ID = GetNewId(),
                Name = name
            };
        }

        /// <summary>
        /// Creates the node.
        /// </summary>
        /// <param name="name">Namer.</param>
        /// <param name="type">The type.</param>
        /// <param name="networkAddress">The network address.</param>
        /// <param name="subnetMask">The subnet mask.</param>
        /// <returns>ControlRoleClasses Node.</returns>
        public static Node CreateNode(string name, string type, string networkAddress, string subnetMask)
        {
            // One new endpoint per node, so each node's endpoint has its own ID.
            var logicalEndpoint = CreateLogicalEndpoint("LogicalEndPoint_Node");

            var node = new Node
            {
                ID = GetNewId(),
                Name = name,
                Type = GetNodeNetworkTypeMapping(type),
                NetworkAddress = networkAddress,
                SubnetMask = subnetMask,
                ExternalInterface = new InterfaceClassType[] { logicalEndpoint }
            };

            // Compared after mapping, so a node of type "Profinet" also gets the IP protocol
            // selection, because it maps to Ethernet; unmapped types give a null Type and skip
            // this.
            if (node.Type == "Ethernet")
            {
                node.IpProtocolSelection = "Project";
            }

            return node;
        }

        /// <summary>
        /// Creates the port.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <returns>CommunicationPort.</returns>
        public static CommunicationPort CreatePort(Port port)
        {
            // Same shape as the IPC port; a null sort value becomes position 0.
            var ci = CreateCommunicationPortInterface("CommunicationPortInterface");
            return new CommunicationPort
            {
                ID = GetNewId(),
                Name = port.Name,
                Label = port.Name,
                PositionNumber = port.Sort ?? 0,
                BuiltIn = true,
                ExternalInterface = new InterfaceClassType[] { ci }
            };
        }

        /// <summary>
        /// Creates the project.
        /// </summary>
        /// <param name="project">Project.</param>
        /// <returns>AutomationProject.</returns>
        public static AutomationProject CreateProject(Cyravex.Business.SelectionTool.Model.Project project)
        {
            // Always a new GUID, even if the project element stores an AutomationML ID.
            return new AutomationProject
            {
                ID = GetNewId(),
                Name = project.Name
            };
        }

        /// <summary>
        /// Creates the subnets.
        /// </summary>
        /// <param name="networks">Srb networks.</param>
        /// <returns>ControlRoleClasses Subnets.</returns>
        public static IEnumerable<Subnet> CreateSubnets(IEnumerable<Cyravex.Business.SelectionTool.Model.Network.Network> networks)
        {
            // Lazy iterator: nothing runs until enumerated, and each enumeration creates new
            // endpoint GUIDs, so enumerate once and keep the result.
            foreach (var network in networks)
            {
                var logicalEndpoint = CreateLogicalEndpoint("LogicalEndPoint_Subnet");

                // A network type outside the mapping leaves Type null rather than throwing.
                var subnet = new Subnet
                {
                    ID = GetExistingOrNewId(network),
                    Name = network.Name,
                    ExternalInterface = new InterfaceClassType[] { logicalEndpoint },
                    Type = GetNodeNetworkTypeMapping(network.NetworkType)
                };

                yield return subnet;
            }
        }

        /// <summary>
        /// Gets the existing or new device identifier.
        /// </summary>
        /// <param name="element">Automation element.</param>
        /// <returns>Device identifier.</returns>
        private static string GetExistingOrNewId(IGraphElement element)
        {
            // An empty or null stored ID counts as absent and falls through to a new GUID.
            var existingId = AutomationMlStructureHelper.GetAutomationMlIdProperty(element);

            if (!string.IsNullOrEmpty(existingId))
            {
                return existingId;
            }

            return GetNewId();
        }

        #region GetNewIds

        /// <summary>
        /// Gets the new device identifier.
        /// </summary>
        /// <returns>Device identifier.</returns>
        public static string GetNewId()
        {
            // Default GUID format, for example 32 hex digits in 8-4-4-4-12 groups with hyphens.
            return System.Guid.NewGuid().ToString();
        }

        #endregion GetNewIds

        /// <summary>
        /// Gets the node network type mapping.
        /// </summary>
        /// <param name="networkType">Type of the network.</param>
        /// <returns>Context mapped network type.</returns>
        private static string GetNodeNetworkTypeMapping(string networkType)
        {
            // Matching is case-sensitive; anything not listed, including null and Mpi, maps to
            // null.
            switch (networkType)
            {
                case AutomationMlConstants.Network.Ethernet:
                // Profinet has no separate export type and is written as Ethernet.
                case "Profinet":
                    return AutomationMlConstants.Network.Ethernet;

                case AutomationMlConstants.Network.Profibus:
                    return AutomationMlConstants.Network.Profibus;

                case "AsInterface":
                    // The source spells it "AsInterface"; the export value is the shorter Asi
                    // constant.
                    return AutomationMlConstants.Network.Asi;

                default:
                    return null;
            }
        }
    }
}
