/*
 * Yields the Mlfb/count pairs for the connection cable group through GetArticlesForCableGroup, but
 * only when the page named "ConnectionPage" is visible.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using System;
using Cyravex.Talnedor.Product.IdentConfigurator.Controls;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.ArticleActions
{
    internal class ConnectionPageArticles : IdentConfiguratorArticleActionBase
    {
        public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            var connectionPage = Base.UserSelection.Engine.Helper.UserSelectionStructureHelper.GetPage(model, "ConnectionPage");
            // Because the method is an iterator, this check runs when enumeration starts, and a
            // hidden page gives an empty sequence.
            if (!connectionPage.Visible)
            {
                yield break;
            }
            var cableGroup = CommonStructureHelper.GetConnectionCableGroup(model);
            foreach (var tuple in GetArticlesForCableGroup(model, cableGroup))
            {
                yield return tuple;
            }
        }
    }
}
