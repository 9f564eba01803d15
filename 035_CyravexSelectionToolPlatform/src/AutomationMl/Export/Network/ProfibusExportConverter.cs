/*
 * Adds AutomationML internal links for PROFIBUS connections to the project's existing links. Each
 * connection gets a node link. When the connection's network interface runs as a slave, a second
 * link ties that slave interface to the IO system of the master found on the same network. A
 * connection whose node link is null is skipped entirely, slave link included, and the combined
 * list replaces the InternalLink array at the end.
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
    internal class ProfibusExportConverter : NetworkExportConverterBase
    {
        public ProfibusExportConverter(ISolutionGraph solutionGraph, CAEXFile caexFile)
            : base(solutionGraph, caexFile)
        {
        }

        public override void AddItems()
        {
            AddProfibusLayerLinks();
        }

        private void AddProfibusLayerLinks()
        {
            CheckInternalLinks();
            var internalLinks = AutomationProject.InternalLink.ToList();

            foreach (var profibusConnection in TstStructureHelper.GetProfibusConnections(SolutionGraph))
            {
                var nodeOutputInternalLink = CreateNodeLink(profibusConnection);
                if (null == nodeOutputInternalLink) continue;

                internalLinks.Add(nodeOutputInternalLink);

                if (IsSlave(profibusConnection))
                {
                    var slaveDpMasterLink = GetSlaveDpMasterLink(profibusConnection);
                    if (slaveDpMasterLink != null)
                        internalLinks.Add(slaveDpMasterLink);
                }
            }

            AutomationProject.InternalLink = internalLinks.ToArray();
        }

        /// <summary>
        /// Returns the first logical connection in the graph on the same network id whose interface
        /// runs as master, or null when there is none; if there are several masters, enumeration
        /// order decides which one is used.
        /// </summary>
        private LogicalConnection GetMasterConnection(LogicalConnection connection)
        {
            var network = connection.Network;

            return SolutionGraph.GetIdentifiableAssociations<LogicalConnection>()
                .Where(conn => conn.Network.Id == network.Id)
                .FirstOrDefault(conn => conn.NetworkInterface.RunningMode == "Master");
        }

        private InternalLink GetSlaveDpMasterLink(LogicalConnection profibusConnection)
        {
            var network = profibusConnection.Network;
            var connectionInterface = profibusConnection.NetworkInterface;
            var masterConnection = GetMasterConnection(profibusConnection);
            // No master on the network means no slave link is added.
            if (null == masterConnection) return null;

            // The link is named from the source and target names, so source A and target B give
            // A_B.
            var dpMasterInternalLink = AutomationMlFactory.CreateInternalLink(network,
                $"{profibusConnection.Source.Name}_{profibusConnection.Target.Name}");
            var slaveId = AutomationMlStructureHelper.GetAutomationMlIdProperty(connectionInterface);
            // A property value that is not a string reads as null here, which causes the link to
            // be dropped below.
            var masterId = masterConnection.NetworkInterface.GetProperty("AutomationMlIoSystemId") as string;
            if (string.IsNullOrEmpty(slaveId) || string.IsNullOrEmpty(masterId)) return null;

            // Side A points at the slave's interface end point and side B at the master's IO
            // system end point.
            dpMasterInternalLink.RefPartnerSideA = $"{slaveId}:LogicalEndPoint_Interface";
            dpMasterInternalLink.RefPartnerSideB = $"{masterId}:LogicalEndPoint_IoSystem";

            return dpMasterInternalLink;
        }

        private static bool IsSlave(LogicalConnection connection)
        {
            // Exact, case-sensitive match; any other mode, master included, does not count as a
            // slave.
            return connection.NetworkInterface.RunningMode == "Slave";
        }
    }
}
