/*
 * Fills the selectable values of options on the system, software, CPU/IM, decentral-modules and
 * power-supply pages when the plant configuration element triggers it. Execute calls one filler
 * per page. Each filler fetches an option through StructureHelper or SoftwareStructureHelper and
 * passes it, with a value list, to the inherited SetAvailableValuesAndSelectValue. Value lists
 * come from ConstantLists or from Dc24VoltUpdatePsPropertiesHelper. The concurrency factors are
 * read once per type into static fields, and IsPrefered is overridden so that one of them is
 * marked as preferred.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Specific.Dc24Volt;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class PopulateRootModel : TriggeredAction
    {
        #region Konstruktoren

        public PopulateRootModel(ServiceWrapper serviceWrapper) : base(serviceWrapper) { }

        #endregion

        #region Felder

        /// <summary>
        /// Loaded once, when the type is first used, and shared by all instances. It must stay
        /// declared above DefaultConcurrencyFactor, because static initializers run in textual
        /// order and the next field reads this list; swapped, FirstOrDefault would get a null
        /// source and throw.
        /// </summary>
        private static readonly List<string> ConcurrencyFactors = Dc24VoltUpdatePsPropertiesHelper.GetAllConcurrencyFactors(false);

        /// <summary>
        /// The first factor whose text contains "50". FirstOrDefault gives null when none does, and
        /// then only a null id would match it in IsPrefered.
        /// </summary>
        private static readonly string DefaultConcurrencyFactor = ConcurrencyFactors.FirstOrDefault(c => c.Contains("50"));

        #endregion

        #region Eigenschaften

        public override IEnumerable<string> Triggers
        {
            // Only the plant configuration element triggers this action, so these lists are set
            // when that element changes, not when individual options change.
            get { yield return StructureNames.PlantConfiguration; }
        }

        #endregion

        #region Methoden

        /// <summary>
        /// None of the five fillers reads another option's selected value, so each page is filled
        /// only from constant lists or helper data.
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            PopulateSystemPage(model);
            PopulateSoftwarePage(model);
            PopulateCpuIm(model);
            PopulateDecentralModulesPage(model);
            PopulatePowerSupplyPage(model);
        }

        /// <summary>
        /// Adds one rule in front of the inherited check: the id equal to DefaultConcurrencyFactor
        /// counts as preferred, and every other id is decided by base.IsPrefered.
        /// </summary>
        protected override bool IsPrefered(string id)
        {
            if (id == DefaultConcurrencyFactor)
            {
                return true;
            }
            return base.IsPrefered(id);
        }

        private void PopulateConcurrencyFactorForPowerSupply(IGraph model)
        {
            UserSelectionConfiguratorOptionalString concurrencyOption = StructureHelper.GetConcurrencyFactorOption(model);
            // The same static list is offered on every run, so these values depend only on what
            // the helper returned when the type was initialized.
            SetAvailableValuesAndSelectValue(concurrencyOption, ConcurrencyFactors);
        }

        private void PopulateCpuIm(IGraph model)
        {
            // Two CPU/IM page options, each given its fixed list from ConstantLists.System.
            UserSelectionConfiguratorOptionalString ipcDesignTypeOption = StructureHelper.GetIpcDesignTypeOption(model);
            SetAvailableValuesAndSelectValue(ipcDesignTypeOption, ConstantLists.System.AvailableIpcDesignTypes);

            UserSelectionConfiguratorOptionalString pcSystemDisplayPlacementOption = StructureHelper.GetPcSystemDisplayPlacementOption(model);
            SetAvailableValuesAndSelectValue(pcSystemDisplayPlacementOption, ConstantLists.System.AvailablePcSystemDisplayPlacements);
        }

        private void PopulateDecentralModulesPage(IGraph model)
        {
            UserSelectionConfiguratorOptionalString noProfinetIrtSupport = StructureHelper.GetNoProfinetIrtSupport(model);
            SetAvailableValuesAndSelectValue(noProfinetIrtSupport, ConstantLists.AvailableProfinetIrtSupport);
        }

        private void PopulateInputVoltageForPowerSupply(IGraph model)
        {
            UserSelectionConfiguratorOptionalString voltageOption = StructureHelper.GetPowerSupplyInputVoltage(model);
            SetAvailableValuesAndSelectValue(voltageOption, Dc24VoltUpdatePsPropertiesHelper.GetAllInputTensions());
        }

        private void PopulatePowerSupplyPage(IGraph model)
        {
            // Input voltage, concurrency factor and product line are filled one after another;
            // none of the three reads another's value.
            PopulateInputVoltageForPowerSupply(model);
            PopulateConcurrencyFactorForPowerSupply(model);
            PopulateProductLineForPowerSupply(model);
        }

        private void PopulateProductLineForPowerSupply(IGraph model)
        {
            UserSelectionConfiguratorOptionalString productLineOption = StructureHelper.GetProductLineOption(model);
            // Collects the DeviceType of every concrete power supply entry, keeping any
            // duplicates. The list is passed as-is to GetAllPowerSupplyDeviceTypes, whose result
            // becomes the product-line values.
            List<string> selectableDeviceTypes = Dc24VoltUpdatePsPropertiesHelper.GetAllConcretePowerSupplyData().Select(ps => ps.DeviceType).ToList();
            SetAvailableValuesAndSelectValue(productLineOption, Dc24VoltUpdatePsPropertiesHelper.GetAllPowerSupplyDeviceTypes(selectableDeviceTypes));
        }

        private void PopulateSoftwarePage(IGraph model)
        {
            // Fills the Step 7 software choice, the Step 7 Safety delivery type and the WinCC
            // software choice from ConstantLists.Software. SoftwareStep7 also sets values on Step
            // 7 options when its own triggers change.
            UserSelectionConfiguratorOptionalString step7SoftwareOption = SoftwareStructureHelper.GetSoftwareOptionStep7(model);
            SetAvailableValuesAndSelectValue(step7SoftwareOption, ConstantLists.Software.AvailableStep7Software);

            UserSelectionConfiguratorOptionalString step7DeliveryTypeOption = SoftwareStructureHelper.GetDeliveryTypeOptionStep7Safety(model);
            SetAvailableValuesAndSelectValue(step7DeliveryTypeOption, ConstantLists.Software.Step7SafetyDeliveryTypes);

            UserSelectionConfiguratorOptionalString winCcSoftwareOption = SoftwareStructureHelper.GetSoftwareOptionWinCc(model);
            SetAvailableValuesAndSelectValue(winCcSoftwareOption, ConstantLists.Software.AvailableWinCcSoftware);
        }

        private void PopulateSystemPage(IGraph model)
        {
            // The three System page choices that the visibility actions read (control, inside
            // periphery and outside periphery) get their lists here.
            UserSelectionConfiguratorOptionalString controlOption = StructureHelper.GetControlOption(model);
            SetAvailableValuesAndSelectValue(controlOption, ConstantLists.System.AvailableControls);

            UserSelectionConfiguratorOptionalString peripheryInsideOption = StructureHelper.GetPeripheryInsideOption(model);
            SetAvailableValuesAndSelectValue(peripheryInsideOption, ConstantLists.System.AvailablePeripheryInside);

            UserSelectionConfiguratorOptionalString peripheryOutsideOption = StructureHelper.GetPeripheryOutsideOption(model);
            SetAvailableValuesAndSelectValue(peripheryOutsideOption, ConstantLists.System.AvailablePeripheryOutside);
        }

        #endregion
    }
}
