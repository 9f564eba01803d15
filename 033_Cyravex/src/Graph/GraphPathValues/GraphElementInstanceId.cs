/*
 * Pairs a graph element with an optional template instance index; GraphPathFactory unpacks both
 * into a GraphElementContext to start a path.
 */
namespace Cyravex.Graph.GraphPathValues
{
    public class GraphElementInstanceId
    {
        #region Constructors
        //---------------------------------------------------------------------------------
        public GraphElementInstanceId(IGraphElement graphElement, int? templateInstanceIndex = null)
        {
            GraphElement = graphElement;
            // Null is the default and means no Index part appears in the path.
            TemplateInstanceIndex = templateInstanceIndex;
        }

        #endregion // Constructors

        #region Properties

        //---------------------------------------------------------------------------------
        public IGraphElement GraphElement { get; set; }

        //---------------------------------------------------------------------------------
        public int? TemplateInstanceIndex { get; set; }

        #endregion // Properties
    }
}
