/*
 * Builds the lights and filter order lines: internal lights, external lights, their cables, their
 * holder and the filter. Each option with a value adds one pair with a quantity of one.
 */
using System;
using System.Collections.Generic;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.ArticleActions
{
    internal class LightAndFilterArticles : IdentConfiguratorArticleActionBase
    {
        public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            // The list is filled eagerly, so all five options are read when GetArticles is called,
            // and the returned list can be enumerated again without reading the model a second
            // time.
            var result = new List<Tuple<string, int>>();

            var internalLights = CodeReaderStructureHelper.GetInternalLightsOption(model);
            if (internalLights.HasValue)
                result.Add(Tuple.Create(internalLights.Value, 1));

            var externalLights = CodeReaderStructureHelper.GetExternalLightsOption(model);
            if (externalLights.HasValue)
                result.Add(Tuple.Create(externalLights.Value, 1));

            var externalLightsCables = CodeReaderStructureHelper.GetExternalLightsCablesOption(model);
            if (externalLightsCables.HasValue)
                result.Add(Tuple.Create(externalLightsCables.Value, 1));

            var externalLightsHolder = CodeReaderStructureHelper.GetExternalLightsHolderOption(model);
            if (externalLightsHolder.HasValue)
                result.Add(Tuple.Create(externalLightsHolder.Value, 1));

            var filter = CodeReaderStructureHelper.GetFiltersOption(model);
            if (filter.HasValue)
                result.Add(Tuple.Create(filter.Value, 1));

            // With no option set, an empty list is returned, never null.
            return result;
        }
    }
}
