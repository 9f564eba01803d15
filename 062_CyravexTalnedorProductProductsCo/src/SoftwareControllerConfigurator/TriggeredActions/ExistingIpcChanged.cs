/*
 * When the DownloadOrDvd option changes, rebuilds the list of project IPCs offered in the
 * ExistingIpc option. The list is checked against the newly selected software controller article
 * and is skipped while no article is selected. It runs on the same trigger as
 * `CompatibleIpcsChanged`.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.Helper;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.TriggeredActions
{
    internal class ExistingIpcChanged : ProductsConfiguratorTriggeredAction
    {
        public ExistingIpcChanged(ProductsConfiguratorMetaInfos metaInfos) : base(metaInfos)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "DownloadOrDvd";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString changed = SoftwareControllerConfiguratorStructureHelper.GetSoftwareOption(model);
            if (!changed.HasValue)
            {
                return;
            }

            UserSelectionConfiguratorOptionalString existingIpcOption = SoftwareControllerConfiguratorStructureHelper.GetExistingIpcOption(model);
            // The option itself is passed in so that its current value is put first in the list
            // when it is still compatible. This lets the selection be kept across a software
            // change.
            IEnumerable<string> existingIpcs = SoftwareControllerConfiguratorHelper.GetExistingIpc(ProductsConfiguratorMetaInfos, existingIpcOption, changed.Value);
            SetAvailableValuesAndTrySelectValue(existingIpcOption, existingIpcs);
        }
    }
}
