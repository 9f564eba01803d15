/*
 * Produces at most one order line, the mobile reader with its count, and only while the system
 * page is visible and HasArticlesWithValues accepts both options.
 */
using System;
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.ArticleActions
{
    internal class MobileReaderArticles : IdentConfiguratorArticleActionBase
    {
        public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            var page = UserSelectionStructureHelper.GetPage(model, CodeReaderStructureNames.SystemPage.Name);
            if (!page.Visible) yield break;

            var codeReaderMlfb = CodeReaderStructureHelper.GetMobileReaderMlfbOption(model);
            var codeReaderCount = CodeReaderStructureHelper.GetMobileReaderCountOption(model);
            // Example: with the reader option set and the count option at 3, the single pair
            // carries that option's string and 3.
            if (HasArticlesWithValues(codeReaderMlfb, codeReaderCount))
                yield return Tuple.Create(codeReaderMlfb.Value, codeReaderCount.Value);
        }
    }
}
