/*
 * Forces the single-mounting entry on both overload relay choosers when the global "Connector"
 * option becomes true. Execute reads the option from the graph and returns at once unless it has a
 * value and that value is true. Otherwise it fetches the electronic and thermal graph path values
 * and selects each relay's single-mounting entry through TrySetSelectedOptionListValue. It then
 * calls SetGraphPathValues for the thermal chooser.
 */
using System.Collections.Generic;
using Cyravex.Base.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Global
{
    /// <summary>
    /// Class GlobalConnectorOptionChanged
    /// </summary>
    /// <seealso cref="Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Base.TriggeredActionBase" />
    internal class GlobalConnectorOptionChanged : SetCatDataTriggeredActionBase
    {
        /// <summary>
        /// Only the two overload relay choosers are injected, because Execute touches no other
        /// module.
        /// </summary>
        public GlobalConnectorOptionChanged(ChooseMainModuleViewModel electronicOverloadRelayChooser, ChooseMainModuleViewModel thermalOverloadRelayChooser, IConfigurationWizardService configurationWizardService) : base(configurationWizardService)
        {
            _electronicOverloadRelayChooser = electronicOverloadRelayChooser;
            _thermalOverloadRelayChooser = thermalOverloadRelayChooser;
        }

        /// <summary>
        /// Gets the triggers.
        /// </summary>
        /// <value>The triggers.</value>
        public override IEnumerable<string> Triggers
        {
            get
            {
                // Only the "Connector" option triggers this action.
                yield return "Connector";
            }
        }

        /// <summary>
        /// Executes the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="changedOptions"></param>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var connectorOption = GlobalSettingsStructureHelper.GetConnectorOption(model);

            // Unlike the clearing branches of the other global actions, an unset or false
            // connector changes nothing and leaves earlier selections as they are.
            if (!connectorOption.HasValue || !connectorOption.Value)
            {
                return;
            }

            // Both path values are read before either selection is made, and the thermal one is
            // reused for the SetGraphPathValues call.
            var electronicGraphValue = ElectronicOverloadRelayStructureHelper.GetGraphPathValuesOption(model);
            var thermalGraphValue = ThermalOverloadRelayStructureHelper.GetGraphPathValuesOption(model);

            // The electronic relay is handled first, then the thermal relay, each with its own
            // Constants single-mounting entry.
            TrySetSelectedOptionListValue(_electronicOverloadRelayChooser, Constants.ElectronicOverloadRelayMountingTypeSingle, electronicGraphValue, true);
            TrySetSelectedOptionListValue(_thermalOverloadRelayChooser, Constants.ThermalOverloadRelayMountingTypeSingle, thermalGraphValue, true);
            // SetGraphPathValues runs after the thermal selection and only for the thermal
            // chooser.
            SetGraphPathValues(_thermalOverloadRelayChooser, thermalGraphValue);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is prefered.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns><c>true</c> if this instance is prefered; otherwise, <c>false</c>.</returns>
        protected override bool IsPrefered(string id)
        {
            // No id is preferred by this action.
            return false;
        }

        /// <summary>
        /// Set once in the constructor and read only by Execute.
        /// </summary>
        private ChooseMainModuleViewModel _electronicOverloadRelayChooser;
        private ChooseMainModuleViewModel _thermalOverloadRelayChooser;
    }
}
