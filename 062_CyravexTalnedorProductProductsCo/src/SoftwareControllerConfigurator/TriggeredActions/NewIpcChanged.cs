/*
 * Keeps the NewIpc choice consistent with the two IPC options. Answering yes clears the
 * ExistingIpc selection, and answering no clears the CompatibleIpc selection. After the action
 * runs with a set value, only the option matching the answer can still hold a selection. If the
 * changed option is not a bool, or has no value, nothing happens.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.Helper;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.TriggeredActions
{
    internal class NewIpcChanged : ProductsConfiguratorTriggeredAction
    {
        public NewIpcChanged(ProductsConfiguratorMetaInfos metaInfos) : base(metaInfos)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "NewIpc";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Only the first changed option is used. The `as` cast gives null for anything other
            // than an optional bool.
            UserSelectionConfiguratorOptionalBool changedOption = changedOptions.FirstOrDefault() as UserSelectionConfiguratorOptionalBool;
            if (null == changedOption)
            {
                return;
            }

            // An unset answer expresses no choice, so neither selection is cleared.
            if (!changedOption.HasValue)
            {
                return;
            }

            UserSelectionConfiguratorOptionalString existingIpcOption = SoftwareControllerConfiguratorStructureHelper.GetExistingIpcOption(model);
            UserSelectionConfiguratorOptionalString compatibleIpcOption = SoftwareControllerConfiguratorStructureHelper.GetCompatibleIpcOption(model);

            // True means a new IPC will be created, so a previously picked existing IPC must not
            // remain selected.
            if (changedOption.Value)
            {
                existingIpcOption.ClearValue();
            }
            else
            {
                // False means an existing IPC is used, so the chosen type for a new IPC is
                // dropped.
                compatibleIpcOption.ClearValue();
            }
        }
    }
}
