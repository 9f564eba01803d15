/*
 * Turns the camera and lens page into order lines: the stationary reader and its lens, each at the
 * stationary reader count, followed by the special lens accessory rows. Nothing is produced while
 * that page is hidden.
 */
using System;
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.ArticleActions
{
    internal class CameraAndLensArticles : IdentConfiguratorArticleActionBase
    {
        public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            var page = UserSelectionStructureHelper.GetPage(model, CodeReaderStructureNames.CameraAndLensPage.Name);
            if (!page.Visible) yield break;

            var codeReaderMlfb = CodeReaderStructureHelper.GetStationaryReaderMlfbOption(model);
            var codeReaderCount = CodeReaderStructureHelper.GetStationaryReaderCountOption(model);
            // A pair is yielded only when HasArticlesWithValues accepts both options, because
            // .Value is read from each right after.
            if (HasArticlesWithValues(codeReaderMlfb, codeReaderCount))
                yield return Tuple.Create(codeReaderMlfb.Value, codeReaderCount.Value);

            var lensMlfb = CodeReaderStructureHelper.GetLensMlfbOption(model);
            var readerCount = CodeReaderStructureHelper.GetStationaryReaderCountOption(model);
            // The lens line takes its quantity from the stationary reader count, read through a
            // second call to the same getter, so lens and reader come out in equal numbers.
            if (HasArticlesWithValues(lensMlfb, codeReaderCount))
                yield return Tuple.Create(lensMlfb.Value, readerCount.Value);

            foreach (var tuple in GetArticlesForOrderedArticleList(model,
                CodeReaderStructureHelper.GetSpecialLensAccessoryList(model)))
            {
                yield return tuple;
            }
        }
    }
}
