using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.SelectionTool.Services
{
    /// <summary>
    /// the decision graph service
    /// </summary>
    public interface IDecisionGraphService
    {
        /// <summary>
        /// returns the current instance of the decision graph
        /// </summary>
        IDecisionGraph GetGraph();

        /// <summary>
        /// sets the current instance of the decision graph to the device family
        /// </summary>
        void SetGraph(DeviceFamily deviceFamily);

        /// <summary>
        /// sets the current instance of the decision graph to the decision graph for the device family layer
        /// </summary>
        void SetGraph(CatalogItem deviceFamilyLayer);
    }
}
