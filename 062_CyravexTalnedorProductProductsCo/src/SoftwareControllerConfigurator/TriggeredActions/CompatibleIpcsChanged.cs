/*
 * When the DownloadOrDvd option changes, recomputes which IPC device types are compatible with the
 * selected software controller article. The result is written into the CompatibleIpc option. When
 * no software controller is selected, the option keeps its current values. `ExistingIpcChanged`
 * reacts to the same trigger, so a single change refreshes both IPC lists.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.Helper;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using System.Collections.Generic;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.TriggeredActions
{
    internal class CompatibleIpcsChanged : ProductsConfiguratorTriggeredAction
    {
        #region ... Constructor ...

        public CompatibleIpcsChanged(ProductsConfiguratorMetaInfos metaInfos) : base(metaInfos)
        {
        }

        #endregion ... Constructor ...

        #region ... Interface ...

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "DownloadOrDvd";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The selected article is read from the model rather than from `changedOptions`, so
            // the value used is the one currently stored on the page.
            UserSelectionConfiguratorOptionalString changed = SoftwareControllerConfiguratorStructureHelper.GetSoftwareOption(model);
            // No article selected: there is nothing to compute compatibility against, so the
            // current list stays as it is.
            if (!changed.HasValue)
            {
                return;
            }

            UserSelectionConfiguratorOptionalString compatibleIpcOption = SoftwareControllerConfiguratorStructureHelper.GetCompatibleIpcOption(model);
            IEnumerable<string> compatibleIpcs = SoftwareControllerConfiguratorHelper.GetCompatibleIpcs(ProductsConfiguratorMetaInfos, changed.Value);
            // Replaces the offered types. Whether the previous selection survives is left to the
            // base class helper.
            SetAvailableValuesAndTrySelectValue(compatibleIpcOption, compatibleIpcs);
        }

        #endregion ... Interface ...
    }
}
