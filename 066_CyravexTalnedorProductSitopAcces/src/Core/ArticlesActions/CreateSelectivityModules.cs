using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using System;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core.ArticlesActions
{
    /// <summary>
    /// Bei den Selektivitätsmodulen wird eine MLFB mit Anzahl erwartet, die Elemente der Liste mit den einzelnen Modulen
    /// stellen aber aktuell eine MLFB mit Anzahl Optionen bereit. Aus diesem Grund muss hier aus den Listenelementen die 
    /// Gesamtanzahl berechnet werden und die Artikel summiert werden.
    /// </summary>
    internal class CreateSelectivityModules : IArticleAction
    {
        /// <summary>
        /// Yields one tuple with quantity 1 per configured module; for example, a list element with
        /// count 3 yields its article number three times.
        /// </summary>
        public IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            var currentDistribution = StructureHelper.GetCurrentDistributionOption(model);
            // A null distribution flag yields nothing, the same as false.
            if (currentDistribution.HasValue)
            {
                if (!currentDistribution.Value) yield break;

                var selectivityModulesList = StructureHelper.GetSelectivityModulesListOption(model);
                var children = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, selectivityModulesList);
                foreach (var element in children)
                {
                    var articleNumber = StructureHelper.GetModuleMlfbOption(model, element);
                    var count = StructureHelper.GetModuleCountOption(model, element);
                    // A missing count stops the whole enumeration, so elements after it produce no
                    // articles.
                    if (!count.HasValue) break;

                    //every element in this list represents just one article, but the count is relevant for the configuration (sum)...
                    //so we have to multiply here by adding the same article as often as configured
                    for (int i = 0; i < count.Value; i++)
                    {
                        yield return new Tuple<string, int>(articleNumber.Value, 1);
                    }                   
                }
            }
        }
    }
}
