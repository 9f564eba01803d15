using Cyravex.Business.SelectionTool.Services;
using System.Linq;

namespace Cyravex.Business.SelectionTool.Migration.Helper
{
    /// <summary>
    ///     Helper arround the network of a migrated solution
    /// </summary>
    public static class MigratedNetworkHelper
    {
        /// <summary>
        ///     Checks if an article supports profibus
        /// </summary>
        /// <param name="productService">Service to get information about the mlfb</param>
        /// <param name="mlfb">Mlfb to check</param>
        /// <returns>True if it supports profibus otherwise false</returns>
        public static bool ArticleSupportsProfibus(IProductService productService, string mlfb)
        {
            // Only the interface side of each pair is inspected; the match on "Profibus" is exact
            // and case-sensitive, so any other spelling of the network type yields false.
            return productService.GetNetworkInterfacesWithNetworkPorts(mlfb).Select(pair => pair.Key.NetworkType).Contains("Profibus");
        }
    }
}
