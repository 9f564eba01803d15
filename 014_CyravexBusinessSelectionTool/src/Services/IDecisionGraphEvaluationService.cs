/*
 * Evaluates an IDecisionGraph into identifiable strings, filter properties and per-option counts,
 * and builds an ISolutionGraph subgraph from it.
 */
using System.Collections.Generic;
using System.Globalization;
using Cyravex.Business.SelectionTool.Model;

// ReSharper disable once CheckNamespace

namespace Cyravex.Business.SelectionTool.Services
{
    public interface IDecisionGraphEvaluationService
    {
        IEnumerable<string> GetFilteredIdentifiables(
            IDecisionGraph decisionGraph,
            CultureInfo currentCulture);

        int GetCountOfIdentifiablesForOption(
            IEnumerable<string> identifiables,
            SelectionOption selectionOption,
            IDecisionGraph decisionGraph,
            CultureInfo currentCulture);

        IEnumerable<string> GetFilterProperties(IDecisionGraph decisionGraph);

        IDecisionGraph ExecuteSelectionOptionCopies(IDecisionGraph decisionGraph);

        /// <summary>
        /// The out isSingleDeviceType matches the name and type of the CreateSubGraph flag, so a
        /// caller can pass the value straight through.
        /// </summary>
        IEnumerable<string> GetIdentifiables(
            IDecisionGraph decisionGraph,
            DeviceFamily currentDeviceFamily,
            out bool isSingleDeviceType);

        ISolutionGraph CreateSubGraph(IDecisionGraph decisionGraph, CultureInfo currentCulture, bool isSingleDeviceType);
    }
}
