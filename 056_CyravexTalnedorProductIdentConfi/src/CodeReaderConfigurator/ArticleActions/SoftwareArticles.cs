/*
 * Lists the software order lines for the system page: rows from the text, verification and pattern
 * software lists, in that order, each read through the base class's ordered-row helper. Nothing is
 * produced while the system page is hidden.
 */
using System;
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.ArticleActions
{
    internal class SoftwareArticles : IdentConfiguratorArticleActionBase
    {
        public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            var page = UserSelectionStructureHelper.GetPage(model, CodeReaderStructureNames.SystemPage.Name);
            // This is the same page gate as in MobileReaderArticles, so both actions go empty
            // together when the system page is hidden. The check runs lazily, on first
            // enumeration.
            if (!page.Visible) yield break;

            foreach (var tuple in GetArticlesForOrderedArticleList(model, 
                CodeReaderStructureHelper.GetSoftwareTextList(model)))
            {
                yield return tuple;
            }

            foreach (var tuple in GetArticlesForOrderedArticleList(model, 
                CodeReaderStructureHelper.GetSoftwareVerificationList(model)))
            {
                yield return tuple;
            }

            foreach (var tuple in GetArticlesForOrderedArticleList(model, 
                CodeReaderStructureHelper.GetSoftwarePatternList(model)))
            {
                yield return tuple;
            }
        }
    }
}
