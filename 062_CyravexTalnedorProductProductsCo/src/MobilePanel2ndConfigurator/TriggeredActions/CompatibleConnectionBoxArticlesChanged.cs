/*
 * Keeps the two main-page choices exclusive when the compatible article option changes. If the
 * changed option has no value or its value differs from the page's compatible article option, that
 * option is cleared. Otherwise, including when no string option was passed, the existing
 * connection box device selection is cleared. For example, choosing article value "A" that the
 * page option also holds leaves "A" and clears the existing device.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.MobilePanel2ndConfigurator.Helper;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.MobilePanel2ndConfigurator.TriggeredActions
{
    internal class CompatibleConnectionBoxArticlesChanged : ProductsConfiguratorTriggeredAction
    {
        public CompatibleConnectionBoxArticlesChanged(ProductsConfiguratorMetaInfos metaInfos) : base(metaInfos)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CompatibleConnectionBoxArticles";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString changedOption = changedOptions.FirstOrDefault() as UserSelectionConfiguratorOptionalString;
            UserSelectionConfiguratorOptionalString compatibleConnectionBoxArticlesOption = MobilePanel2NdConfiguratorHelper.GetCompatibleConnectionBoxArticlesOption(model);
            UserSelectionConfiguratorOptionalString existingConnectionBoxDevicesOption = MobilePanel2NdConfiguratorHelper.GetExistingConnectionBoxDevicesOption(model);

            // Only the first changed option is examined; one that is not a
            // UserSelectionConfiguratorOptionalString becomes null and falls to the else branch.
            if (changedOption != null && (!changedOption.HasValue || changedOption.Value != compatibleConnectionBoxArticlesOption.Value))
            {
                compatibleConnectionBoxArticlesOption.ClearValue();
            }
            else
            {
                existingConnectionBoxDevicesOption.ClearValue();
            }
        }
    }
}
