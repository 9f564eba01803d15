using System.Collections.Generic;
using Cyravex.Base.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Global
{
    /// <summary>
    /// Class GlobalOverloadRelayTypeOptionChanged
    /// </summary>
    /// <seealso cref="Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Base.TriggeredActionBase" />
    internal class GlobalOverloadRelayTypeOptionChanged : SetCatDataTriggeredActionBase
    {
        private readonly ChooseMainModuleViewModel _motorCircuitBreakerChooser;

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalOverloadRelayTypeOptionChanged"/> class.
        /// </summary>
        /// <param name="configurationWizardService">The service that defines the current state of the configuration wizard..</param>
        /// <param name="motorCircuitBreakerChooser">The motor circuit breaker chooser.</param>
        public GlobalOverloadRelayTypeOptionChanged(IConfigurationWizardService configurationWizardService, ChooseMainModuleViewModel motorCircuitBreakerChooser) : base(configurationWizardService)
        {
            _motorCircuitBreakerChooser = motorCircuitBreakerChooser;
        }

        /// <summary>
        /// Gets the triggers.
        /// </summary>
        /// <value>The triggers.</value>
        public override IEnumerable<string> Triggers
        {
            get
            {
                // The switch type depends on the overload relay type and the load feeder type. A
                // change to any of these options re-runs the decision.
                yield return "OverloadRelayType";
                yield return "Preassembled";
                yield return "LoadFeederType";
            }
        }

        /// <summary>
        /// Executes the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="changedOptions"></param>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var overloadRelayType = GlobalSettingsStructureHelper.GetOverloadRelayTypeOption(model);
            var loadFeederType = GlobalSettingsStructureHelper.GetLoadFeederTypeOption(model);

            var graphPath = MotorCircuitBreakerStructureHelper.GetGraphPathValuesOption(model);

            // A missing relay type, a relay type other than thermic or electric (such as "without"),
            // or a missing load feeder type all count as having no overload relay.
            if (!overloadRelayType.HasValue || !loadFeederType.HasValue ||
                (overloadRelayType.Value != "SiriusPlantConfigurator.GlobalSettingsPage.OverloadRelayType_Thermic" &&
                 overloadRelayType.Value != "SiriusPlantConfigurator.GlobalSettingsPage.OverloadRelayType_Electric"))
            {
                SetSelectedOptionListValue(_motorCircuitBreakerChooser, Constants.TypeOfSwitchForNoOverloadRelay, graphPath, true);
            }
            else
            {
                SetSelectedOptionListValue(_motorCircuitBreakerChooser, Constants.TypeOfSwitchForOverloadRelay, graphPath, true);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is prefered.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns><c>true</c> if this instance is prefered; otherwise, <c>false</c>.</returns>
        protected override bool IsPrefered(string id)
        {
            // Returns false for every id, so this action marks no id as preferred.
            return false;
        }
    }
}
