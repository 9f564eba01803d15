/*
 * Keeps the Step7Safety software group in step with the failsafe selection and the Step 7 software
 * answers. When failsafe is off, the group is hidden and nothing else is touched. Otherwise the
 * already-in-use, version, and delivery-type/license-count options are adjusted in that order, and
 * the group's UpToDate property is written last. The order matters because IsUpgrade reads the
 * visibility of the already-in-use option set in the first step, and IsUpToDate reads the version
 * chosen in the second.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class SoftwareStep7Safety : TriggeredAction
    {
        public SoftwareStep7Safety(ServiceWrapper serviceWrapper) : base(serviceWrapper) { }

        #region ITriggeredAction Members

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureNames.System.Control;
                yield return "Failsafe";
                yield return "Step7AlreadyInUse";
                yield return "Step7CurrentSoftware";
                yield return "Step7SafetyAlreadyInUse";
                yield return "Step7SafetyCurrentVersion";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var group = SoftwareStructureHelper.GetSoftwareOptionGroup(model, "Step7Safety");
            group.Visible = model.IsFailsafeSelected();
            if (!group.Visible) return;
            AdjustAlreadyInUseOption(model);
            AdjustVersionOption(model);
            AdjustDeliveryTypeAndLicenseCountOption(model);
            // The property is stored as the string form of the bool, True or False.
            group.SetProperty("UpToDate", IsUpToDate(model).ToString(), true);
        }

        #endregion

        private static void AdjustAlreadyInUseOption(IGraph model)
        {
            var alreadyInUseOption = SoftwareStructureHelper.GetAlreadyInUseOptionStep7Safety(model);
            // The Safety already-in-use question appears only once plain Step 7 is marked as
            // already in use.
            alreadyInUseOption.Visible = SoftwareStructureHelper.GetAlreadyInUseOptionStep7(model).ValueIsEqualTo(true);
        }

        private static void AdjustDeliveryTypeAndLicenseCountOption(IGraph model)
        {
            var upgrade = IsUpgrade(model);
            var deliveryTypeOption = SoftwareStructureHelper.GetDeliveryTypeOptionStep7Safety(model);
            var licenseCountOption = SoftwareStructureHelper.GetLicenseCountOptionStep7Safety(model);
            // Delivery type and license count stay visible for new purchases and for upgrades from
            // an older version; only an upgrade already at the version IsUpToDate treats as
            // current hides them.
            var visible = !IsUpToDate(model) || !upgrade;
            deliveryTypeOption.Visible = visible;
            licenseCountOption.Visible = visible;
        }

        private void AdjustVersionOption(IGraph model)
        {
            var versionOption = SoftwareStructureHelper.GetVersionOptionStep7Safety(model);
            versionOption.Visible = IsUpgrade(model);
            if (!versionOption.Visible) return;
            var softwareOption = SoftwareStructureHelper.GetSoftwareOptionStep7(model);
            // The version list follows the origin software type picked on the Step 7 option: TIA
            // gets the TIA versions, V5 gets the V5 versions, and any other value gets the full
            // list.
            if (softwareOption.ValueIsEqualTo("ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTyp.STEP7TIA"))
            {
                SetAvailableValuesAndSelectValue(versionOption, ConstantLists.Software.Step7SafetyTiaVersions);
            }
            else if (softwareOption.ValueIsEqualTo("ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTyp.STEP7V5"))
            {
                SetAvailableValuesAndSelectValue(versionOption, ConstantLists.Software.Step7SafetyV5Versions);
            }
            else
            {
                SetAvailableValuesAndSelectValue(versionOption, ConstantLists.Software.Step7SafetyAllVersions);
            }
        }

        private static bool IsUpToDate(IGraph model)
        {
            var upgrade = IsUpgrade(model);
            if (!upgrade) return false;
            var versionOption = SoftwareStructureHelper.GetVersionOptionStep7Safety(model);
            return versionOption.ValueIsEqualTo("PlantConfiguration.Software.STEP7V13.SafetyAdvanced.UrsprungsSWSafety.V13");
        }

        private static bool IsUpgrade(IGraph model)
        {
            var alreadyInUseOption = SoftwareStructureHelper.GetAlreadyInUseOptionStep7Safety(model);
            // A hidden option counts as not in use even if its stored value is still true, so
            // hiding it in AdjustAlreadyInUseOption turns off the upgrade path.
            return alreadyInUseOption.Visible && alreadyInUseOption.ValueIsEqualTo(true);
        }
    }
}
