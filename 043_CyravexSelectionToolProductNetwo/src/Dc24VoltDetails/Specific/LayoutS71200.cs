using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Specific
{
    /// <summary>
    /// Layout for S7-1200 stations: the 1L circuit with the currents and the sum at the supplying
    /// CPU, and the 2L circuit of the output modules, as in the default layout.
    /// </summary>
    internal class LayoutS71200 : DefaultLayout
    {
        public LayoutS71200(ISolutionGraph graph, Device device, IEnumerable<ModuleColumn> modules) : base(graph, device, modules)
        {
        }
    }
}
