/*
 * Provides the shared base for converters that write network data from a solution graph into a
 * CAEX (AutomationML) file. Derived types implement AddItems and use the protected helpers.
 * AutomationProject is the parent element they write into. CreateNodeLink links a network
 * interface to its subnet, and CreatePortLink links two ports joined by a physical cable. Both
 * link helpers return null when a required AutomationML id is missing, so callers must check for
 * null before adding the link.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Network
{
    internal abstract class NetworkExportConverterBase : INetworkExportConverter
    {
        #region Constructor ------------------------------------------------------------

        protected NetworkExportConverterBase(ISolutionGraph solutionGraph, CAEXFile caexFile)
        {
            SolutionGraph = solutionGraph;
            CaexFile = caexFile;
        }

        #endregion Constructor

        #region Properties -------------------------------------------------------------

        /// <summary>
        /// Looks up the first internal element of the first instance hierarchy on every access.
        /// First throws if either collection is empty, so the CAEX file must already contain a
        /// project element.
        /// </summary>
        protected InternalElementType AutomationProject => CaexFile.InstanceHierarchy.First().InternalElement.First();
        protected CAEXFile CaexFile { get; }
        protected ISolutionGraph SolutionGraph { get; }

        #endregion Properties

        #region Methods ----------------------------------------------------------------

        public abstract void AddItems();

        /// <summary>
        /// Replaces a null InternalLink with an empty array, so callers can append links without a
        /// null check. A non-null array is left as it is.
        /// </summary>
        protected void CheckInternalLinks()
        {
            if (AutomationProject.InternalLink == null)
            {
                AutomationProject.InternalLink = new SystemUnitClassTypeInternalLink[0];
            }
        }

        /// <summary>
        /// Returns null when the interface has no node id or the network has no id. The link is
        /// built before these checks, so a null result still means the factory was called.
        /// </summary>
        protected InternalLink CreateNodeLink(LogicalConnection connection)
        {
            var networkInterface = connection.NetworkInterface;
            var network = connection.Network;
            var link = AutomationMlFactory.CreateInternalLink(connection,
                                                              $"{networkInterface.Name}_{network.Name}");
            var nodeId = AutomationMlStructureHelper.GetAutomationMlNodeIdProperty(networkInterface);
            var subnetId = AutomationMlStructureHelper.GetAutomationMlIdProperty(network);
            if (string.IsNullOrEmpty(nodeId))
            {
                return null;
            }
            if (string.IsNullOrEmpty(subnetId))
            {
                return null;
            }
            // For example, a node id "N1" and subnet id "S1" give side A "N1:LogicalEndPoint_Node"
            // and side B "S1:LogicalEndPoint_Subnet".
            link.RefPartnerSideA = $"{nodeId}:LogicalEndPoint_Node";
            link.RefPartnerSideB = $"{subnetId}:LogicalEndPoint_Subnet";

            return link;
        }

        /// <summary>
        /// Expects exactly two connections, one for each cable end, and returns null for any other
        /// count or when either source is not an IConnector. First throws if no port in the list
        /// has a matching connector id.
        /// </summary>
        protected InternalLink CreatePortLink(IList<PhysicalConnection> connections, IList<Port> ports)
        {
            if (connections.Count != 2)
            {
                return null;
            }

            var leftConnector = connections[0].Source as IConnector;
            var rightConnector = connections[1].Source as IConnector;
            if (leftConnector == null || rightConnector == null)
            {
                return null;
            }
            var leftPort = ports.First(p => p.Connector != null && p.Connector.Id == leftConnector.Id);
            var rightPort = ports.First(p => p.Connector != null && p.Connector.Id == rightConnector.Id);
            // The link takes its data from the first connection and is named after both ports, for
            // example "P1_P2".
            var link = AutomationMlFactory.CreateInternalLink(connections.First(), $"{leftPort.Name}_{rightPort.Name}");
            var leftPortId = AutomationMlStructureHelper.GetAutomationMlPortIdProperty(leftPort);
            var rightPortId = AutomationMlStructureHelper.GetAutomationMlPortIdProperty(rightPort);
            if (string.IsNullOrEmpty(leftPortId))
            {
                return null;
            }
            if (string.IsNullOrEmpty(rightPortId))
            {
                return null;
            }
            link.RefPartnerSideA = $"{leftPortId}:CommunicationPortInterface";
            link.RefPartnerSideB = $"{rightPortId}:CommunicationPortInterface";

            return link;
        }

        /// <summary>
        /// Yields every PhysicalConnection association in the solution graph, for derived
        /// converters to pair into port links.
        /// </summary>
        protected IEnumerable<PhysicalConnection> GetPhysicalConnections()
        {
            return SolutionGraph.GetIdentifiableAssociations<PhysicalConnection>();
        }

        #endregion Methods
    }
}
