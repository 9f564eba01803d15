using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;

namespace Cyravex.TstCloud.Base.Printing
{
    public partial class PrintManager
    {
        /// <summary>
        /// The selected objects, or the whole solution when nothing is selected, each followed by
        /// the projects and devices beneath it.
        /// </summary>
        private IEnumerable<Identifiable> GetPrintingIdentifiables(ISolutionGraph solutionGraph, IStateMachineClientBusiness stateMachineClientBusiness)
        {
            var state = stateMachineClientBusiness.GetCurrentState() as SelectionState;
            var roots = state != null ? state.SelectedObjects.OfType<Identifiable>() : new Identifiable[] { solutionGraph.GetSolution() };
            return roots.SelectMany(root => new[] { root }.Concat(GetAllPrintingChildren(solutionGraph, root))).Distinct();
        }
    }
}
