/*
 * Turns the selected software option of the software controller configurator into the article
 * list.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.Helper;
using System;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.ArticleActions
{
    /// <summary>
    /// Provides the matching article for the selected software.
    /// </summary>
    internal class SoftwareControllerArticles : SoftwareControllerConfiguratorArticleActions
    {
        public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            UserSelectionConfiguratorOptionalString softwareOption = SoftwareControllerConfiguratorStructureHelper.GetSoftwareOption(model);
            // With no software selected, the sequence is empty; otherwise it holds the value
            // paired with 1.
            if (softwareOption.Value != null)
                yield return new Tuple<string, int>(softwareOption.Value, 1);
        }
    }
}
