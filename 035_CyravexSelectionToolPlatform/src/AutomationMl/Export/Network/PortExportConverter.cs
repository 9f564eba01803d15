/*
 * Adds AutomationML internal links for physical port connections to the project, appending them to
 * the links already present. Connections are grouped by target id. Each group, together with every
 * port association in the solution graph, becomes at most one link, and groups for which
 * CreatePortLink returns null add nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Network
{
    internal class PortExportConverter : NetworkExportConverterBase
    {
        public PortExportConverter(ISolutionGraph solutionGraph, CAEXFile caexFile)
            : base(solutionGraph, caexFile)
        {
        }

        public override void AddItems()
        {
            CheckInternalLinks();

            var simaticLinks = AutomationProject.InternalLink.ToList();
            var ports = SolutionGraph.GetIdentifiableAssociations<Port>().ToList();

            foreach (var portGroup in GetConnectedPorts().GroupBy(conn => conn.Target.Id))
            {
                var connectionList = portGroup.ToList();
                var gp = CreatePortLink(connectionList, ports);
                if (gp != null)
                    simaticLinks.Add(gp);
            }

            // Writes back the whole list, so links that existed before this pass are kept.
            AutomationProject.InternalLink = simaticLinks.ToArray();
        }

        private IEnumerable<PhysicalConnection> GetConnectedPorts()
        {
            return GetPhysicalConnections();
        }
    }
}
