/*
 * Lists the handheld reader order lines as (article number, quantity) pairs. It yields nothing
 * while the TransponderAndReaderPage is hidden. The order is: handheld reader, handheld antenna,
 * antenna cable, then the accessory list and the spare part list.
 */
using System;
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.ArticleActions
{
   internal class HandheldArticles : IdentConfiguratorArticleActionBase
   {
      public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
      {
         var transponderAndReaderPage = UserSelectionStructureHelper.GetPage(model, "TransponderAndReaderPage");
         if (transponderAndReaderPage.Visible == false)
         {
            yield break;
         }
         var handheldReaderMlfb = RfidStructureHelper.GetHandheldReaderMlfbOption(model);
         var handheldReaderCount = RfidStructureHelper.GetHandheldReaderCountOption(model);

         if (HasArticlesWithValues(handheldReaderMlfb, handheldReaderCount))
         {
            yield return Tuple.Create(handheldReaderMlfb.Value, handheldReaderCount.Value);
         }

         var handheldAntennaMlfb = RfidStructureHelper.GetHandheldAntennaMlfbOption(model);

         // The antenna reuses the handheld reader count, so four readers give four antennas. It
         // can still be skipped by the base check after the reader line was yielded.
         if (HasArticlesWithValues(handheldAntennaMlfb, handheldReaderCount))
         {
            yield return Tuple.Create(handheldAntennaMlfb.Value, handheldReaderCount.Value);
         }

         var handheldAntennaCable = RfidStructureHelper.GetHandheldAntennaCableList(model);
         // The cable has no count option, so when its list is visible and set, exactly one is
         // ordered.
         if (handheldAntennaCable.Visible && handheldAntennaCable.HasValue)
         {
            yield return Tuple.Create(handheldAntennaCable.Value, 1);
         }

         // Accessories come before spare parts, and both go through the base helper for ordered
         // article lists.
         foreach (var articles in GetArticlesForOrderedArticleList(model, RfidStructureHelper.GetHandheldReaderAccessoryList(model)))
         {
            yield return articles;
         }

         foreach (var articles in GetArticlesForOrderedArticleList(model, RfidStructureHelper.GetHandheldReaderSparePartList(model)))
         {
            yield return articles;
         }
      }
   }
}
