using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model
{
    public class SolutionFactory
    {
        /// <summary>
        /// Factory entry points for the graph's node and connection types. Most of them only
        /// forward to the constructor.
        /// </summary>
        public static Accessory CreateAccessory(string mlfb)
        {
            return
                new Accessory(mlfb);
        }

        public static Accessory CreateAccessory(string mlfb, string articleGroup)
        {
            return
                new Accessory(mlfb);
        }

        /// <summary>
        /// IsOrder is set only when requested; the other overloads keep the Accessory default.
        /// </summary>
        public static Accessory CreateAccessory(string mlfb, bool isOrder)
        {
            return
                new Accessory(mlfb)
                {
                    IsOrder = isOrder
                };
        }

        public static Accessory CreateAccessory(string mlfb, string articleGroup, bool isOrder)
        {
            return
                new Accessory(mlfb)
                {
                    IsOrder = isOrder
                };
        }

        public static Antenna CreateAntenna(string mlfb)
        {
            return
                new Antenna(mlfb);
        }

        public static Article CreateArticle(string mlfb)
        {
            return
                new Article(mlfb);
        }

        public static ArticleConnection CreateArticleConnection(Article article, string port, ConnectorArticle connector)
        {
            return
                new ArticleConnection(article, port, connector);
        }

        public static ArticleContainer CreateArticleContainer(string containerType)
        {
            return
                new ArticleContainer(containerType);
        }

        public static Cable CreateCable(string mlfb, int length)
        {
            return
                new Cable(mlfb, length);
        }

        public static ConfigurationOption CreateConfigurationOption(string name, string note)
        {
            return
                new ConfigurationOption(name, note);
        }

        /// <summary>
        /// A base option starts out selected, unlike one made by CreateConfigurationOption.
        /// </summary>
        public static ConfigurationOption CreateBaseConfigurationOption(string name, string note)
        {
            return
                new ConfigurationOption(name, note)
                {
                    IsBaseOption = true,
                    Selected = true
                };
        }

        public static ConfigurationOptionContainer CreateConfigurationOptionContainer()
        {
            return
                new ConfigurationOptionContainer();
        }

        public static Connection CreateConnection()
        {
            return
                new Connection();
        }

        public static Connector CreateConnector(string connectorType)
        {
            return
                new Connector(connectorType);
        }

        public static ConnectorArticle CreateConnectorArticle(string mlfb)
        {
            return
                new ConnectorArticle(mlfb);
        }

        /// <summary>
        ///     Creates a device with IsOrder flag on true and the current local time for dates.
        /// </summary>
        public static Device CreateDevice(string name, string deviceType)
        {
            // Name and type are required, and an empty string is rejected just like null.
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(nameof(name));
            if (string.IsNullOrEmpty(deviceType)) throw new ArgumentNullException(nameof(deviceType));

            // The time is read once so that CreationTime and LastWriteTime are identical. It is
            // local time, not UTC.
            var timestamp = DateTime.Now;
            return
                new Device(name, deviceType)
                {
                    CreationTime = timestamp,
                    LastWriteTime = timestamp,
                    IsOrder = true
                };
        }

        public static DeviceFamily CreateDeviceFamily(string familyName)
        {
            return
                new DeviceFamily(familyName);
        }

        public static DeviceType CreateDeviceType(string id, DeviceFamily family)
        {
            return
                new DeviceType(id, family);
        }

        public static Connection CreateEt200AlConnection(string subSourceId, string subTargetId)
        {
            // An ET200AL connection is a plain Connection marked by its ConnectionType string. The
            // sub ids are stored as graph string properties, not as typed fields.
            Connection connection = new Connection
            {
                ConnectionType = "ET200AL"
            };
            GraphPropertiesHelper.SetStringProperty(connection, "SubSourceId", subSourceId);
            GraphPropertiesHelper.SetStringProperty(connection, "SubTargetId", subTargetId);
            return connection;
        }

        public static ISolutionGraph CreateGraph()
        {
            return
                new SolutionGraph();
        }

        /// <summary>
        ///     Creates a graph where a solution and project exists.
        /// </summary>
        /// <param name="solutionName">The name of the solution.</param>
        /// <param name="projectName">The name of the first project.</param>
        /// <returns>The graph.</returns>
        public static ISolutionGraph CreateGraphWithSolutionAndProject(string solutionName, string projectName)
        {
            ISolutionGraph graph = CreateGraph();
            Solution solution = CreateSolution(solutionName);
            // The solution must be in the graph before the project, because Add(solution, project)
            // attaches the project beneath it.
            graph.Add(solution);
            Project project = CreateProject(projectName);
            graph.Add(solution, project);
            return graph;
        }

        /// <summary>
        ///     Creates a graph where a solution and project exists.
        /// </summary>
        /// <param name="solutionName">The name of the solution.</param>
        /// <param name="project">The instance of the first project.</param>
        /// <returns>The graph.</returns>
        public static ISolutionGraph CreateGraphWithSolutionAndProject(string solutionName, Project project)
        {
            ISolutionGraph graph = CreateGraph();
            Solution solution = CreateSolution(solutionName);
            graph.Add(solution);
            // The caller's project instance goes into the graph as given. It is not checked for
            // null or duplicates here.
            graph.Add(solution, project);
            return graph;
        }

        /// <summary>
        ///     Creates an identifiable association.
        /// </summary>
        /// <param name="source">The source node of the association.</param>
        /// <param name="target">The target node of the association.</param>
        /// <returns></returns>
        public static IdentifiableAssociation CreateIdentifiableAssociation(INode source, INode target)
        {
            IdentifiableAssociation idAssoc = new IdentifiableAssociation();
            idAssoc.Source = source;
            idAssoc.Target = target;
            return idAssoc;
        }

        /// <summary>
        /// Creates a logical connection.
        /// </summary>
        /// <param name="networkInterface">The source of the connection.</param>
        /// <param name="network">The target of the connection.</param>
        /// <returns></returns>
        public static LogicalConnection CreateLogicalConnection(NetworkInterface networkInterface, Network.Network network)
        {
            return
                new LogicalConnection(networkInterface, network);
        }

        public static Module CreateModule(string mlfb)
        {
            return
                new Module(mlfb);
        }

        public static Module CreateModule(string mlfb, string articleGroup)
        {
            return
                new Module(mlfb);
        }

        /// <summary>
        /// Creates a network.
        /// </summary>
        /// <param name="networkType">The type of the network.</param>
        /// <returns></returns>
        public static Network.Network CreateNetwork(string networkType)
        {
            return
                new Network.Network(networkType);
        }

        /// <summary>
        /// Creates a network interface.
        /// </summary>
        /// <param name="name">The name of this interface.</param>
        /// <param name="networkType">The type of this interface.</param>
        /// <param name="positionInArticle">The position of this interface in the article. Can be null.</param>
        /// <param name="isVirtual">Determines whether this interface is virtual or not.</param>
        /// <returns></returns>
        public static NetworkInterface CreateNetworkInterface(string name, string networkType, int? positionInArticle, bool isVirtual)
        {
            // positionInArticle may be null when the interface has no fixed position in the
            // article.
            return
                new NetworkInterface(name, networkType, positionInArticle, isVirtual);
        }

        public static OrderDelta CreateOrderDelta(string mlfb)
        {
            return
                new OrderDelta(mlfb);
        }

        /// <summary>
        /// Creates a physical connection.
        /// </summary>
        /// <param name="source">The source of the connection.</param>
        /// <param name="target">The target of the connection.</param>
        /// <returns></returns>
        public static PhysicalConnection CreatePhysicalConnection(IConnector source, Identifiable target)
        {
            return
                new PhysicalConnection(source, target);
        }

        /// <summary>
        /// Creates a physical connection.
        /// </summary>
        /// <param name="source">The source of the connection.</param>
        /// <param name="target">The target of the connection.</param>
        /// <returns></returns>
        public static PhysicalConnection CreatePhysicalConnection(INetworkInterface source, Identifiable target)
        {
            return
                new PhysicalConnection(source, target);
        }

        public static Plug CreatePlug(string mlfb)
        {
            return
                new Plug(mlfb);
        }

        /// <summary>
        /// Creates a port.
        /// </summary>
        /// <param name="name">The name of this port.</param>
        /// <param name="networkInterface">The network interface where this port runs on.</param>
        /// <param name="plugTypeGroup">The plug type group where this port runs on.</param>
        /// <param name="sort">The position of this port in the network interface.</param>
        /// <param name="connector">The connector of this port, if it is added to the network.</param>
        /// <returns></returns>
        public static Port CreatePort(string name, NetworkInterface networkInterface, string plugTypeGroup, int? sort, IConnector connector = null)
        {
            // Leaving connector null means the port is not yet connected to a network.
            return
                new Port(name, networkInterface, plugTypeGroup, sort, connector);
        }

        /// <summary>
        ///     Creates a project with CreationTime and LastWriteTime on the current local time.
        /// </summary>
        public static Project CreateProject(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(nameof(name));
            // A single timestamp keeps CreationTime and LastWriteTime equal for a new project.
            DateTime timestamp = DateTime.Now;
            return
                new Project(name)
                {
                    CreationTime = timestamp,
                    LastWriteTime = timestamp
                };
        }

        public static Rack CreateRack(string mlfb)
        {
            return
                new Rack(mlfb);
        }

        public static Slot CreateSlot()
        {
            return
                new Slot();
        }

        /// <summary>
        /// Creates a slot with a name.
        /// </summary>
        /// <param name="name">The name of this slot.</param>
        /// <returns></returns>
        public static Slot CreateSlot(string name)
        {
            Slot slot = CreateSlot();
            slot.Name = name;
            return slot;
        }

        /// <summary>
        /// Creates an empty slot with name and slotPosition.
        /// </summary>
        /// <param name="name">The name of the empty slot.</param>
        /// <param name="slotPositionInRack">Id which represents the position of slot in rack.</param>
        /// <returns>Returns empty slot with name and slot position.</returns>
        public static Slot CreateSlot(string name, int slotPositionInRack)
        {
            Slot slot = CreateSlot();
            slot.Name = name;
            // The position is stored as given; no range check happens here.
            slot.SlotPositionInRack = slotPositionInRack;
            return slot;
        }

        /// <summary>
        /// Creates a specific slot.
        /// </summary>
        /// <param name="slotType">The type of this slot.</param>
        /// <returns>A slot.</returns>
        public static Slot CreateSlot(SlotType slotType)
        {
            Slot slot = CreateSlot();
            // Name, position and type id are copied from the SlotType, so later changes to the
            // SlotType do not reach this slot.
            slot.Name = slotType.Name;
            slot.SlotPositionInRack = slotType.SlotPositionInRack;
            slot.SlotTypeId = slotType.SlotId;
            return slot;
        }

        /// <summary>
        /// Creates slots where the name of the slots is set.
        /// </summary>
        /// <param name="slotNames">The names of the slots.</param>
        /// <returns>A set of slots with the given names.</returns>
        public static IEnumerable<Slot> CreateSlots(IEnumerable<string> slotNames)
        {
            // Select is deferred. Each enumeration creates new Slot instances, so callers that
            // need stable objects should materialise the result. A null slotNames throws
            // ArgumentNullException when Select is called.
            return slotNames.Select(x => CreateSlot(x));
        }

        /// <summary>
        ///     Creates a solution CreationTime and LastWriteTime on the current local time.
        /// </summary>
        public static Solution CreateSolution(string name)
        {
            // Uses the same rules as CreateProject: a name is required and both timestamps share
            // one reading of local time.
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(nameof(name));

            DateTime timestamp = DateTime.Now;
            return
                new Solution(name)
                {
                    CreationTime = timestamp,
                    LastWriteTime = timestamp
                };
        }

        public static WirelessLan CreateWirelessLan()
        {
            return
                new WirelessLan();
        }
    }

    /// <summary>
    /// Serializable, with the serialization constructor below, so the exception can be serialized
    /// together with its message and inner exception.
    /// </summary>
    [Serializable]
    public class SolutionFactoryException : Exception
    {
        public SolutionFactoryException()
        {
        }

        public SolutionFactoryException(string message)
            : base(message)
        {
        }

        public SolutionFactoryException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Needed for binary deserialization of [Serializable] exceptions. Without it,
        /// deserializing this type fails.
        /// </summary>
        protected SolutionFactoryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
