/*
 * Returns the device types to leave out of an import. When the conflict-page option is "NoImport"
 * and the graphs share a device name, these are the conflicting types of graph measured against
 * the local graph; otherwise the result is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core
{
    internal static class ConflictPageHelper
    {
        #region Public Methods

        public static IEnumerable<string> GetDevicesNotToBeImported(IGraph model, ISolutionGraph localSolutionGraph, ISolutionGraph graph)
        {
            if (StructureHelper.GetConflictRepairOption(model).Value == "TiaPortal.ImportConfigurator.ConflictPage.NoImport" && graph.HasConflictingNamesWith(localSolutionGraph))
                return graph.GetConflictingDeviceTypes(localSolutionGraph);

            return Enumerable.Empty<string>();
        }

        #endregion
    }
}
