/*
 * Lists the plugs a port can take for a cable type group. Plugs removed by ExceptSiplus are
 * dropped, and so are plugs in the FC cable groups when the relevant interface module reports that
 * no FC plugs are available.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Specific.Plugs
{
    public static class PlugHelper
    {
        public static bool NeedToFilterFcPlugs(Article article, ISolutionGraph solutionGraph,
            IProductService productService)
        {
            var filterArticle = article;
            // An article outside the Interfacemodule group is replaced by its parent article; when
            // there is no parent, nothing is filtered.
            if (!productService.IsMemberOfArticleGroup(filterArticle.Mlfb, "Interfacemodule"))
            {
                filterArticle = solutionGraph.GetParent<Article>(article);
                if (filterArticle == null)
                {
                    return false;
                }
            }
            var fcPlugsAvailable = productService.GetPropertyValueById(filterArticle.Mlfb, "FcPlugsAvailable");

            // A missing property means no filtering; only an explicit false turns the filter on.
            return !fcPlugsAvailable.IsNull && !fcPlugsAvailable.AsBool();
        }

        public static List<Plug> GetPossiblePlugs(Port port, string cableTypeGroup, IGroupService groupService,
            ISolutionGraph solutionGraph, IProductService productService)
        {
            var possiblePlugMlfbs = new List<string>(groupService.GetIntersectGroupMembers(port.PlugTypeGroup,
                cableTypeGroup, "Plug").ToList());

            possiblePlugMlfbs = productService.ExceptSiplus(possiblePlugMlfbs).ToList();
            // The check starts from the parent article of the port's owner and may step up once
            // more inside NeedToFilterFcPlugs.
            if (NeedToFilterFcPlugs(solutionGraph.GetParent<Article>(port.Source), solutionGraph, productService))
            {
                return possiblePlugMlfbs.Where(mlfb =>
                    !productService.IsMemberOfArticleGroup(mlfb, "IE_FC_Cable_2x2")
                    && !productService.IsMemberOfArticleGroup(mlfb, "IE_FC_Cable_4x2"))
                    .Select(plugMlfb => new Plug(plugMlfb)).ToList();
            }
            return possiblePlugMlfbs.Select(plugMlfb => new Plug(plugMlfb)).ToList();
        }
    }
}
