/*
 * Serves as the input for GraphElementTerm. It holds the element whose Id is written into the term
 * and an optional template instance index, which adds an Index part when set.
 */
namespace Cyravex.Graph.GraphPathValues
{
    public class GraphElementContext
    {
        #region Constructors
        //---------------------------------------------------------------------------------
        public GraphElementContext(IGraphElement graphElement, int? templateInstanceIndex = null)
        {
            NodeEdgeElement = graphElement;
            // A null index leaves the Index part out of the rendered term.
            TemplateInstanceIndex = templateInstanceIndex;
        }

        #endregion // Constructors

        #region Properties

        //---------------------------------------------------------------------------------
        public IGraphElement NodeEdgeElement { get; set; }

        //---------------------------------------------------------------------------------
        public int? TemplateInstanceIndex { get; set; }

        #endregion // Properties
    }
}
