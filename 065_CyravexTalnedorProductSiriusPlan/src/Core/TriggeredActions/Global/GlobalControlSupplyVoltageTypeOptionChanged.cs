/*
 * Writes Cat values for the chosen control supply voltage type to the contactor and combination
 * pages. Execute reads the type option from global settings. Without a value, it clears the listed
 * contactor and combination entries and resets the contactor page. Otherwise, for each target, it
 * picks an entry from Constants.ControlSupplyVoltageTypeValues through GetOptionToSet and stores
 * it as a manual Cat value. Contactor lookups use the option's Cat value as the name, and
 * combination lookups use its plain Value.
 */
using System.Collections.Generic;

using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.Model;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;
using Cyravex.Base.Services;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Global
{
    internal class GlobalControlSupplyVoltageTypeOptionChanged : SetCatDataTriggeredActionBase
    {
        #region Fields

        private readonly ChooseMainModuleViewModel _combinationChooser;
        private readonly ChooseMainModuleViewModel _contactorChooser;
        private readonly ChooseMainModuleViewModel _electronicOverloadRelayChooser;
        private readonly ChooseMainModuleViewModel _motorStarterProtectorChooser;
        private readonly ChooseMainModuleViewModel _thermalOverloadRelayChooser;

        #endregion

        #region Constructors

        public GlobalControlSupplyVoltageTypeOptionChanged(ChooseMainModuleViewModel contactorChooser,
            ChooseMainModuleViewModel motorStarterProtectorChooser,
            ChooseMainModuleViewModel electronicOverloadRelayChooser,
            ChooseMainModuleViewModel thermalOverloadRelayChooser,
            ChooseMainModuleViewModel combinationChooser,
            IConfigurationWizardService configurationWizardService) : base(configurationWizardService)
        {
            _contactorChooser = contactorChooser;
            _motorStarterProtectorChooser = motorStarterProtectorChooser;
            _electronicOverloadRelayChooser = electronicOverloadRelayChooser;
            _thermalOverloadRelayChooser = thermalOverloadRelayChooser;
            _combinationChooser = combinationChooser;
        }

        #endregion

        #region Public

        #region Properties

        /// <summary>
        /// Only the type is listed here, while the voltage action also lists the type, so both
        /// actions are tied to a type change.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ControlSupplyVoltageType";
            }
        }

        #endregion

        #region Methods

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            CatUserSelectionConfiguratorOptionalString controlSupplyVoltageTypeOption = GlobalSettingsStructureHelper.GetControlSupplyVoltageTypeOption(model);

            if (!controlSupplyVoltageTypeOption.HasValue)
            {
                // Unlike the voltage action, this action clears both the contactor and the
                // combination entries when the type is removed.
                ClearCatValues(_contactorChooser, Constants.ControlSupplyVoltageType["Contactor"], ContactorStructureHelper.GetGraphPathValuesOption(model));
                ClearCatValues(_combinationChooser, Constants.ControlSupplyVoltageType["Combination"], CombinationStructureHelper.GetGraphPathValuesOption(model));

                ResetContactorPage(model, _contactorChooser);

                return;
            }            

            string controlSupplyVoltageTypeName = StructureHelper.GetCatValue(controlSupplyVoltageTypeOption);
            foreach (string contactorId in Constants.ControlSupplyVoltageType["Contactor"])
            {
                // The trailing true is passed to SetManualCatValue for every write in this method,
                // for contactors and combinations alike.
                SetManualCatValue(GetOptionToSet(Constants.ControlSupplyVoltageTypeValues, controlSupplyVoltageTypeName, "Contactor"), contactorId,
                    _contactorChooser.Model, ContactorStructureHelper.GetGraphPathValuesOption(model), true);
            }

            // The combination lookups are keyed by the option's raw Value rather than by the Cat
            // value used for contactors.
            string controlSupplyVoltageName = GetCombinationControlSupplyVoltageName(controlSupplyVoltageTypeOption);
            foreach (string combinationId in Constants.ControlSupplyVoltageType["Combination"])
            {
                SetManualCatValue(GetOptionToSet(Constants.ControlSupplyVoltageTypeValues, controlSupplyVoltageName, "Combination"), combinationId,
                    _combinationChooser.Model, CombinationStructureHelper.GetGraphPathValuesOption(model), true);

                // Each combination id gets a second entry in the same GraphPathValues option,
                // chosen under the ControlSupplyVoltageTypeDummy key with the same name.
                SetManualCatValue(GetOptionToSet(Constants.ControlSupplyVoltageTypeValues, controlSupplyVoltageName, "ControlSupplyVoltageTypeDummy"), combinationId,
                    _combinationChooser.Model, CombinationStructureHelper.GetGraphPathValuesOption(model), true);
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Reports no id as preferred.
        /// </summary>
        protected override bool IsPrefered(string id)
        {
            return false;
        }

        /// <summary>
        /// Returns the option's Value unchanged; no Cat lookup is done for the combination name.
        /// </summary>
        private string GetCombinationControlSupplyVoltageName(UserSelectionConfiguratorOptionalString controlSupplyVoltageTypeOption)
        {
            return controlSupplyVoltageTypeOption.Value;
        }

        #endregion        

        #endregion
    }
}
