/*
 * Clears both the ExistingIpc and the CompatibleIpc selections when the AssociateWithIpc option
 * changes to false or becomes unset. If it changes to true, or the first changed option is not a
 * bool option, nothing changes.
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
    internal class AssociateWithIpcChanged : ProductsConfiguratorTriggeredAction
    {
        public AssociateWithIpcChanged(ProductsConfiguratorMetaInfos metaInfos) : base(metaInfos)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AssociateWithIpc";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Only the first changed option is inspected. The `as` cast yields null when that
            // option is not an optional bool.
            UserSelectionConfiguratorOptionalBool changedOption = changedOptions.FirstOrDefault() as UserSelectionConfiguratorOptionalBool;
            UserSelectionConfiguratorOptionalString existingIpcOption = SoftwareControllerConfiguratorStructureHelper.GetExistingIpcOption(model);
            UserSelectionConfiguratorOptionalString compatibleIpcOption = SoftwareControllerConfiguratorStructureHelper.GetCompatibleIpcOption(model);

            // Returns early on null or on an explicit true. The clearing below therefore runs for
            // an unset value as well as for false.
            if (null == changedOption || (changedOption.HasValue && changedOption.Value))
            {
                return;
            }
            
            existingIpcOption.ClearValue();
            compatibleIpcOption.ClearValue();
        }
    }
}
