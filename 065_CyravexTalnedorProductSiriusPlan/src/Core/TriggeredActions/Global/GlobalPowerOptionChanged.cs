/*
 * Pushes the global power setting into the contactor, motor circuit breaker and combination
 * choosers when the "Power" option changes. Execute reads the setting from the graph. If it has no
 * value, each of those three choosers has its id list from Constants.Powers cleared, and the
 * contactor page is reset before returning. If it has a value, every id in each list is passed to
 * SetAutomaticCatValue together with the setting, the chooser's Model and the chooser's graph path
 * values.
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
    /// Class GlobalPowerOptionChanged
    /// </summary>
    /// <seealso cref="Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Base.TriggeredActionBase" />
    internal class GlobalPowerOptionChanged : SetCatDataTriggeredActionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalPowerOptionChanged" /> class.
        /// </summary>
        /// <param name="contactorChooser">The contactor chooser.</param>
        /// <param name="motorStarterProtectorChooser">The motor starter protector chooser.</param>
        /// <param name="electronicOverloadRelayChooser">The electronic overload relay chooser.</param>
        /// <param name="thermalOverloadRelayChooser">The thermal overload relay chooser.</param>
        /// <param name="combinationChooser">The combination chooser.</param>
        /// <param name="configurationWizardService">Service for querying the configuration settings.</param>
        public GlobalPowerOptionChanged(ChooseMainModuleViewModel contactorChooser,
                                        ChooseMainModuleViewModel motorStarterProtectorChooser,
                                        ChooseMainModuleViewModel electronicOverloadRelayChooser,
                                        ChooseMainModuleViewModel thermalOverloadRelayChooser,
                                        ChooseMainModuleViewModel combinationChooser,
                                        IConfigurationWizardService configurationWizardService) : base(configurationWizardService)
        {
            // Execute matches each stored chooser to its own Constants.Powers key, so the argument
            // order must follow the parameter names.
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
                // "Power" is the only trigger name this action answers to.
                yield return "Power";
            }
        }

        /// <summary>
        /// Executes the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="changedOptions"></param>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // An unset power is a valid state that is handled by clearing, not an error.
            var powerOption = GlobalSettingsStructureHelper.GetPowerOption(model);

            // HasValue alone decides between clearing and setting.
            if (!powerOption.HasValue)
            {
                // Clearing uses the same three Constants.Powers keys that the set branch iterates,
                // so everything set from the power can be cleared again.
                ClearCatValues(_contactorChooser, Constants.Powers["Contactor"], ContactorStructureHelper.GetGraphPathValuesOption(model));
                ClearCatValues(_motorStarterProtectorChooser, Constants.Powers["MotorCircuitBreaker"], MotorCircuitBreakerStructureHelper.GetGraphPathValuesOption(model));
                ClearCatValues(_combinationChooser, Constants.Powers["Combination"], CombinationStructureHelper.GetGraphPathValuesOption(model));
                // The contactor page is reset only when power is unset, and only after the three
                // clears.
                ResetContactorPage(model, _contactorChooser);
                return;
            }

            // Every id in the contactor's list is set from the same power option; an empty list
            // sets nothing.
            foreach (var catId in Constants.Powers["Contactor"])
            {
                SetAutomaticCatValue(powerOption, catId, _contactorChooser.Model, ContactorStructureHelper.GetGraphPathValuesOption(model));
            }

            // The graph path values are requested anew for every id rather than once per chooser.
            foreach (var catId in Constants.Powers["MotorCircuitBreaker"])
            {
                SetAutomaticCatValue(powerOption, catId, _motorStarterProtectorChooser.Model, MotorCircuitBreakerStructureHelper.GetGraphPathValuesOption(model));
            }

            // The combination chooser is handled last, matching its place in the clearing branch.
            foreach (var catId in Constants.Powers["Combination"])
            {
                SetAutomaticCatValue(powerOption, catId, _combinationChooser.Model, CombinationStructureHelper.GetGraphPathValuesOption(model));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is prefered.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns><c>true</c> if this instance is prefered; otherwise, <c>false</c>.</returns>
        protected override bool IsPrefered(string id)
        {
            // Every id is reported as not preferred.
            return false;
        }

        /// <summary>
        /// Readonly references fixed at construction and shared by every execution.
        /// </summary>
        private readonly ChooseMainModuleViewModel _combinationChooser;
        private readonly ChooseMainModuleViewModel _contactorChooser;
        private readonly ChooseMainModuleViewModel _electronicOverloadRelayChooser;
        private readonly ChooseMainModuleViewModel _motorStarterProtectorChooser;
        private readonly ChooseMainModuleViewModel _thermalOverloadRelayChooser;
    }
}
