/*
 * Yields the cable articles of the communication page as Mlfb/count pairs, lazily, and only while
 * the page named "CommunicationPage" is visible. Four cable groups are each passed to the shared
 * GetArticlesForCableGroup helper. Their results are concatenated in a fixed order: communication,
 * power, hybrid, then non-module cables.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.ArticleActions
{
    internal class CommunicationPageCables : IdentConfiguratorArticleActionBase
    {
        public override IEnumerable<System.Tuple<string, int>> GetArticles(IGraph model)
        {
            var communicationPage = Base.UserSelection.Engine.Helper.UserSelectionStructureHelper.GetPage(model, "CommunicationPage");
            // This is evaluated once, when enumeration begins. If the page is hidden, none of the
            // four groups is fetched and the result is empty.
            if (!communicationPage.Visible)
            {
                yield break;
            }

            var cableGroup = CommonStructureHelper.GetCommunicationCableGroup(model);
            foreach (var tuples in GetArticlesForCableGroup(model, cableGroup))
            {
                yield return tuples;
            }

            var powerCableGroup = CommonStructureHelper.GetPowerCableGroup(model);
            foreach (var tuples in GetArticlesForCableGroup(model, powerCableGroup))
            {
                yield return tuples;
            }

            var hybridCableGroup = CommonStructureHelper.GetHybridCableGroup(model);
            foreach (var tuples in GetArticlesForCableGroup(model, hybridCableGroup))
            {
                yield return tuples;
            }

            var nonModuleCableGroup = CommonStructureHelper.GetNonModuleCableGroup(model);
            foreach (var tuples in GetArticlesForCableGroup(model, nonModuleCableGroup))
            {
                yield return tuples;
            }
        }
    }
}
