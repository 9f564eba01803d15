/*
 * Fills the software option of the open development kit configurator when the configurator's root
 * fires its trigger. It reads the sellable articles from the product service and hands them to the
 * base class to set as available values and pick a selection.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.OpenDevelopmentKitConfigurator.Helper;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.OpenDevelopmentKitConfigurator.TriggeredActions
{
    /// <summary>
    /// Initializes the main page.
    /// Determines the sell-able articles.
    /// </summary>
    internal class InitializeMainPage : ProductsConfiguratorTriggeredAction
    {
        public InitializeMainPage(ProductsConfiguratorMetaInfos metaInfos) : base(metaInfos) { }

        public override IEnumerable<string> Triggers
        {
            get
            {
                // The single trigger equals the root composition name set in the factory.
                yield return "OpenDevelopmentKitConfigurator";
            }
        }

        /// <summary>
        /// The changed options are not used; the option's values are rebuilt from the product
        /// service on every run.
        /// </summary>
        public override void Execute(IGraph model,IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString softwareOption = OpenDevelopmentKitConfiguratorStructureHelper.GetSoftwareOption(model);

            IEnumerable<string> sellableArticles = OpenDevelopmentKitConfiguratorHelper.GetSoftwareVersion(ProductsConfiguratorMetaInfos);

            SetAvailableValuesAndSelectValue(softwareOption, sellableArticles);
        }
    }
}
