/*
 * Pushes the global connection-type setting into five module choosers whenever the
 * "ConnectionType" option changes. Execute reads the setting from the graph. If the setting has no
 * value, Execute passes each chooser to ClearCatValues with that chooser's id list from
 * Constants.ConnectionType and its own graph path values, then calls ResetContactorPage and stops.
 * If the setting has a value, every id in each list goes to SetAutomaticCatValue together with the
 * setting, the chooser's Model and the chooser's graph path values. The chooser references are
 * injected once and shared by all later executions.
 */
using System.Collections.Generic;
using Cyravex.Base.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.Model;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Global
{
    /// <summary>
    /// Class GlobalConnectionTypeOptionChanged
    /// </summary>
    /// <seealso cref="Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Base.TriggeredActionBase" />
    internal class GlobalConnectionTypeOptionChanged : SetCatDataTriggeredActionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalConnectionTypeOptionChanged"/> class.
        /// </summary>
        /// <param name="contactorChooser">The contactor chooser.</param>
        /// <param name="motorStarterProtectorChooser">The motor starter protector chooser.</param>
        /// <param name="electronicOverloadRelayChooser">The electronic overload relay chooser.</param>
        /// <param name="thermalOverloadRelayChooser">The thermal overload relay chooser.</param>
        /// <param name="combinationChooser">The combination chooser.</param>
        /// <param name="configurationWizardService">Service for querying the configuration state.</param>
        public GlobalConnectionTypeOptionChanged(ChooseMainModuleViewModel contactorChooser, ChooseMainModuleViewModel motorStarterProtectorChooser, ChooseMainModuleViewModel electronicOverloadRelayChooser, ChooseMainModuleViewModel thermalOverloadRelayChooser, ChooseMainModuleViewModel combinationChooser, IConfigurationWizardService configurationWizardService) : base(configurationWizardService)
        {
            // Execute pairs each stored chooser with the Constants.ConnectionType key of its own
            // module, so swapping two constructor arguments would send one module's ids to another
            // module's chooser.
            _contactorChooser = contactorChooser;
            _motorStarterProtectorChooser = motorStarterProtectorChooser;
            _electronicOverloadRelayChooser = electronicOverloadRelayChooser;
            _thermalOverloadRelayChooser = thermalOverloadRelayChooser;
            _combinationChooser = combinationChooser;
        }

        /// <summary>
        /// Gets the triggers.
        /// </summary>
        /// <value>The triggers.</value>
        public override IEnumerable<string> Triggers
        {
            get
            {
                // The sequence yields a single trigger name, so no other option change runs this
                // action.
                yield return "ConnectionType";
            }
        }

        /// <summary>
        /// Executes the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="changedOptions"></param>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The result is tested with HasValue, so an unset connection type is a normal case
            // handled by clearing, not an error.
            var connectionTypeOption = GlobalSettingsStructureHelper.GetConnectionTypeOption(model);

            if (!connectionTypeOption.HasValue)
            {
                // Clearing covers all five choosers, in the same order as the set loops below, and
                // each uses its own structure helper's graph path values.
                ClearCatValues(_contactorChooser, Constants.ConnectionType["Contactor"], ContactorStructureHelper.GetGraphPathValuesOption(model));
                ClearCatValues(_motorStarterProtectorChooser, Constants.ConnectionType["MotorCircuitBreaker"], MotorCircuitBreakerStructureHelper.GetGraphPathValuesOption(model));
                ClearCatValues(_thermalOverloadRelayChooser, Constants.ConnectionType["ThermalOverloadRelay"], ThermalOverloadRelayStructureHelper.GetGraphPathValuesOption(model));
                ClearCatValues(_electronicOverloadRelayChooser, Constants.ConnectionType["ElectronicOverloadRelay"], ElectronicOverloadRelayStructureHelper.GetGraphPathValuesOption(model));
                ClearCatValues(_combinationChooser, Constants.ConnectionType["Combination"], CombinationStructureHelper.GetGraphPathValuesOption(model));
                // ResetContactorPage runs only in this branch and only after all five clears, so a
                // set connection type never reaches it.
                ResetContactorPage(model, _contactorChooser);
                // Returning here keeps the set loops below from running with an option that has no
                // value.
                return;
            }

            foreach (var catId in Constants.ConnectionType["Contactor"])
            {
                // The graph path values are requested again for every id, not once per chooser.
                SetAutomaticCatValue(connectionTypeOption, catId, _contactorChooser.Model, ContactorStructureHelper.GetGraphPathValuesOption(model));
            }

            foreach (var catId in Constants.ConnectionType["MotorCircuitBreaker"])
            {
                SetAutomaticCatValue(connectionTypeOption, catId, _motorStarterProtectorChooser.Model, MotorCircuitBreakerStructureHelper.GetGraphPathValuesOption(model));
            }

            foreach (var catId in Constants.ConnectionType["ThermalOverloadRelay"])
            {
                SetAutomaticCatValue(connectionTypeOption, catId, _thermalOverloadRelayChooser.Model, ThermalOverloadRelayStructureHelper.GetGraphPathValuesOption(model));
            }

            foreach (var catId in Constants.ConnectionType["ElectronicOverloadRelay"])
            {
                SetAutomaticCatValue(connectionTypeOption, catId, _electronicOverloadRelayChooser.Model, ElectronicOverloadRelayStructureHelper.GetGraphPathValuesOption(model));
            }

            // An empty id list for a key produces no call for that chooser; the combination
            // chooser is handled last, as in the clearing branch.
            foreach (var catId in Constants.ConnectionType["Combination"])
            {
                SetAutomaticCatValue(connectionTypeOption, catId, _combinationChooser.Model, CombinationStructureHelper.GetGraphPathValuesOption(model));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is prefered.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns><c>true</c> if this instance is prefered; otherwise, <c>false</c>.</returns>
        protected override bool IsPrefered(string id)
        {
            // Answers false for every id, so this action marks no value as preferred.
            return false;
        }

        /// <summary>
        /// Readonly references fixed in the constructor and never replaced afterwards.
        /// </summary>
        private readonly ChooseMainModuleViewModel _combinationChooser;
        private readonly ChooseMainModuleViewModel _contactorChooser;
        private readonly ChooseMainModuleViewModel _electronicOverloadRelayChooser;
        private readonly ChooseMainModuleViewModel _motorStarterProtectorChooser;
        private readonly ChooseMainModuleViewModel _thermalOverloadRelayChooser;
    }
}
