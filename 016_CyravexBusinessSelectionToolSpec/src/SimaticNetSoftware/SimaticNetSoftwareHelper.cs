/*
 * Finds the communication processor article of a PC communication-processor device and lists the
 * software articles in that article's catalog. GetCommunicationProcessorArticle yields article
 * ids. GetAvailableSoftwareForCp resolves such ids in the graph, fetches each catalog under a
 * synthetic parent and reduces the result to distinct article Mlfbs.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.Business.SelectionTool.Specific.SimaticNetSoftware
{
    public static class SimaticNetSoftwareHelper
    {
        private static CatalogItem CreateParentCatalogItem(Cyravex.Business.Model.IArticle cp)
        {
            // The catalog is requested under a two-level parent: the processor's Mlfb at position
            // "0", with a "Software" item at "0.1" beneath it.
            var catalogItem = new CatalogItem(cp.Mlfb, string.Empty, null, null, null) { Position = "0" };

            var result = new CatalogItem("Software", string.Empty, null, null, catalogItem)
            {
                Position = "0.1"
            };

            return result;
        }

        /// <summary>
        /// The software articles in the "Software" folder of the accessory catalog of each given communication
        /// processor (ids of its articles in the solution graph), each once.
        /// </summary>
        public static IEnumerable<string> GetAvailableSoftwareForCp(ISolutionGraph solutionGraph, IProductService productService,
            IEnumerable<string> communicationProcessorIds)
        {
            return communicationProcessorIds
                .Select(id => solutionGraph.GetIdentifiable<Article>(id))
                .Where(cp => cp != null)
                .SelectMany(cp => productService.GetCatalog(cp.Mlfb, CreateParentCatalogItem(cp)))
                .Where(catalogItem => catalogItem.IsArticle)
                .Select(catalogItem => catalogItem.Mlfb)
                .Distinct();
        }

        public static IEnumerable<string> GetCommunicationProcessorArticle(Device cpDevice,
            ISolutionGraph solutionGraph, IProductService productService)
        {
            if (cpDevice == null)
            {
                return Enumerable.Empty<string>();
            }

            //CommunicationProcessorPc device type check is HARD-CODED
            if (cpDevice.DeviceTypeId != "CommunicationProcessorPc")
            {
                return Enumerable.Empty<string>();
            }

            // Only the first child article in the CommunicationProcessor group is used, so the
            // result holds at most one id; every failed check returns an empty sequence.
            var articleCP = solutionGraph.GetChildren<Article>(cpDevice)
                .FirstOrDefault(article =>
                    productService.IsMemberOfArticleGroup(article.Mlfb, "CommunicationProcessor"));

            if (articleCP == null)
            {
                return Enumerable.Empty<string>();
            }

            var result = new List<string> { articleCP.Id };
            return result;
        }
    }
}
