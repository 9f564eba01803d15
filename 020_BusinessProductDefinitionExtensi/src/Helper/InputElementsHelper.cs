/*
 * Attaches InputElementProperties to an InputElements node and reads them back across every
 * InputElements root under the graph's ChangeSet. Writes go through ChangeSetHelper.Add.
 */
namespace Business.ProductDefinition.Extension.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Business.ProductDefinition.Extension.Structure;

    using Cyravex.FrameworkExtension.Graph;

    using Cyravex;
    using Cyravex.Business.Model;

    public static class InputElementsHelper
    {
        /// <summary>
        /// Throws from ChangeSetHelper.Add if inputElements is not already a node of the graph.
        /// </summary>
        public static void Add(
            IChangeSetGraph graph,
            InputElements inputElements,
            params InputElementProperties[] inputElementProperties)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == (IdentifiableKeyValueContainer<string, string, object>)inputElements)
            {
                throw new ArgumentNullException("inputElements");
            }

            ChangeSetHelper.Add(graph, inputElements, inputElementProperties.OfType<IBusinessObject>().ToArray());
        }

        /// <summary>
        /// Flattens the outgoing-edge targets of every InputElements root into one sequence of
        /// InputElementProperties. A null func is replaced by one that accepts all. The query is
        /// deferred, so func runs only when the result is enumerated.
        /// </summary>
        public static IEnumerable<InputElementProperties> GetInputElementProperties(
            IChangeSetGraph graph, 
            Func<InputElementProperties, bool> func = null)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (func == null)
            {
                func = inputElementProperties => true;
            }

            return
                ChangeSetHelper.GetChangeSetRoots<InputElements>(graph)
                    .SelectMany(input => input.GetOutgoingEdges().Select(edge => edge.Target)
                            .OfType<InputElementProperties>().Where(item => func(item)));
        }
    }
}
