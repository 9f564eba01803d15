/*
 * Collects the articles picked on the accessory page as pairs of article value and quantity.
 * GetArticles walks five lists on that page in a fixed order: cable, small part, rcoax, power
 * supply and plugs. It hands each list to GetArticlesForArticleList, which keeps only the elements
 * that pass HasArticles. All three steps are lazy iterators, so the model is read only when the
 * result is enumerated, and read again on each enumeration.
 */
using System;
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.ArticleActions
{
    class AccessoryArticles : IArticleAction
    {
        private readonly ServiceWrapper _serviceWrapper;

        public AccessoryArticles(ServiceWrapper serviceWrapper)
        {
            _serviceWrapper = serviceWrapper;
        }

        public IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            // A hidden accessory page yields an empty sequence, so no list on it is read even if
            // its options still hold values.
            var accessoryPage = UserSelectionStructureHelper.GetPage(model, "AccessoryPage");
            if (!accessoryPage.Visible)
            {
                yield break;
            }

            // The order of these five loops sets the order of the output, and equal article values
            // from different lists are not merged.
            foreach (var articleTuple in GetArticlesForArticleList(model, IwlanStructureHelper.GetCableAccessoryListFromPage(model)))
            {
                yield return articleTuple;
            }

            foreach (var articleTuple in GetArticlesForArticleList(model, IwlanStructureHelper.GetSmallPartAccessoryListFromPage(model)))
            {
                yield return articleTuple;
            }

            foreach (var articleTuple in GetArticlesForArticleList(model, IwlanStructureHelper.GetRcoaxAccessoryListFromPage(model)))
            {
                yield return articleTuple;
            }

            foreach (var articleTuple in GetArticlesForArticleList(model, IwlanStructureHelper.GetPowerSupplyAccessoryListFromPage(model)))
            {
                yield return articleTuple;
            }

            foreach (var articleTuple in GetArticlesForArticleList(model, IwlanStructureHelper.GetPlugsListFromPage(model)))
            {
                yield return articleTuple;
            }
        }

        /// <summary>
        /// Yields one tuple per child that has a usable article and count, in the order
        /// GetOrderedChildren returns the children; a hidden list yields nothing.
        /// </summary>
        private IEnumerable<Tuple<string, int>> GetArticlesForArticleList(IGraph model, UserSelectionConfiguratorList articleList)
        {
            if (!articleList.Visible)
            {
                yield break;
            }

            var articleElements = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, articleList);

            foreach (var articleElement in articleElements)
            {
                var mlfbOption = IwlanStructureHelper.GetArticleMlfbOption(model, articleElement);
                var countOption = IwlanStructureHelper.GetArticleCountOption(model, articleElement);

                if (!HasArticles(mlfbOption, countOption))
                {
                    continue;
                }


                yield return Tuple.Create(mlfbOption.Value, countOption.Value);
            }
        }

        /// <summary>
        /// Returns true only when both options are visible and set and the count is at least 1. For
        /// example, a count of 0 or -2 drops the element, while a count of 3 yields (value, 3).
        /// </summary>
        private static bool HasArticles(UserSelectionConfiguratorOptionalString mlfbOption,
            UserSelectionConfiguratorOptionalInt countOption)
        {
            if (!mlfbOption.Visible || !mlfbOption.HasValue || !countOption.Visible || !countOption.HasValue ||
                countOption.Value <= 0)
            {
                return false;
            }

            return true;
        }
    }
}
