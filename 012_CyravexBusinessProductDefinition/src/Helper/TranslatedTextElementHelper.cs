/*
 * Looks up and strips the translation nodes attached to business objects in a graph.
 * GetTranslations reads only aggregation edges leading out of one node, while
 * RemoveTranslatedTextElementsInGraph clears every TranslatedTextElement node from the whole
 * graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Helper
{
    public static class TranslatedTextElementHelper
    {
        /// <summary>
        /// Gets the translations.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="businessObject">The business object.</param>
        /// <returns></returns>
        public static IEnumerable<TranslatedTextElement> GetTranslations(IXGraph graph, IXNode businessObject)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");

            if (businessObject == null)
                throw new ArgumentNullException("businessObject");

            // The result is copied into a list, so later changes to the graph do not alter what
            // the caller already holds. Targets of other node types on these edges are dropped.
            return graph.GetNodesFromOutgoingEdges(businessObject, AggregationType.Aggregation).OfType<TranslatedTextElement>().ToList();
        }

		public static void RemoveTranslatedTextElementsInGraph(IXGraph productDefinitionGraph)
		{
			// The nodes are collected first so that RemoveNodes does not run while the Nodes
			// sequence is still being enumerated.
			var translatedTextElements = productDefinitionGraph.Nodes.OfType<TranslatedTextElement>().ToList();
			productDefinitionGraph.RemoveNodes(translatedTextElements);
		}

    }
}
