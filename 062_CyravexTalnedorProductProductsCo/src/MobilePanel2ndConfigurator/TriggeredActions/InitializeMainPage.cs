/*
 * Fills the main page when the "MobilePanel2ndConfigurator" trigger fires. The existing connection
 * box device option gets the Ids from
 * MobilePanel2NdConfiguratorHelper.GetExistingConnectionBoxDevices, and the compatible article
 * option gets the released connection box articles. Each list is applied through
 * SetAvailableValuesAndTrySelectValue, device option first, then article option.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.MobilePanel2ndConfigurator.Helper;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.MobilePanel2ndConfigurator.TriggeredActions
{
    internal class InitializeMainPage : ProductsConfiguratorTriggeredAction
    {
        /// <summary>
        /// Holds the same metaInfos that is passed to the base constructor, for the helper calls in
        /// Execute.
        /// </summary>
        private readonly ProductsConfiguratorMetaInfos _metaInfos;

        public InitializeMainPage(ProductsConfiguratorMetaInfos metaInfos) : base(metaInfos)
        {
            _metaInfos = metaInfos;
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "MobilePanel2ndConfigurator";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The option is read before its list is built because its current value is passed in,
            // so an already selected device that is now connected stays in the available values.
            UserSelectionConfiguratorOptionalString existingConnectionBoxDevicesOptionalString = MobilePanel2NdConfiguratorHelper.GetExistingConnectionBoxDevicesOption(model);
            IEnumerable<string> existingConnectionBoxDevices = MobilePanel2NdConfiguratorHelper.GetExistingConnectionBoxDevices(_metaInfos, existingConnectionBoxDevicesOptionalString);
            SetAvailableValuesAndTrySelectValue(existingConnectionBoxDevicesOptionalString, existingConnectionBoxDevices);

            UserSelectionConfiguratorOptionalString compatibleConnectionBoxArticlesOption = MobilePanel2NdConfiguratorHelper.GetCompatibleConnectionBoxArticlesOption(model);
            IEnumerable<string> compatibleConnectionBoxArticles = MobilePanel2NdConfiguratorHelper.GetCompatibleConnectionBoxArticles(_metaInfos);
            SetAvailableValuesAndTrySelectValue(compatibleConnectionBoxArticlesOption, compatibleConnectionBoxArticles);
        }
    }
}
