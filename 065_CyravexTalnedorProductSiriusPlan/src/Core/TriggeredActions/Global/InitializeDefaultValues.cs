/*
 * Fills the module choosers with default selections when the "SiriusPlantConfigurator" trigger
 * fires. Execute runs the modules in a fixed order: contactor, motor circuit breaker, combination,
 * thermal relay, then electronic relay. For each one it fetches that module's graph-path values
 * option from its structure helper and applies defaults through the inherited helpers. Last, it
 * calls SetGraphPathValues for that chooser. The motor circuit breaker default depends on the
 * global overload relay type already in the model.
 */
using System.Collections.Generic;
using Cyravex.Base.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Global
{
    class InitializeDefaultValues : SetCatDataTriggeredActionBase
    {
        /// <summary>
        /// Choosers come from the constructor, one per module; each Set*DefaultValues method uses
        /// exactly one of them.
        /// </summary>
        private readonly ChooseMainModuleViewModel _combinationChooser;
        private readonly ChooseMainModuleViewModel _contactorChooser;
        private readonly ChooseMainModuleViewModel _electronicalOverloadRelayChooser;
        private readonly ChooseMainModuleViewModel _motorCircuitBreakerChooser;
        private readonly ChooseMainModuleViewModel _thermalOverloadRelayChooser;

        public InitializeDefaultValues(IConfigurationWizardService configurationWizardService,
            ChooseMainModuleViewModel contactorChooser,
            ChooseMainModuleViewModel motorCircuitBreakerChooser, ChooseMainModuleViewModel thermalOverloadRelayChooser,
            ChooseMainModuleViewModel electronicalOverloadRelayChooser, ChooseMainModuleViewModel combinationChooser) : base(configurationWizardService)
        {
            _contactorChooser = contactorChooser;
            _motorCircuitBreakerChooser = motorCircuitBreakerChooser;
            _thermalOverloadRelayChooser = thermalOverloadRelayChooser;
            _electronicalOverloadRelayChooser = electronicalOverloadRelayChooser;
            _combinationChooser = combinationChooser;
        }


        /// <summary>
        /// Overridden to false, so this action is not limited to user changes the way
        /// ExecuteOnlyOnUserChange suggests.
        /// </summary>
        public override bool ExecuteOnlyOnUserChange => false;

        public override IEnumerable<string> Triggers
        {
            get { yield return "SiriusPlantConfigurator"; }
        }


        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Each call below finishes by writing its own chooser's graph-path values, so the
            // order only decides which module is filled first.
            SetContactorDefaultValues(model);
            SetMotorCircuitBreakerDefaultValues(model);

            SetCombinationDefaultValues(model);
            SetThermalOverloadRelayDefaultValues(model);
            SetElectronicalOverloadRelayDefaultValues(model);
        }

        protected override bool IsPrefered(string id)
        {
            return false;
        }

        private void SetCombinationDefaultValues(IGraph model)
        {
            // No defaults are set for the combination; only its graph-path values are written.
            var valuesOption = CombinationStructureHelper.GetGraphPathValuesOption(model);
            SetGraphPathValues(_combinationChooser, valuesOption);
        }

        private void SetContactorDefaultValues(IGraph model)
        {
            var valuesOption = ContactorStructureHelper.GetGraphPathValuesOption(model);
            // Looks up the contactor's category/voltage value under the AC3 400V IEC key. Both
            // dictionary lookups throw if a key is missing.
            string voltageforAC3_400VIEC =
                Constants.CategoryAndVoltageValues["MainArticleSelection.VoltageIEC.AC3_400V"]["Contactor"];
            // Uses the first entry of the contactor's CategoryAndVoltage list together with the
            // contactor chooser's model.
            SetManualCatValue(voltageforAC3_400VIEC,
                Constants.CategoryAndVoltage["Contactor"][0], _contactorChooser.Model,
                valuesOption);
            // Starts the number of contacts at 1 through the inherited initial-value helper.
            SetOptionNumberValueInitial(_contactorChooser, valuesOption,
                Constants.NumberNoContacts, 1);
            // Called after the selections above so that the graph-path values are written with
            // them in place.
            SetGraphPathValues(_contactorChooser, valuesOption);
        }

        private void SetElectronicalOverloadRelayDefaultValues(IGraph model)
        {
            var valuesOption = ElectronicOverloadRelayStructureHelper.GetGraphPathValuesOption(model);
            // Sets three list defaults in turn: trip class, mounting type and integrated reset.
            // Then the graph-path values are written.
            TrySetSelectedOptionListValue(_electronicalOverloadRelayChooser,
                Constants.TripClass, valuesOption);
            TrySetSelectedOptionListValue(_electronicalOverloadRelayChooser,
                Constants.ElectronicOverloadRelayMountingTypeDefault, valuesOption);
            TrySetSelectedOptionListValue(_electronicalOverloadRelayChooser,
                Constants.ElectronicOverloadRelayIntegratedResetDefault, valuesOption);
            SetGraphPathValues(_electronicalOverloadRelayChooser, valuesOption);
        }

        private void SetMotorCircuitBreakerDefaultValues(IGraph model)
        {
            var valuesOption = MotorCircuitBreakerStructureHelper.GetGraphPathValuesOption(model);
            SetSwitchType(model, valuesOption);
            SetGraphPathValues(_motorCircuitBreakerChooser, valuesOption);
        }

        private void SetSwitchType(IGraph model, UserSelectionConfiguratorOptionalString graphPathValuesOption)
        {
            var switchType = GlobalSettingsStructureHelper.GetOverloadRelayTypeOption(model);
            // Reads the global overload relay type. Any set value other than "without" picks the
            // switch type for a relay; an unset value or "without" picks the one without. Example:
            // unset gives TypeOfSwitchForNoOverloadRelay.
            TrySetSelectedOptionListValue(_motorCircuitBreakerChooser, switchType.HasValue && switchType.Value != "without"
                    ? Constants.TypeOfSwitchForOverloadRelay
                    : Constants.TypeOfSwitchForNoOverloadRelay,
                graphPathValuesOption);
        }

        private void SetThermalOverloadRelayDefaultValues(IGraph model)
        {
            var valuesOption = ThermalOverloadRelayStructureHelper.GetGraphPathValuesOption(model);
            // Only the mounting type default is set for the thermal relay before its graph-path
            // values are written.
            TrySetSelectedOptionListValue(_thermalOverloadRelayChooser, Constants.ThermalOverloadRelayMountingTypeDefault,
                valuesOption);
            SetGraphPathValues(_thermalOverloadRelayChooser, valuesOption);
        }
    }
}
