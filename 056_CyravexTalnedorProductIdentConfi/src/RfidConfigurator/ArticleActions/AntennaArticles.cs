/*
 * Lists the antenna-related order lines of the RFID configurator as (article number, quantity)
 * pairs. It lists none while the TransponderAndReaderPage is hidden. The order is fixed: the main
 * antenna with the antenna count, the optional antenna with the reader count, the antenna
 * accessory list, and the antenna cable with the antenna count. Each single entry is yielded only
 * when the base check HasArticlesWithValues accepts its option pair.
 */
using System;
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.ArticleActions
{
   internal class AntennaArticles : IdentConfiguratorArticleActionBase
   {
      public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
      {
         var transponderAndReaderPage = UserSelectionStructureHelper.GetPage(model, "TransponderAndReaderPage");
         if (transponderAndReaderPage.Visible == false)
         {
            yield break;
         }
         var antennaMlfb = RfidStructureHelper.GetAntennaMlfbOption(model);
         var antennaCount = RfidStructureHelper.GetAntennaCountOption(model);
         if (HasArticlesWithValues(antennaMlfb, antennaCount))
         {
            yield return Tuple.Create(antennaMlfb.Value, antennaCount.Value);
         }

         var optionalAntennaMlfb = RfidStructureHelper.GetOptionalAntennaMlfbOption(model);
         var readerCount = RfidStructureHelper.GetReaderCountOption(model);
         // The optional antenna is counted per reader, so three readers give three optional
         // antennas whatever the antenna count is.
         if (HasArticlesWithValues(optionalAntennaMlfb, readerCount))
         {
            yield return Tuple.Create(optionalAntennaMlfb.Value, readerCount.Value);
         }

         foreach (var articles in GetArticlesForOrderedArticleList(model, RfidStructureHelper.GetAntennaAccessoryList(model)))
         {
            yield return articles;
         }

         var antennaCableOption = RfidStructureHelper.GetAntennaCableOption(model);
         var antennaCountOption = RfidStructureHelper.GetAntennaCountOption(model);
         // The cable shares the antenna count, so each antenna gets one cable.
         if (HasArticlesWithValues(antennaCableOption, antennaCountOption))
         {
            yield return Tuple.Create(antennaCableOption.Value, antennaCountOption.Value);
         }
      }
   }
}
