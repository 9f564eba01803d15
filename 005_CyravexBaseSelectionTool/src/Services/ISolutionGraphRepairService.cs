using Cyravex.Business.SelectionTool.Model;
using System;
using System.Collections.Generic;

namespace Cyravex.Base.SelectionTool.Services
{
    /// <summary>
    /// interface for services to repair solutions after comparation of the filversions
    /// </summary>
    public interface ISolutionGraphRepairService
    {
        /// <summary>
        /// returns all registered actions to execute depending on the fileversion
        /// </summary>
        /// <param name="graph">solution graph to repair depending on the fileversion</param>
        /// <param name="fileVersion">fileversion of the solution which was imported</param>
        /// <returns>list of actions to execute</returns>
        IEnumerable<Action> GetActionsToExecute(ISolutionGraph graph, string fileVersion);

        /// <summary>
        /// registers repairActions, which can be executed depending on the result of the version compairsion.
        /// </summary>
        /// <param name="repairAction">function with the solution graph and the fileversion of the imported file </param>
        void Regist(Func<ISolutionGraph, string, Action> repairAction);
    }
}
