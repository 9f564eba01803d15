/*
 * Collects the order lines for the code reader's accessory page as pairs of an article string and
 * a quantity. While that page is visible, it streams pairs from each accessory row list in turn,
 * then adds the lens cover and lens cover extender options. The row lists are turned into pairs by
 * the base class's GetArticlesForArticleList or GetArticlesForOrderedArticleList, so this class
 * only picks the lists and their order.
 */
using System;
using System.Collections.Generic;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.ArticleActions
{
    internal class AccessoryArticles : IdentConfiguratorArticleActionBase
    {
        public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            var page = UserSelectionStructureHelper.GetPage(model, CodeReaderStructureNames.AccessoryPage.Name);
            // Because this is an iterator, the visibility check runs on the first MoveNext, not
            // when GetArticles is called; a hidden page yields an empty sequence.
            if (!page.Visible) yield break;

            foreach (var tuple in GetArticlesForArticleList(model, CodeReaderStructureHelper.GetCableAccessoryList(model)))
                yield return tuple;

            foreach (var tuple in GetArticlesForArticleList(model, CodeReaderStructureHelper.GetPowerSupplyAccessoryList(model)))
                yield return tuple;

            // Mounting and lens accessory lists go through the ordered-row variant; the cable,
            // power supply, general, web interface and DiDo lists use the plain one.
            foreach (var tuple in GetArticlesForOrderedArticleList(model, CodeReaderStructureHelper.GetMountingAccessoryList(model)))
                yield return tuple;

            foreach (var tuple in GetArticlesForArticleList(model, CodeReaderStructureHelper.GetGeneralAccessoryList(model)))
                yield return tuple;

            foreach (var tuple in GetArticlesForArticleList(model, CodeReaderStructureHelper.GetWebInterfaceCableList(model)))
                yield return tuple;

            foreach (var tuple in GetArticlesForOrderedArticleList(model, CodeReaderStructureHelper.GetLensAccessoryList(model)))
                yield return tuple;

            foreach (var tuple in GetArticlesForArticleList(model, CodeReaderStructureHelper.GetDiDoCableList(model)))
                yield return tuple;

            // These single options carry no count of their own, so each option with a value adds
            // one unit, and one without a value adds nothing.
            var lensCover = CodeReaderStructureHelper.GetLensCoverOption(model);
            if (lensCover.HasValue)
                yield return Tuple.Create(lensCover.Value, 1);

            var lensCoverExtender = CodeReaderStructureHelper.GetLensCoverExtenderOption(model);
            if (lensCoverExtender.HasValue)
                yield return Tuple.Create(lensCoverExtender.Value, 1);
        }
    }
}
