/*
 * Adapts an IProductDefinitionGraph and a ConditionedActionProcessor to IProcessableGraph.
 * Processing, cache reset, selection restore and the copied-element index map are handed to the
 * processor. Graph path values are read and written through GraphPathValueHelper. Both the graph
 * and the processor are set once in the constructor and shared by every call.
 */
using System.Collections.Generic;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Graph.GraphPathValues;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;

namespace Cyravex.Business.ProductDefinition.Services
{
    public class ProcessableGraph : IProcessableGraph
    {
        private readonly IProductDefinitionGraph _graph;
        private readonly ConditionedActionProcessor _processor;

        public ProcessableGraph( IProductDefinitionGraph graph, ConditionedActionProcessor processor )
        {
            _graph = graph;
            _processor = processor;
        }

        /// <summary>
        /// Exposes the wrapped product definition graph through its IXGraph view.
        /// </summary>
        public IXGraph Graph
        {
            get { return _graph; }
        }

        public Dictionary<IXNode, GraphElementInstanceId> GetCopiedElementToTemplateGroupElementIndexMap()
        {
            return _processor.GetCopiedElementToTemplateGroupElementIndexMap();
        }

        public IEnumerable< KeyValuePair< string, IScalarTypeDictionary< string, object > > > GetGraphPathValues(
            GraphPathValuesSelectMode selectMode = GraphPathValuesSelectMode.SelectExisting)
        {
            // The helper receives this wrapper rather than the raw graph.
            return GraphPathValueHelper.GetGraphPathValues(this, selectMode);
        }

        public void Process()
        {
            // Differs from Process(IXNode) only in passing null instead of an edited element.
            _processor.Process(null);
        }

        public void Process(IXNode editedNode)
        {
            // A node that is not an InputElement reaches the processor as null, so it is handled
            // the same way as Process().
            _processor.Process(editedNode as InputElement);
        }

        public void ResetCache()
        {
            _processor.Reset();
        }

        public void RestoreSelection(IEnumerable<string> mlfbs)
        {
            _processor.RestoreSelection(mlfbs);
        }

        public void SetGraphPathValues(IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues)
        {
            // Writing uses the raw graph together with the processor, whereas reading goes through
            // this wrapper.
            GraphPathValueHelper.SetProductDefinitionGraphValues( _graph, graphPathValues, _processor );
        }
    }
}
