/*
 * Builds solution sub-graphs rooted at given nodes of a local solution graph, handing each one to
 * SolutionGraphHelper.CreateSubGraph.
 */
using System.Collections.Generic;
using System.Linq;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Helper
{
    public static class ResultCalculationHelper
    {
        private static ISolutionGraph CreateSubGraph(ISolutionGraph solutionGraph, Identifiable root)
        {
            return SolutionGraphHelper.CreateSubGraph(solutionGraph, root);
        }

        public static ISolutionGraph GetSubGraphMetaInfo(Identifiable root, ISolutionGraph localGraph, Identifiable target)
        {
            return CreateSubGraph(localGraph, root);
        }

        public static IEnumerable<ISolutionGraph> GetSubGraphs(IEnumerable<Identifiable> roots, ISolutionGraph localGraph, Identifiable target)
        {
            // Select is deferred, so the sub-graphs are built only when the result is enumerated,
            // and built again on every enumeration.
            return roots.Select((Identifiable root) => CreateSubGraph(localGraph, root));
        }
    }
}
