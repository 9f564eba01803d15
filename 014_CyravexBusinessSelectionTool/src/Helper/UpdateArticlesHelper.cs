using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Business.SelectionTool.Helper
{
    /// <summary>
    /// Helper class to update the articles of a device
    /// </summary>
    public static class UpdateArticlesHelper
    {
        /// <summary>
        /// Adds the given articles to device.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="device">The device.</param>
        /// <param name="mlfbsToAdd">The mlfbs to add.</param>
        private static void AddArticlesToDevice(IProductService productService, ISolutionGraph solutionGraph, Device device, IEnumerable<string> mlfbsToAdd)
        {
            var existingArticles = solutionGraph.GetArticles<Article>(device).ToList();

            // Grouping turns repeated MLFBs into one entry with a count, e.g. A, A, B gives A×2
            // and B×1.
            var mlfbGroups = mlfbsToAdd.GroupBy(mlfb => mlfb);

            foreach (var mlfbGroup in mlfbGroups)
            {
                // Articles with networked interfaces are added one instance per occurrence, since
                // each needs its own interfaces and ports.
                if (
                    productService.GetNetworkInterfacesWithNetworkPorts(mlfbGroup.Key)
                        .Any())
                {
                    var articlesForAdding =
                        Enumerable.Repeat(mlfbGroup.Key, mlfbGroup.Count())
                        .Select(mlfb => SolutionProductHelper.CreateArticle(mlfb, productService, device.DeviceTypeId));

                    foreach (var articleForAdding in articlesForAdding)
                    {
                        articleForAdding.IsOrder = device.IsOrder;
                        solutionGraph.AddArticle(device, articleForAdding);

                        SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(
                            articleForAdding,
                            solutionGraph,
                            productService);
                    }
                }
                else
                {
                    // Articles without network ports are merged into one article whose proposed
                    // quantity carries the count.
                    var existingArticle = existingArticles.FirstOrDefault(article => article.Mlfb == mlfbGroup.Key);
                    if (null == existingArticle)
                    {
                        var articleFroAdding = SolutionProductHelper.CreateArticle(mlfbGroup.Key, productService, device.DeviceTypeId);
                        articleFroAdding.IsOrder = device.IsOrder;
                        solutionGraph.AddArticle(device, articleFroAdding);

                        SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(
                            articleFroAdding,
                            solutionGraph,
                            productService);

                        // Set after the article is added, so the quantity holds the full count of
                        // the group.
                        articleFroAdding.ProposedOrderQuantity = mlfbGroup.Count();
                    }
                    else
                    {
                        existingArticle.ProposedOrderQuantity += mlfbGroup.Count();
                    }
                }
            }
        }

        /// <summary>
        /// Updates an Engineering System solution article.
        /// </summary>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="mlfbsToAdd">The mlfbs to add.</param>
        public static void UpdateArticles(ISolutionGraph solutionGraph, IProductService productService, Device device,
            IEnumerable<string> mlfbsToAdd)
        {
            // Nothing is protected from removal in this overload.
            UpdateArticles(solutionGraph, productService, device, mlfbsToAdd, Enumerable.Empty<string>());
        }

        /// <summary>
        /// Updates the solution graph target device's article list with the given article list.
        /// </summary>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="mlfbsToAdd">The mlfb articles to be added.</param>
        /// <param name="mlfbsToKeep">The mlfb articles that should under any circumstances be kept.</param>
        public static void UpdateArticles(ISolutionGraph solutionGraph, IProductService productService, Device device,
            IEnumerable<string> mlfbsToAdd, IEnumerable<string> mlfbsToKeep)
        {
            // Articles whose MLFB is in the keep set are neither decremented nor removed.
            var toKeep = new HashSet<string>(mlfbsToKeep);
            var existingArticles =
                solutionGraph.GetArticles<Article>(device).Where(a => !toKeep.Contains(a.Mlfb)).ToList();

            // A working copy: MLFBs matched by existing articles are taken out so only the
            // remainder gets added.
            var mlfbsToAddCopy = mlfbsToAdd.ToList();

            foreach (var article in existingArticles)
            {
                // Each unit of proposed quantity is matched against one requested MLFB; e.g.
                // quantity 3 with two requests keeps 2 and decrements by 1.
                foreach (var existingMlfb in Enumerable.Repeat(article.Mlfb, article.ProposedOrderQuantity))
                {
                    if (mlfbsToAddCopy.Any(mlfb => mlfb == existingMlfb))
                    {
                        mlfbsToAddCopy.Remove(existingMlfb);
                        continue;
                    }

                    article.ProposedOrderQuantity -= 1;
                }

                // An article whose quantity falls below 1 is removed from the graph if it is still
                // there.
                if (solutionGraph.ExistsIdentifiable(article) && article.ProposedOrderQuantity < 1)
                    solutionGraph.Remove(article, true);
            }

            // Only the requested MLFBs not matched by existing articles are added.
            AddArticlesToDevice(productService, solutionGraph, device, mlfbsToAddCopy);
        }
    }
}
