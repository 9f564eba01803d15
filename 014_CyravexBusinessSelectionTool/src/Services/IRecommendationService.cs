/*
 * Suggests catalog items for one or several identifiables within a solution graph, and gives a
 * recommendation count for the graph as a whole.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

// ReSharper disable once CheckNamespace

namespace Cyravex.Business.SelectionTool.Services
{
    public interface IRecommendationService
    {
        IEnumerable<CatalogItem> GetRecommendationForIdentifiable(string identifiable, ISolutionGraph solutionGraph);

        IEnumerable<CatalogItem> GetRecommendationForIdentifiables(IEnumerable<string> identifiables, ISolutionGraph solutionGraph);

        int GetRecommendationsCount(ISolutionGraph solutionGraph);
    }
}
