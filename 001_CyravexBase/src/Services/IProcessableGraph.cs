using System.Collections.Generic;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Graph.GraphPathValues;

namespace Cyravex.Base.Services
{
    /// <summary>
    ///   Interface for an graph in product configuration which could be processed.
    ///   In production there are usually xml-based graphs which can be processed with this interface
    ///   but there could be also 'c#-based" graphs which implement also this interface as a small implementation helper
    /// </summary>
    public interface IProcessableGraph
    {
        /// <summary>
        ///   The underlying graph of the processable graph
        /// </summary>
        IXGraph Graph { get; }

        /// <summary>
        /// Current mapping from copied graph elements to template graph elements.
        /// </summary>
        /// <returns></returns>
        Dictionary<IXNode, GraphElementInstanceId> GetCopiedElementToTemplateGroupElementIndexMap();

        /// <summary>
        /// Returns a dictionary to describe the necessary graph paths in a serialized um moduleaccessory values
        /// </summary>
        /// <param name="selectMode">Gets whether this instance's session only values or also the default values should be used</param>
        IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValues(GraphPathValuesSelectMode selectMode = GraphPathValuesSelectMode.UseUserValueAndDefaultValue);

        /// <summary>
        ///   processes all elements of the underlying graph
        /// </summary>
        void Process();

        /// <summary>
        ///   only proccesses the (parent and) children of the edited node
        /// </summary>
        void Process(IXNode editedNode);
        /// <summary>
        /// Resets the cached state of the processable graph.
        /// </summary>
        void ResetCache();

        /// <summary>
        /// Selects only the articles defined by the given mlfbs
        /// </summary>
        void RestoreSelection(IEnumerable<string> mlfbs);

        /// <summary>
        /// Sets the graph path values into the graph before process operations takes places
        /// </summary>
        void SetGraphPathValues(IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues);
    }
}
