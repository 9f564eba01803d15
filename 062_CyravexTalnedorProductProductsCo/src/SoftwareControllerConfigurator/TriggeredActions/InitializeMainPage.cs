/*
 * Fills the software controller page when it is opened. It first offers and selects a software
 * article, then lists the existing and compatible IPCs for that article, and finally gives default
 * values to the two yes/no options. The order matters: both IPC lists are computed from
 * `swVersionOption.Value`, so the software option must be set before them.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.Helper;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.TriggeredActions
{
    internal class InitializeMainPage : ProductsConfiguratorTriggeredAction
    {
        public InitializeMainPage(ProductsConfiguratorMetaInfos metaInfos) : base(metaInfos)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "SoftwareControllerConfigurator";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString swVersionOption = SoftwareControllerConfiguratorStructureHelper.GetSoftwareOption(model);
            IEnumerable<string> softwareVersions = SoftwareControllerConfiguratorHelper.GetSoftwareVersion(ProductsConfiguratorMetaInfos);
            // Unlike the IPC options below, this call uses the variant that selects a value, so a
            // software article is chosen before the dependent lists are built.
            SetAvailableValuesAndSelectValue(swVersionOption, softwareVersions);

            UserSelectionConfiguratorOptionalString existingIpcOption = SoftwareControllerConfiguratorStructureHelper.GetExistingIpcOption(model);
            // The existing-IPC option is passed in so that a previously chosen IPC is kept first
            // if it still fits the selected article.
            IEnumerable<string> existingIpcs = SoftwareControllerConfiguratorHelper.GetExistingIpc(ProductsConfiguratorMetaInfos, existingIpcOption, swVersionOption.Value);
            SetAvailableValuesAndTrySelectValue(existingIpcOption, existingIpcs);

            UserSelectionConfiguratorOptionalString compatibleIpcOption = SoftwareControllerConfiguratorStructureHelper.GetCompatibleIpcOption(model);
            IEnumerable<string> compatibleIpcs = SoftwareControllerConfiguratorHelper.GetCompatibleIpcs(ProductsConfiguratorMetaInfos, swVersionOption.Value);
            SetAvailableValuesAndTrySelectValue(compatibleIpcOption, compatibleIpcs);

            UserSelectionConfiguratorOptionalBool newIpcOption = SoftwareControllerConfiguratorStructureHelper.GetNewIpcOption(model);
            // An existing IPC being selected forces NewIpc to false. Together with the next check,
            // NewIpc ends up true only when it was already true and no existing IPC is selected.
            if (newIpcOption.HasValue && existingIpcOption.HasValue)
            {
                newIpcOption.Value = false;
            }
            // An unset NewIpc defaults to false.
            if (!newIpcOption.HasValue)
            {
                newIpcOption.Value = false;
            }

            UserSelectionConfiguratorOptionalBool associateWithIpc = SoftwareControllerConfiguratorStructureHelper.GetAssociateWithIpc(model);
            // An unset AssociateWithIpc defaults to false. A value the user already set is left
            // untouched.
            if (!associateWithIpc.HasValue)
            {
                associateWithIpc.Value = false;
            }
        }
    }
}
