using System;
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Core
{
    /// <summary>
    /// Base of the article actions of the identification configurators: reads the order numbers and
    /// quantities of single options, article rows, ordered article rows and cable groups.
    /// </summary>
    internal abstract class IdentConfiguratorArticleActionBase : IArticleAction
    {
        public abstract IEnumerable<Tuple<string, int>> GetArticles(IGraph model);

        /// <summary>
        /// Ordered rows carry no quantity: an ordered article is ordered once. Hidden lists and rows
        /// without an order number or not marked ordered add nothing.
        /// </summary>
        protected static IEnumerable<Tuple<string, int>> GetArticlesForOrderedArticleList(IGraph model, UserSelectionConfiguratorList articleList)
        {
            if (!articleList.Visible)
            {
                yield break;
            }

            foreach (var articleRow in UserSelectionConfiguratorListHelper.GetOrderedChildren(model, articleList))
            {
                var mlfbOption = CommonStructureHelper.GetOrderedArticleMlfbOption(model, articleRow);
                var orderedOption = CommonStructureHelper.GetOrderedArticleOrderedOption(model, articleRow);
                if (mlfbOption.HasValue && orderedOption.ValueIsEqualTo(true))
                {
                    yield return Tuple.Create(mlfbOption.Value, 1);
                }
            }
        }

        /// <summary>
        /// Rows of a visible list with an order number and a positive count, in list order.
        /// </summary>
        protected static IEnumerable<Tuple<string, int>> GetArticlesForArticleList(IGraph model, UserSelectionConfiguratorList articleList)
        {
            if (!articleList.Visible)
            {
                yield break;
            }

            foreach (var articleRow in UserSelectionConfiguratorListHelper.GetOrderedChildren(model, articleList))
            {
                var mlfbOption = CommonStructureHelper.GetArticleMlfbOption(model, articleRow);
                var countOption = CommonStructureHelper.GetArticleCountOption(model, articleRow);
                if (HasArticlesWithValues(mlfbOption, countOption))
                {
                    yield return Tuple.Create(mlfbOption.Value, countOption.Value);
                }
            }
        }

        /// <summary>
        /// The visible choices of a shown cable group: its single cable options once each,
        /// then its ordered plug and cable accessory rows. Which of them are shown is decided by the
        /// cable actions, from the preassembled choice.
        /// </summary>
        protected static IEnumerable<Tuple<string, int>> GetArticlesForCableGroup(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            if (!cableGroup.Visible)
            {
                yield break;
            }

            var cableOptions = new[]
            {
                CommonStructureHelper.GetPreassembledCablesOption(model, cableGroup),
                CommonStructureHelper.GetAdaptingCablesOption(model, cableGroup),
                CommonStructureHelper.GetExtensionCablesOption(model, cableGroup),
                CommonStructureHelper.GetUnassembledCablesOption(model, cableGroup)
            };
            foreach (var cableOption in cableOptions)
            {
                if (cableOption.Visible && cableOption.HasValue)
                {
                    yield return Tuple.Create(cableOption.Value, 1);
                }
            }

            foreach (var tuple in GetArticlesForOrderedArticleList(model, CommonStructureHelper.GetOrderedPlugsList(model, cableGroup)))
            {
                yield return tuple;
            }

            foreach (var tuple in GetArticlesForOrderedArticleList(model, CommonStructureHelper.GetOrderedCableAccessoryList(model, cableGroup)))
            {
                yield return tuple;
            }
        }

        /// <summary>
        /// A visible order number with a count, whatever the count is.
        /// </summary>
        protected static bool HasArticles(UserSelectionConfiguratorOptionalString mlfbOption, UserSelectionConfiguratorOptionalInt countOption)
        {
            return mlfbOption.Visible && mlfbOption.HasValue && countOption.HasValue;
        }

        /// <summary>
        /// Like <see cref="HasArticles"/>, but a count of 0 or less orders nothing.
        /// </summary>
        protected static bool HasArticlesWithValues(UserSelectionConfiguratorOptionalString mlfbOption, UserSelectionConfiguratorOptionalInt countOption)
        {
            return HasArticles(mlfbOption, countOption) && countOption.Value > 0;
        }
    }
}
