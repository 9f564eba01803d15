/*
 * Drives the WinCc software group from the panel selection, the choose-software flag and the WinCc
 * upgrade answers. The group is shown only when a qualifying panel is selected and software choice
 * is on. Execute then adjusts the already-in-use option, the origin software, edition and version
 * options, and the delivery type with license count, and finally writes the group's UpToDate flag.
 * The steps run in this order because IsUpgrade depends on the already-in-use visibility set
 * first, and IsUpToDate reads the edition and version options that the second step sets up.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class SoftwareWinCc : TriggeredAction
    {
        public SoftwareWinCc(ServiceWrapper serviceWrapper) : base(serviceWrapper) { }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureNames.System.Control;
                yield return "Periphery";
                yield return "PeripheryOutside";
                yield return StructureNames.System.Control;
                yield return "ChooseSoftware";
                yield return "PanelType";
                yield return "PanelMlfb";
                yield return "WinCcSelectEngineeringSystem";
                yield return "WinCcAlreadyInUse";
                yield return "WinCcCurrentSoftware";
                yield return "WinCcCurrentEdition";
                yield return "WinCcCurrentVersion";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var group = SoftwareStructureHelper.GetSoftwareOptionGroup(model, "WinCc");
            group.Visible = HasSelectedNonBasicPanel(model) & model.IsChooseSoftwareSelected();
            if (!group.Visible) return;
            AdjustAlreadyInUseOption(model);
            AdjustSoftwareOptions(model);
            AdjustDeliveryTypeAndLicenseCountOption(model);
            group.SetProperty("UpToDate", IsUpToDate(model).ToString(), true);
        }

        private static void AdjustAlreadyInUseOption(IGraph model)
        {
            var alreadyInUseOption = SoftwareStructureHelper.GetAlreadyInUseOptionWinCc(model);
            // The already-in-use question is asked only after the engineering-system checkbox is
            // set, and that in turn gates IsUpgrade.
            alreadyInUseOption.Visible = SelectWinCcSoftware(model);
        }

        private void AdjustDeliveryTypeAndLicenseCountOption(IGraph model)
        {
            var deliveryTypeOption = SoftwareStructureHelper.GetDeliveryTypeOptionWinCc(model);
            var licenseCountOption = SoftwareStructureHelper.GetLicenseCountOptionWinCc(model);
            // These options are shown when engineering software is wanted and either it is a new
            // purchase or the existing installation is not current.
            var visible = (!IsUpToDate(model) || !IsUpgrade(model)) && SelectWinCcSoftware(model);
            deliveryTypeOption.Visible = visible;
            licenseCountOption.Visible = visible;

            // The delivery-type value list is replaced even when the option is hidden, and
            // IsUpgrade alone picks the upgrade or new-purchase types.
            if (IsUpgrade(model))
            {
                SetAvailableValuesAndSelectValue(deliveryTypeOption, ConstantLists.Software.WinCcUpgradeDeliveryTypes);
            }
            else
            {
                SetAvailableValuesAndSelectValue(deliveryTypeOption, ConstantLists.Software.WinCcNewDeliveryTypes);
            }
        }

        private void AdjustSoftwareOptions(IGraph model)
        {
            var softwareOption = SoftwareStructureHelper.GetSoftwareOptionWinCc(model);
            var editionOption = SoftwareStructureHelper.GetEditionOptionWinCc(model);
            var versionOption = SoftwareStructureHelper.GetVersionOptionWinCc(model);
            var visible = IsUpgrade(model);
            softwareOption.Visible = visible;
            editionOption.Visible = visible;
            versionOption.Visible = visible;
            // Edition and version lists follow the origin software type; for a value matching
            // neither constant, both lists are left as they were.
            if (softwareOption.ValueIsEqualTo("ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWTyp.WinCCflexible"))
            {
                SetAvailableValuesAndSelectValue(editionOption, ConstantLists.Software.WinCcFlexibleEditions);
                SetAvailableValuesAndSelectValue(versionOption, ConstantLists.Software.WinCcFlexibleVersions);
            }
            else if (softwareOption.ValueIsEqualTo("ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWTyp.WinCCTIA"))
            {
                SetAvailableValuesAndSelectValue(editionOption, ConstantLists.Software.WinCcTiaEditions);
                SetAvailableValuesAndSelectValue(versionOption, ConstantLists.Software.WinCcTiaVersions);
            }
        }

        private static bool HasSelectedNonBasicPanel(IGraph model)
        {
            var hasControlDevice = model.HasControlDeviceType();
            var hasPeripheryDevice = model.HasPeripheryInsideDeviceType();
            var hasPeripheryOutside = model.HasPeripheryOutsideDeviceType();
            // With no control, inside-periphery or outside-periphery device type chosen, no panel
            // can count.
            if (!hasControlDevice && !hasPeripheryDevice && !hasPeripheryOutside) return false;

            var panels = PanelStructureHelper.GetAllPanelCompositions(model, false);
            // With a control device, basic panels don't count, so at least one selected non-basic
            // panel is needed; with only periphery devices, any selected panel is enough. For
            // example, a control device plus one selected basic panel gives false.
            if (hasControlDevice)
            {
                return panels.Any(composition => HasSelectedPanel(model, composition) && !IsBasicPanel(model, composition));
            }
            return panels.Any(composition => HasSelectedPanel(model, composition));
        }

        private static bool HasSelectedPanel(IGraph model, UserSelectionConfiguratorComposition panelComposition)
        {
            var option = PanelStructureHelper.GetPanelMlfbOption(model, panelComposition);
            // A hidden panel mlfb option is ignored even if it holds a value.
            return option.Visible && option.HasValue;
        }

        private static bool IsBasicPanel(IGraph model, UserSelectionConfiguratorComposition panelComposition)
        {
            var option = PanelStructureHelper.GetPanelTypeOption(model, panelComposition);
            // Only a visible panel type option can mark a panel as basic.
            return option.Visible && option.ValueIsEqualTo("PlantConfigurator.Panels.BasicPanel");
        }

        private static bool IsUpToDate(IGraph model)
        {
            var upgrade = IsUpgrade(model);
            if (!upgrade) return false;
            var versionOption = SoftwareStructureHelper.GetVersionOptionWinCc(model);
            var editionOption = SoftwareStructureHelper.GetEditionOptionWinCc(model);
            var hasComfortPanels = PanelStructureHelper.HasComfortPanels(model);
            var isVersionUpToDate = versionOption.ValueIsEqualTo("ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAVersion.V14");
            var basic = editionOption.ValueIsEqualTo("ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAEdition.Basic");
            // Current means the V14 TIA version, except when the Basic edition is combined with
            // comfort panels. For example, V14 with Basic and comfort panels gives true &&
            // !(true), which is false.
            return isVersionUpToDate && !(basic & hasComfortPanels);
        }

        private static bool IsUpgrade(IGraph model)
        {
            var alreadyInUseOption = SoftwareStructureHelper.GetAlreadyInUseOptionWinCc(model);
            // As in the Step 7 Safety action, a hidden already-in-use option never counts as an
            // upgrade.
            return alreadyInUseOption.Visible && alreadyInUseOption.ValueIsEqualTo(true);
        }

        private static bool SelectWinCcSoftware(IGraph model)
        {
            var selectEngineeringSystemOption = SoftwareStructureHelper.GetSelectEngineeringSystemOptionWinCc(model);
            return selectEngineeringSystemOption.ValueIsEqualTo(true);
        }
    }
}
