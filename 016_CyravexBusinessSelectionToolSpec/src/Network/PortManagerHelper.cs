/*
 * Works out which plug articles fit a port for a chosen cable. First it finds the cable's type
 * group: the first of the configured "CableGroups" that the cable article also belongs to. It then
 * takes articles that belong to the port type group, that cable group and "Plug" all at once.
 * These are filtered through MlfbFilterHelper.ExceptSiplus. When the interface module reports that
 * FC plugs are not available, and the port has no connector yet, members of the two IE FC cable
 * groups are removed too. Each remaining article number is wrapped in a Plug.
 */
namespace Cyravex.Business.SelectionTool.Specific.Network
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Cyravex.Business.Services;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Business.SelectionTool.Services;

    public static class PortManagerHelper
    {
        public static IEnumerable<Plug> GetPossiblePlugs(IProductService productService, ISolutionGraph solutionGraph, IGroupService groupService, Article article, string cableMlfb, string portTypeGroup, bool alreadyHasConnector = false)
        {
            if (string.IsNullOrEmpty(portTypeGroup))
            {
                throw new ArgumentNullException("portTypeGroup");
            }

            // An empty "CableGroups" definition is treated as broken data and throws, rather than
            // yielding no plugs.
            var cableGroupNames = groupService.GetGroupMembers("CableGroups").ToList();
            if ((null == cableGroupNames) || !cableGroupNames.Any())
            {
                throw new InvalidOperationException("cable types was not defined in database");
            }

            var usedCableGroupNames = groupService.GetGroupNames(cableMlfb).ToList();
            if ((null == usedCableGroupNames) || !usedCableGroupNames.Any())
            {
                throw new InvalidOperationException("selected cable has no group definitions.");
            }

            // Intersect keeps the order of cableGroupNames. For example, if the groups are [A, B,
            // C] and the cable belongs to [C, B], the result is B. A cable in no configured group
            // gets an empty list, not an exception.
            var cableTypeGroup = cableGroupNames.Intersect(usedCableGroupNames).FirstOrDefault();
            if (string.IsNullOrEmpty(cableTypeGroup))
            {
                return new List<Plug>();
            }

            var plugMlfbs = groupService.GetIntersectGroupMembers(new[] { portTypeGroup, cableTypeGroup, "Plug" }).ToList();
            plugMlfbs = MlfbFilterHelper.ExceptSiplus(productService, plugMlfbs).ToList();

            // Filtering is skipped whenever alreadyHasConnector is true, even if the module lacks
            // FC plug support.
            if (NeedToFilterFcPlugs(productService, solutionGraph, article) && !alreadyHasConnector)
            {
                return plugMlfbs
                    .Where(
                        mlfb =>
                        !productService.IsMemberOfArticleGroup(mlfb, "IE_FC_Cable_2x2")
                        && !productService.IsMemberOfArticleGroup(mlfb, "IE_FC_Cable_4x2"))
                    .Select(plugMlfb => new Plug(plugMlfb)).ToList();
            }

            return plugMlfbs.Select(plugMlfb => new Plug(plugMlfb)).ToList();
        }

        /// <summary>
        /// If the given article is not an interface module, its parent Article is used instead. The
        /// parent is not checked for group membership. With no parent, nothing is filtered.
        /// </summary>
        private static bool NeedToFilterFcPlugs(IProductService productService, ISolutionGraph solutionGraph, Article article)
        {
            var articleInterfaceModule = article;
            if (!productService.IsMemberOfArticleGroup(articleInterfaceModule.Mlfb, KeyValueCollection.Interfacemodule))
            {
                articleInterfaceModule = solutionGraph.GetParent<Article>(article);
                if (null == articleInterfaceModule)
                {
                    return false;
                }
            }

            var fcPlugsAvailableValue = productService.GetPropertyValueById(articleInterfaceModule.Mlfb, KeyValueCollection.FcPlugsAvailable);
            // A missing property gives false, so filtering happens only when the property exists
            // and is explicitly false.
            return !fcPlugsAvailableValue.IsNull && !fcPlugsAvailableValue.AsBool();
        }
    }
}
