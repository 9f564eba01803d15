/*
 * Keeps a list of repair callbacks. For a given solution graph and file version, it asks each
 * callback in registration order for an action and returns the actions that are not null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Platform.File {
    public class SolutionGraphRepairService : ISolutionGraphRepairService {
        /// <summary>
        /// Throws on a null graph or on a null or empty version. ToList runs every registration
        /// exactly once per call and fixes the order of the result.
        /// </summary>
        public IEnumerable<Action> GetActionsToExecute(ISolutionGraph graph, string fileVersion) {
            if (graph == null) throw new ArgumentNullException("graph");
            if (String.IsNullOrEmpty(fileVersion)) throw new ArgumentNullException("fileVersion");

            // ReSharper disable ConvertClosureToMethodGroup
            return _registrations.Select(registration => registration(graph, fileVersion))
                .Where(repairAction => repairAction != null)
                .ToList();
            // ReSharper restore ConvertClosureToMethodGroup
        }

        public void Regist(Func<ISolutionGraph, string, Action> repairAction) {
            if (repairAction == null) throw new ArgumentNullException("repairAction");
            // Duplicates are kept, so a callback registered twice is asked twice.
            _registrations.Add(repairAction);
        }

        private readonly ICollection<Func<ISolutionGraph, string, Action>> _registrations =
            new List<Func<ISolutionGraph, string, Action>>();
    }
}
