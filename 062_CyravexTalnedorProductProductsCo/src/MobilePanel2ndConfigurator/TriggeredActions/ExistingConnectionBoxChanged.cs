/*
 * Mirrors CompatibleConnectionBoxArticlesChanged for the existing connection box device option.
 * When the first changed option holds a value equal to the page's existing device option, the
 * compatible article selection is cleared, so picking a device removes any chosen article. A
 * changed option with no value or a different value clears the existing device option instead, and
 * when no string option was passed, the else branch runs and clears the article selection.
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
    internal class ExistingConnectionBoxChanged : ProductsConfiguratorTriggeredAction
    {
        public ExistingConnectionBoxChanged(ProductsConfiguratorMetaInfos metaInfos) : base(metaInfos)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ExistingConnectionBoxDevices";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString changedOption = changedOptions.FirstOrDefault() as UserSelectionConfiguratorOptionalString;
            UserSelectionConfiguratorOptionalString existingConnectionBoxDevicesOption = MobilePanel2NdConfiguratorHelper.GetExistingConnectionBoxDevicesOption(model);
            UserSelectionConfiguratorOptionalString compatibleConnectionBoxArticlesOption = MobilePanel2NdConfiguratorHelper.GetCompatibleConnectionBoxArticlesOption(model);

            // Example: the user selects device Id "dev1" and the page option also reads "dev1", so
            // the condition is false and the article option is emptied.
            if (changedOption != null && (!changedOption.HasValue || changedOption.Value != existingConnectionBoxDevicesOption.Value))
            {
                existingConnectionBoxDevicesOption.ClearValue();
            }
            else
            {
                compatibleConnectionBoxArticlesOption.ClearValue();
            }
        }
    }
}
