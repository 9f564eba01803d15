/*
 * Turns the selected software option of the open development kit configurator into the article
 * list.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.OpenDevelopmentKitConfigurator.Helper;
using System;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.OpenDevelopmentKitConfigurator.ArticleActions
{
    /// <summary>
    /// Provides the matching article for the selected software.
    /// </summary>
    internal class OpenDevelopmentKitArticles : OpenDevelopmentKitConfiguratorArticleActions
    {
        /// <summary>
        /// Yields exactly one tuple: the option's Value paired with 1, whatever Value holds,
        /// including null.
        /// </summary>
        public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            UserSelectionConfiguratorOptionalString softwareOption = OpenDevelopmentKitConfiguratorStructureHelper.GetSoftwareOption(model);
            yield return new Tuple<string, int>(softwareOption.Value, 1);
        }
    }
}
