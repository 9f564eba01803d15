using System.Collections.Generic;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;

namespace Cyravex.Business.ProductDefinition.Helper.ConditionedActionSortingHelper
{
    /// <summary>
    /// Sorts the conditioned actions of a graph that run in the given mapping mode by their dependencies.
    /// </summary>
    public static class ConditionedActionSortingHelper
    {
        public static IEnumerable<ConditionedAction> Sort(IProductDefinitionGraph graph, MappingMode mappingMode)
        {
            return new ConditionedActionSorter(graph, mappingMode).Sort();
        }
    }
}
