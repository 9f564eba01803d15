/*
 * Updates Cat values on the contactor and combination pages when the global control supply voltage
 * or its type changes. Execute reads the voltage option from the global settings page. Without a
 * value, it clears the contactor entries listed in Constants.ControlSupplyVoltage and resets the
 * contactor page; otherwise it writes the voltage as an automatic Cat value for every contactor
 * and combination id listed there. The clearing, reset and writing helpers are inherited from
 * SetCatDataTriggeredActionBase, which receives the wizard service.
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
    internal class GlobalControlSupplyVoltageOptionChanged : SetCatDataTriggeredActionBase
    {
        #region Fields

        private readonly ChooseMainModuleViewModel _combinationChooser;
        private readonly ChooseMainModuleViewModel _contactorChooser;
        private readonly ChooseMainModuleViewModel _electronicOverloadRelayChooser;
        private readonly ChooseMainModuleViewModel _motorStarterProtectorChooser;
        private readonly ChooseMainModuleViewModel _thermalOverloadRelayChooser;

        #endregion

        #region Constructors

        public GlobalControlSupplyVoltageOptionChanged(ChooseMainModuleViewModel contactorChooser,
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
        /// Lists both the voltage and its type, so this action is tied to changes of either option.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ControlSupplyVoltage";
                yield return "ControlSupplyVoltageType";
            }
        }

        #endregion

        #region Methods

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            CatUserSelectionConfiguratorOptionalString controlSupplyVoltageOption = GlobalSettingsStructureHelper.GetControlSupplyVoltageOption(model);

            if (!controlSupplyVoltageOption.HasValue)
            {
                // Only the contactor entries are cleared here; combination entries keep their
                // values when the voltage is removed.
                ClearCatValues(_contactorChooser, Constants.ControlSupplyVoltage["Contactor"], ContactorStructureHelper.GetGraphPathValuesOption(model));

                ResetContactorPage(model, _contactorChooser);

                // Returning here keeps the loops below from writing values for an empty option.
                return;
            }

            foreach (string contactorId in Constants.ControlSupplyVoltage["Contactor"])
            {
                // Each id listed under Contactor gets its own automatic entry in the contactor
                // page's GraphPathValues option, and that option is fetched anew for every id.
                SetAutomaticCatValue(controlSupplyVoltageOption, contactorId, _contactorChooser.Model, ContactorStructureHelper.GetGraphPathValuesOption(model));
            }

            foreach (string combinationId in Constants.ControlSupplyVoltage["Combination"])
            {
                SetAutomaticCatValue(controlSupplyVoltageOption, combinationId, _combinationChooser.Model, CombinationStructureHelper.GetGraphPathValuesOption(model));
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// No id counts as preferred for this action, whichever id it is asked about.
        /// </summary>
        protected override bool IsPrefered(string id)
        {
            return false;
        }

        #endregion        

        #endregion
    }
}
