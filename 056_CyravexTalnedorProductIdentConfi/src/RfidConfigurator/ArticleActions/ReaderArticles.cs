/*
 * Lists the stationary reader order lines as (article number, quantity) pairs: the chosen reader
 * with the reader count, followed by each pair the base helper returns for the reader accessory
 * list. Nothing is yielded while the TransponderAndReaderPage is hidden, and the reader line is
 * skipped when HasArticlesWithValues rejects its two options.
 */
using System;
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.ArticleActions
{
   internal class ReaderArticles : IdentConfiguratorArticleActionBase
   {
      public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
      {
         var transponderAndReaderPage = UserSelectionStructureHelper.GetPage(model, "TransponderAndReaderPage");
         if (transponderAndReaderPage.Visible == false)
         {
            yield break;
         }
         var readerMlfb = RfidStructureHelper.GetReaderMlfbOption(model);
         var readerCount = RfidStructureHelper.GetReaderCountOption(model);
         if (HasArticlesWithValues(readerMlfb, readerCount))
         {
            yield return Tuple.Create(readerMlfb.Value, readerCount.Value);
         }

         foreach (var articles in GetArticlesForOrderedArticleList(model, RfidStructureHelper.GetReaderAccessoryList(model)))
         {
            yield return articles;
         }
      }
   }
}
