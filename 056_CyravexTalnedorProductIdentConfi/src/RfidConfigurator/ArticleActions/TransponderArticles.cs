/*
 * Lists the transponder order lines as (article number, quantity) pairs, or none while the
 * TransponderAndReaderPage is hidden.
 */
using System;
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.ArticleActions
{
   internal class TransponderArticles : IdentConfiguratorArticleActionBase
   {
      public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
      {
         var transponderAndReaderPage = UserSelectionStructureHelper.GetPage(model, "TransponderAndReaderPage");
         if (transponderAndReaderPage.Visible == false)
         {
            yield break;
         }
         var transponderMlfb = RfidStructureHelper.GetTransponderMlfbOption(model);
         var transponderCount = RfidStructureHelper.GetTransponderCountOption(model);
         // This gates on HasArticles rather than HasArticlesWithValues, which the other RFID
         // article actions use.
         if (HasArticles(transponderMlfb, transponderCount))
         {
            yield return Tuple.Create(transponderMlfb.Value, transponderCount.Value);
         }

         // Accessories are read with GetArticlesForArticleList, not the ordered variant. They are
         // yielded even when the transponder line was skipped.
         foreach (var articles in GetArticlesForArticleList(model, RfidStructureHelper.GetTransponderAccessoryList(model)))
         {
            yield return articles;
         }
      }
   }
}
