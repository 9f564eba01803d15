/*
 * Adds one subnet element under the automation project for each network in the solution graph
 * whose type is in the supported list. The factory builds the subnet elements from the filtered
 * networks. Each subnet then gets its property values from the product service before it is
 * appended to the project's children.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Network
{
    internal class SubnetExportConverter : NetworkExportConverterBase
    {
        #region Fields -----------------------------------------------------------------

        private readonly IProductService _productService;

        #endregion Fields

        #region Constructors -----------------------------------------------------------

        public SubnetExportConverter(ISolutionGraph solutionGraph, IProductService productService, CAEXFile caexFile)
            : base(solutionGraph, caexFile)
        {
            _productService = productService;
        }

        #endregion Constructors

        #region Methods ----------------------------------------------------------------

        /// <summary>
        /// InternalElement must not be null here, because ToList throws on a null array.
        /// </summary>
        public override void AddItems()
        {
            var networkConnections = AutomationMlFactory.CreateSubnets(FilterSupportedNetworks());
            var automationProjectElement = AutomationProject;
            foreach (var subnet in networkConnections)
            {
                AutomationMlAttributesHelper.AddSubnetPropertyValues(_productService, subnet);
                // An array cannot grow, so each subnet is added by copying the current children
                // into a list, appending, and writing a new array back.
                var subElements = automationProjectElement.InternalElement.ToList();
                subElements.Add(subnet);
                automationProjectElement.InternalElement = subElements.ToArray();
            }
        }

        /// <summary>
        /// Materializes the graph's networks, then keeps only those whose NetworkType appears in
        /// SupportedNetworkTypes. Unsupported networks are left out of the export.
        /// </summary>
        private IEnumerable<Cyravex.Business.SelectionTool.Model.Network.Network> FilterSupportedNetworks()
        {
            return SolutionGraph.GetIdentifiables<Cyravex.Business.SelectionTool.Model.Network.Network>().ToList()
                .Where(network => TstStructureHelper.SupportedNetworkTypes.Contains(network.NetworkType));
        }

        #endregion Methods
    }
}
