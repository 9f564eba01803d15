/*
 * Adds Ethernet node links and PROFINET IO-system links to the project's AutomationML internal
 * links. AddItems runs the Ethernet pass before the PROFINET pass. Each pass reads the current
 * InternalLink array, appends to a copy and writes it back, so the second pass keeps the first
 * pass's links.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Network
{
    internal class ProfinetExportConverter : NetworkExportConverterBase
    {
        public ProfinetExportConverter(ISolutionGraph solutionGraph, CAEXFile caexFile)
            : base(solutionGraph, caexFile)
        {
        }

        private void AddEthernetLayerLinks()
        {
            CheckInternalLinks();

            var internalLinks = AutomationProject.InternalLink.ToList();

            var ethernetLinks = TstStructureHelper.GetEthernetConnections(SolutionGraph);

            // Null node links are filtered out, so a connection that cannot be converted adds
            // nothing.
            internalLinks.AddRange(ethernetLinks.Select(CreateNodeLink)
                .Where(ethernetConn => ethernetConn != null));

            AutomationProject.InternalLink = internalLinks.ToArray();
        }
        
        public override void AddItems()
        {
            AddEthernetLayerLinks();
            AddProfinetLayerLinks();
        }

        private void AddProfinetLayerLinks()
        {
            CheckInternalLinks();

            var internalLinks = AutomationProject.InternalLink.ToList();

            var profinetConnections = TstStructureHelper.GetProfinetConnections(SolutionGraph);

            // Unlike the Ethernet pass, results are added here without a null filter.
            internalLinks.AddRange(profinetConnections.Select(CreateIoSytemLink));

            AutomationProject.InternalLink = internalLinks.ToArray();
        }

        /// <summary>
        /// Links the interface of the connection's source node to the IO system of its target node.
        /// Both nodes are resolved to network interfaces by id. Side A gets the source's
        /// AutomationML id with the interface end point, and side B gets the target's IO system id
        /// with the IO system end point. The link is created from the source interface and named
        /// source_target.
        /// </summary>
        private InternalLink CreateIoSytemLink(Connection connection)
        {
            var sourceNode = connection.Source;
            var targetNode = connection.Target;
            var hmiInterface = SolutionGraph.GetIdentifiable<NetworkInterface>(sourceNode.Id);
            var ioSystemInterface = SolutionGraph.GetIdentifiable<NetworkInterface>(targetNode.Id);

            var ioSystemInternalLink = AutomationMlFactory.CreateInternalLink(hmiInterface,
                $"{connection.Source.Name}_{connection.Target.Name}");
            var hmiId = AutomationMlStructureHelper.GetAutomationMlIdProperty(hmiInterface);
            var ioSystemId = AutomationMlStructureHelper.GetAutomationMlIoSystemIdProperty(ioSystemInterface);

            ioSystemInternalLink.RefPartnerSideA = $"{hmiId}:LogicalEndPoint_Interface";
            ioSystemInternalLink.RefPartnerSideB = $"{ioSystemId}:LogicalEndPoint_IoSystem";

            return ioSystemInternalLink;
        }
    }
}
