/*
 * Turns property dictionaries into typed nodes and edges for the solution graph. CreateNode reads
 * the "Type" entry and dispatches to a private builder for that type, which checks the constructor
 * arguments it needs. It then copies every dictionary entry onto the new node, falling back to the
 * raw Properties bag when SetProperty declines a key. CreateEdge(properties) follows the same
 * pattern keyed on "Type" and defaults to IdentifiableAssociation, while CreateEdge(source,
 * target) chooses the edge kind from the source node. Articles that end up without an "IsOrder"
 * value are tagged with an error marker rather than rejected.
 */
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cyravex.Business.SelectionTool.Model
{
    /// <summary>
    ///     The SolutionGraphFactory is used to create nodes and edges for the solution SolutionGraph and its SubGraphs.
    ///     <para />
    /// </summary>
    public class SolutionGraphFactory : GraphFactory
    {
        /// <summary>
        /// Key and value of the marker that CreateNode puts on Article nodes lacking IsOrder;
        /// CreateNode writes the same strings as literals, not through these constants.
        /// </summary>
        public struct ErrorCodes
        {
            public struct Keys
            {
                public const string MissingIsOrder = "MissingIsOrder";
            }

            public struct Values
            {
                public const string Error = "Error";
            }
        }

        /// <summary>
        /// Matches the key that CreateNetworkInterface reads as a literal string.
        /// </summary>
        public struct PropertyNames
        {
            public const string PositionInArticle = "PositionInArticle";
        }

        #region "private methods"

        /// <summary>
        /// Creates an Accessory Node from given Mlfb
        /// </summary>
        /// <param name="mlfb">PropertyType: String.</param>
        private INode CreateAccessory(string mlfb)
        {
            // IsNullOrEmpty treats an empty string like null, so an empty Mlfb is also reported as
            // ArgumentNullException; the other Mlfb-based builders below follow the same rule.
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new ArgumentNullException("mlfb");
            }
            return new Accessory(mlfb);
        }

        /// <summary>
        /// Creates an Antenna Node from given Mlfb
        /// </summary>
        /// <param name="mlfb"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        private INode CreateAntenna(string mlfb)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new ArgumentNullException("mlfb");
            }
            return new Antenna(mlfb);
        }

        /// <summary>
        /// Creates an Article Node from given Mlfb
        /// </summary>
        /// <param name="mlfb"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        private INode CreateArticle(string mlfb)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new ArgumentNullException("mlfb");
            }
            return new Article(mlfb);
        }

        /// <summary>
        /// Creates an ArticleContainer Node from given ContainerType
        /// </summary>
        /// <param name="containerType"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        private INode CreateArticleContainer(string containerType)
        {
            if (string.IsNullOrEmpty(containerType))
            {
                throw new ArgumentNullException("containerType");
            }
            return new ArticleContainer(containerType);
        }

        /// <summary>
        /// Creates a Cable Node from given properties.
        /// </summary>
        /// <param name="properties">properties holding Mlfb and ProposedOrderQuantity</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="FactoryException"></exception>
        private INode CreateCable(IDictionary<string, object> properties)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }
            // A missing or non-string Mlfb yields null and is passed to Cable as is; only the
            // quantity is checked here.
            var mlfb = properties.GetKeyValue("Mlfb") as string;
            // A null result counts as an absent quantity; the thrown message calls this value the
            // cable length.
            var proposedOrderQuantity = properties.GetKeyValueAsInt32("ProposedOrderQuantity");
            if (proposedOrderQuantity == null)
            {
                throw new FactoryException("missing length property");
            }
            return new Cable(mlfb, proposedOrderQuantity.Value);
        }

        /// <summary>
        /// Creates a ConfigurationOption Node from given name and note
        /// </summary>
        /// <param name="name"></param>
        /// <param name="note"></param>
        /// <returns></returns>
        private INode CreateConfigurationOption(string name, string note)
        {
            // An empty or null name is not an error here: the option is built with a placeholder
            // name and then renamed to its own Id, so its name equals its Id.
            if (string.IsNullOrEmpty(name))
            {
                var configurationOption = new ConfigurationOption("dummy", note);
                configurationOption.Name = configurationOption.Id;
                return configurationOption;
            }

            return new ConfigurationOption(name, note);
        }

        /// <summary>
        /// Creates a ConfigurationOptionContainer Node
        /// </summary>
        /// <returns></returns>
        private INode CreateConfigurationOptionContainer()
        {
            return new ConfigurationOptionContainer();
        }

        /// <summary>
        /// Creates a Connector Node from given Type.
        /// </summary>
        /// <param name="connectorType"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        private INode CreateConnector(string connectorType)
        {
            if (string.IsNullOrEmpty(connectorType))
            {
                throw new ArgumentNullException("connectorType");
            }
            return new Connector(connectorType);
        }

        /// <summary>
        /// Creates a Device Node from give name and device type
        /// </summary>
        /// <param name="name"></param>
        /// <param name="deviceTypeId"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        private INode CreateDevice(string name, string deviceTypeId)
        {
            // Both values are required and name is checked first, so with both missing the
            // exception names "name".
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            if (string.IsNullOrEmpty(deviceTypeId))
            {
                throw new ArgumentNullException("deviceTypeId");
            }
            return new Device(name, deviceTypeId);
        }

        /// <summary>
        /// Base Method to create Edges
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        public override IEdge CreateEdge(IDictionary<string, object> properties)
        {
            IEdge result;
            // A missing or non-string Type becomes the empty string, matches no case and so yields
            // a plain IdentifiableAssociation.
            var type = properties.GetKeyValue("Type") as string ?? string.Empty;
            switch (type)
            {
                case "LogicalConnection":
                    result = new LogicalConnection();
                    break;

                case "Port":
                    result = new Port();
                    break;

                case "PhysicalConnection":
                    result = new PhysicalConnection();
                    break;

                case "Slot":
                    result = new Slot();
                    break;

                case "Connection":
                    result = new Connection();
                    break;

                default:
                    result = new IdentifiableAssociation();
                    break;
            }
            // Every entry, including Type itself, is offered to SetProperty first with false as
            // the third argument (CreateNode passes true); when SetProperty returns false the
            // value is stored in the Properties bag instead.
            properties
                .ForEach(p =>
                {
                    if (!result.SetProperty(p.Key, p.Value, false))
                        result.Properties.SetKeyValue(p.Key, p.Value);
                });
            return result;
        }

        /// <summary>
        /// Creates an Edge between two Nodes
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public override IEdge CreateEdge(INode source, INode target)
        {
            // Both ends are required before any edge object is built.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // A Rack source yields a Slot edge, so links out of a rack are typed as slots; every
            // other source yields a generic IdentifiableAssociation.
            if (source is Rack)
            {
                var slot = new Slot();
                slot.Source = source;
                slot.Target = target;
                return slot;
            }

            var identifiableAssociation = new IdentifiableAssociation();
            identifiableAssociation.Source = source;
            identifiableAssociation.Target = target;
            return identifiableAssociation;
        }

        /// <summary>
        /// Creates a new Graph.
        /// </summary>
        /// <returns></returns>
        /// <see cref="Cyravex.Graph.Graph"/>
        public override IGraph CreateGraph()
        {
            // Graphs built through this factory are SolutionGraph instances.
            return new SolutionGraph();
        }

        /// <summary>
        /// Creates a Module Node from given Mlfb.
        /// </summary>
        /// <param name="mlfb"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        private INode CreateModule(string mlfb)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new ArgumentNullException("mlfb");
            }
            return new Module(mlfb);
        }

        /// <summary>
        /// Creates a Network Node from given properties.
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        private INode CreateNetwork(IDictionary<string, object> properties)
        {
            // Dictionary keys are unique, so SingleOrDefault returns either the NetworkType pair
            // or the default pair, whose Key is null.
            var idName = properties.SingleOrDefault(p => p.Key == "NetworkType");
            var networkType = idName.Value as string;
            // Only a wholly absent key triggers the placeholder; a present key with a non-string
            // value leaves networkType null.
            if (string.IsNullOrEmpty(idName.Key))
            {
                networkType = "dummy";
            }
            return new Network.Network(networkType);
        }

        private INode CreateNetworkInterface(IDictionary<string, object> properties)
        {
            var name = properties.GetKeyValue("Name") as string;
            var networkType = properties.GetKeyValue("NetworkType") as string;
            // The value must be stored as a string: an int value makes the as-cast yield null and
            // raises the FactoryException.
            var positionInArticle = properties.GetKeyValue("PositionInArticle") as string;
            if (positionInArticle == null)
            {
                throw new FactoryException("missing PositionInArticle property");
            }
            // An absent IsVirtual defaults to true.
            var isVirtual = properties.GetKeyValueAsBoolean("IsVirtual") ?? true;
            // Convert.ToInt32 parses the string, so "3" gives position 3 while a non-numeric value
            // such as "A1" throws FormatException.
            return new NetworkInterface(name, networkType, Convert.ToInt32(positionInArticle), isVirtual);
        }

        /// <summary>
        /// Creates an empty Node
        /// </summary>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public override INode CreateNode()
        {
            // Untyped nodes are rejected; a node can only be built through the dictionary
            // overload, which knows its Type.
            throw new NotImplementedException("node type not defined");
        }

        /// <summary>
        /// Creating a Node from key value pairs is not supported.
        /// </summary>
        /// <param name="args">pairs of key value objects to be set as properties directly</param>
        /// <returns></returns>
        public override INode CreateNode(params KeyValuePair<string, object>[] args)
        {
            throw new NotImplementedException();
        }

        public override INode CreateNode(IDictionary<string, object> properties)
        {
            INode result;
            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }
            // Keys are unique, so a null Key on the returned pair means no Type entry was
            // supplied.
            var idType = properties.SingleOrDefault(kvp => kvp.Key == "Type");
            if (idType.Key == null)
            {
                // The message lists every supplied pair as "[Key: k; Value: v] " so the failing
                // input can be seen.
                var sb = new StringBuilder();
                properties.ForEach(item => sb.Append(string.Format("[Key: {0}; Value: {1}] ", item.Key, item.Value)));
                throw new FactoryException(string.Format("Type for node not defined. (Properties: {0})", sb));
            }
            // A Type value that is not a string matches no case and reaches the default branch.
            switch(idType.Value as string)
            {
                case "Accessory":
                    result = CreateAccessory(properties.GetKeyValue("Mlfb") as string);
                    break;
                case "Antenna":
                    result = CreateAntenna(properties.GetKeyValue("Mlfb") as string);
                    break;
                case "Article":
                    result = CreateArticle(properties.GetKeyValue("Mlfb") as string);
                    break;
                case "ArticleContainer":
                    // Article containers are identified by ContainerType, not Mlfb.
                    result = CreateArticleContainer(properties.GetKeyValue("ContainerType") as string);
                    break;
                case "Cable":
                    result = CreateCable(properties);
                    break;
                case "Connector":
                    result = CreateConnector(properties.GetKeyValue("ConnectorType") as string);
                    break;
                case "Device":
                    // Devices take both Name and DeviceTypeId; CreateDevice rejects the node if
                    // either is missing.
                    result = CreateDevice(properties.GetKeyValue("Name") as string,
                                          properties.GetKeyValue("DeviceTypeId") as string);
                    break;
                case "Module":
                    result = CreateModule(properties.GetKeyValue("Mlfb") as string);
                    break;
                case "Network":
                    result = CreateNetwork(properties);
                    break;
                case "NetworkInterface":
                    result = CreateNetworkInterface(properties);
                    break;
                case "OrderDelta":
                    result = CreateOrderDelta(properties.GetKeyValue("Mlfb") as string);
                    break;
                case "Plug":
                    result = CreatePlug(properties.GetKeyValue("Mlfb") as string);
                    break;
                case "Project":
                    result = CreateProject(properties.GetKeyValue("Name") as string);
                    break;
                case "Rack":
                    result = CreateRack(properties.GetKeyValue("Mlfb") as string);
                    break;
                case "Solution":
                    result = CreateSolution(properties.GetKeyValue("Name") as string);
                    break;
                case "WirelessLan":
                    // WirelessLan and ConfigurationOptionContainer need no constructor input; any
                    // supplied values arrive through the copy loop below.
                    result = CreateWireless();
                    break;
                case "ConfigurationOptionContainer":
                    result = CreateConfigurationOptionContainer();
                    break;
                case "ConfigurationOption":
                    result = CreateConfigurationOption(properties.GetKeyValue("Name") as string, properties.GetKeyValue("Note") as string);
                    break;
                default:
                    // The whole pair is formatted, so the message reads like "type [Type, Foo]".
                    throw new NotImplementedException(string.Format("type {0}", idType));
            }

            // Runs after construction, so every entry, including Type and the values already used
            // as constructor arguments, is applied again through SetProperty with true or kept in
            // Properties when SetProperty declines.
            properties
                .ForEach(p =>
                {
                    if (!result.SetProperty(p.Key, p.Value, true))
                        result.Properties.SetKeyValue(p.Key, p.Value);
                });
            // Any node that is an Article, including derived types, is checked after the copy
            // loop.
            if (result is Article)
            {
                // Only the Properties bag is read, so a null or absent IsOrder there adds
                // MissingIsOrder = Error to the node instead of throwing.
                var hasValueSet = result.Properties.GetKeyValue("IsOrder");
                if (hasValueSet == null)
                {
                    result.Properties.SetKeyValue("MissingIsOrder", "Error");
                }
            }
            return result;
        }

        private INode CreateOrderDelta(string mlfb)
        {
            // Same Mlfb rule as the other builders: null or empty throws before construction.
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new ArgumentNullException("mlfb");
            }
            return new OrderDelta(mlfb);
        }

        private INode CreatePlug(string mlfb)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new ArgumentNullException("mlfb");
            }
            return new Plug(mlfb);
        }

        private INode CreateProject(string name)
        {
            // Unlike the Mlfb-based builders, a missing name does not throw; the project gets the
            // placeholder name.
            var projectName = name;
            if (string.IsNullOrEmpty(name))
            {
                projectName = "dummy";
            }
            return new Project(projectName);
        }

        /// <summary>
        /// Creates a Rack Node from given Mlfb.
        /// </summary>
        /// <param name="mlfb"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        private INode CreateRack(string mlfb)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new ArgumentNullException("mlfb");
            }
            return new Rack(mlfb);
        }

        /// <summary>
        /// Creates a Solution Node from given name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private INode CreateSolution(string name)
        {
            // Same fallback as CreateProject: an empty or null name gives a Solution with the
            // placeholder name.
            var solutionName = name;
            if (string.IsNullOrEmpty(name))
            {
                solutionName = "dummy";
            }
            return new Solution(solutionName);
        }

        /// <summary>
        /// Creates a Wireless Node
        /// </summary>
        /// <returns></returns>
        private INode CreateWireless()
        {
            // No arguments are needed; CreateNode's copy loop applies any supplied properties
            // afterwards.
            return new WirelessLan();
        }
        #endregion
    }
}
