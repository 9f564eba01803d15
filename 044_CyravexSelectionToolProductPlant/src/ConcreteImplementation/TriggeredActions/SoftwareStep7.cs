/*
 * Sets up the Step 7 software group. It decides whether the group is shown and, for software
 * already in use, which software, edition, version, delivery type and license count options appear
 * and what they offer. Execute shows the group only when a control device type and the
 * choose-software flag are both set. It then adjusts the software, edition, version and delivery
 * options in that order. IsUpgrade and IsUpToDate read current option values and are re-evaluated
 * in each step.
 */
using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation.Software;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class SoftwareStep7 : TriggeredAction
    {
        public SoftwareStep7(ServiceWrapper serviceWrapper) : base(serviceWrapper) { }

        /// <summary>
        /// Besides the control type and choose-software id, the four Step 7 answer ids retrigger
        /// the action, so changing the in-use flag, software, edition or version rebuilds the
        /// dependent lists.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.ControlDeviceTypeId;
                yield return StructureHelper.ChooseSoftwareId;
                yield return "Step7AlreadyInUse";
                yield return "Step7CurrentSoftware";
                yield return "Step7CurrentEdition";
                yield return "Step7CurrentVersion";
            }
        }

        private void AdjustDeliveryTypeAndLicenseCountOption(IGraph model)
        {
            UserSelectionConfiguratorOptionalString deliveryTypeOption = SoftwareStructureHelper.GetDeliveryTypeOptionStep7(model);
            UserSelectionConfiguratorOptionalInt licenseCountOption = SoftwareStructureHelper.GetLicenseCountOptionStep7(model);
            // IsUpToDate is false whenever IsUpgrade is false, so these options are hidden only
            // for an upgrade that is already up to date. Example: a new installation gives true ||
            // ..., so they are shown; an up-to-date upgrade gives false || false, so they are
            // hidden.
            bool showDeliveryTypeOption = !IsUpToDate(model) || !IsUpgrade(model);
            deliveryTypeOption.Visible = showDeliveryTypeOption;
            licenseCountOption.Visible = showDeliveryTypeOption;
            // Hidden options keep their previous available values; the list is refreshed only when
            // shown.
            if (!showDeliveryTypeOption)
            {
                return;
            }
            IEnumerable<string> deliveryTypes = GetDeliveryTypes(model);
            SetAvailableValuesAndSelectValue(deliveryTypeOption, deliveryTypes);
        }

        private void AdjustEditionOption(IGraph model)
        {
            bool isUpgrade = IsUpgrade(model);
            UserSelectionConfiguratorOptionalString softwareOption = SoftwareStructureHelper.GetSoftwareOptionStep7(model);
            UserSelectionConfiguratorOptionalString editionOption = SoftwareStructureHelper.GetEditionOptionStep7(model);
            // For Combo the edition option is hidden; it appears only for an upgrade with another
            // software value.
            editionOption.Visible = isUpgrade && !softwareOption.ValueIsEqualTo(SoftwareConstants.Step7.Combo);
            if (!editionOption.Visible)
            {
                return;
            }
            // A visible edition option with a software value other than TiaPortal or V5 keeps
            // whatever list it already had.
            if (softwareOption.ValueIsEqualTo(SoftwareConstants.Step7.TiaPortal))
            {
                SetAvailableValuesAndSelectValue(editionOption, ConstantLists.Software.Step7TiaPortalEditions);
            }
            else if (softwareOption.ValueIsEqualTo(SoftwareConstants.Step7.V5))
            {
                SetAvailableValuesAndSelectValue(editionOption, ConstantLists.Software.Step7V5Editions);
            }
        }

        private static void AdjustSoftwareOption(IGraph model)
        {
            // The software choice is shown only when Step 7 is already in use.
            SoftwareStructureHelper.GetSoftwareOptionStep7(model).Visible = IsUpgrade(model);
        }

        private void AdjustVersionOption(IGraph model)
        {
            UserSelectionConfiguratorOptionalString softwareOption = SoftwareStructureHelper.GetSoftwareOptionStep7(model);
            UserSelectionConfiguratorOptionalString editionOption = SoftwareStructureHelper.GetEditionOptionStep7(model);
            UserSelectionConfiguratorOptionalString versionOption = SoftwareStructureHelper.GetVersionOptionStep7(model);
            bool isUpgrade = IsUpgrade(model);
            versionOption.Visible = isUpgrade;
            if (!versionOption.Visible)
            {
                return;
            }
            // Combo is tested on the software option before any edition test, because the edition
            // option is hidden for Combo. An edition matching none of the four following cases
            // leaves the version list unchanged.
            if (softwareOption.ValueIsEqualTo(SoftwareConstants.Step7.Combo))
            {
                SetAvailableValuesAndSelectValue(versionOption, ConstantLists.Software.Step7ComboVersions);
            }
            else if (editionOption.ValueIsEqualTo(SoftwareConstants.Step7.TiaPortalProfessional))
            {
                SetAvailableValuesAndSelectValue(versionOption, ConstantLists.Software.Step7TiaPortalProfessionalVersions);
            }
            else if (editionOption.ValueIsEqualTo(SoftwareConstants.Step7.TiaPortalBasic))
            {
                SetAvailableValuesAndSelectValue(versionOption, ConstantLists.Software.Step7TiaPortalBasicVersions);
            }
            else if (editionOption.ValueIsEqualTo(SoftwareConstants.Step7.V5Professional))
            {
                SetAvailableValuesAndSelectValue(versionOption, ConstantLists.Software.Step7V5ProfessionalVersions);
            }
            else if (editionOption.ValueIsEqualTo(SoftwareConstants.Step7.V5Standard))
            {
                SetAvailableValuesAndSelectValue(versionOption, ConstantLists.Software.Step7V5StandardVersions);
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorComposition step7SoftwareGroup = SoftwareStructureHelper.GetSoftwareOptionGroup(model, StructureHelper.Step7GroupId);
            bool chooseSwSelected = StructureHelper.IsChooseSoftwareSelected(model);
            bool controlSelected = StructureHelper.HasControlDeviceType(model);
            // Both the control device type and the choose-software flag are needed; otherwise the
            // group is hidden and none of the inner options are adjusted.
            step7SoftwareGroup.Visible = controlSelected && chooseSwSelected;
            if (!step7SoftwareGroup.Visible)
            {
                return;
            }

            // Order matters because each step reads values the earlier steps may have set: edition
            // lists follow the software value, version lists follow software and edition, and
            // delivery types follow the version.
            AdjustSoftwareOption(model);
            AdjustEditionOption(model);
            AdjustVersionOption(model);
            AdjustDeliveryTypeAndLicenseCountOption(model);
            // IsUpToDate is evaluated again after all adjustments, and its bool text is stored on
            // the group under Constants.Properties.UpToDate.
            step7SoftwareGroup.SetProperty(Constants.Properties.UpToDate, IsUpToDate(model).ToString(), true);
        }

        private static IEnumerable<string> GetDeliveryTypes(IGraph model)
        {
            UserSelectionConfiguratorOptionalString versionOption = SoftwareStructureHelper.GetVersionOptionStep7(model);
            // A non-upgrade gets DeliveryTypesNew whatever the version value is.
            if (!IsUpgrade(model))
            {
                return ConstantLists.Software.DeliveryTypesNew;
            }
            // Three upgrade versions offer DVD only; any other version value falls through to DVD
            // plus download.
            if (versionOption.ValueIsEqualTo(SoftwareConstants.Step7.TiaPortalV105))
            {
                return ConstantLists.Software.DeliveryTypesOnlyDvd;
            }
            if (versionOption.ValueIsEqualTo(SoftwareConstants.Step7.V52006))
            {
                return ConstantLists.Software.DeliveryTypesOnlyDvd;
            }
            if (versionOption.ValueIsEqualTo(SoftwareConstants.Step7.V54))
            {
                return ConstantLists.Software.DeliveryTypesOnlyDvd;
            }
            return ConstantLists.Software.DeliveryTypesDvdDownload;
        }

        private static bool IsUpToDate(IGraph model)
        {
            // Only an upgrade can be up to date.
            if (!IsUpgrade(model))
            {
                return false;
            }
            UserSelectionConfiguratorOptionalString editionOption = SoftwareStructureHelper.GetEditionOptionStep7(model);
            UserSelectionConfiguratorOptionalString versionOption = SoftwareStructureHelper.GetVersionOptionStep7(model);
            // Three cases count as up to date: version Combo2010V13 with any edition,
            // TiaPortalProfessional at TiaPortalV14, and TiaPortalBasic at TiaPortalV14 only when
            // the selected control type is S1200. Example: Basic at V14 with another control type
            // returns false.
            if (versionOption.ValueIsEqualTo(SoftwareConstants.Step7.Combo2010V13))
            {
                return true;
            }
            if (editionOption.ValueIsEqualTo(SoftwareConstants.Step7.TiaPortalProfessional) && versionOption.ValueIsEqualTo(SoftwareConstants.Step7.TiaPortalV14))
            {
                return true;
            }
            if (StructureHelper.GetSelectedControlDeviceType(model) == DeviceTypes.Controller.S1200 &&
                editionOption.ValueIsEqualTo(SoftwareConstants.Step7.TiaPortalBasic) &&
                versionOption.ValueIsEqualTo(SoftwareConstants.Step7.TiaPortalV14))
            {
                return true;
            }
            return false;
        }

        private static bool IsUpgrade(IGraph model)
        {
            UserSelectionConfiguratorOptionalBool optionalBool = SoftwareStructureHelper.GetAlreadyInUseOptionStep7(model);
            // Only an in-use value equal to true makes this an upgrade.
            return optionalBool.ValueIsEqualTo(true);
        }
    }
}
