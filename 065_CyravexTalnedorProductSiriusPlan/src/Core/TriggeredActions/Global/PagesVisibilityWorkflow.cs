/*
 * Recomputes which equipment pages of the configurator are shown whenever an option on the global
 * settings page changes. Execute takes the root composition, finds the contactor, motor circuit
 * breaker, combination, electronic and thermal overload relay pages by their keys, and passes each
 * to StructureHelper.SetVisibility with a predicate. The predicates read the load feeder type,
 * preassembled and overload relay type options through GlobalSettingsStructureHelper. After all
 * five pages are set, Execute hands the load feeder type and preassembled options, together with
 * the injected chooser view model, to the base class's UpdateCombinationPageOption.
 */
using System;
using System.Collections.Generic;
using Cyravex.Base.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Global
{
    internal class PagesVisibilityWorkflow : SetCatDataTriggeredActionBase
    {
        #region Constructors and Destructors

        /// <summary>
        /// The wizard service goes to the base constructor; the chooser is kept only to be
        /// forwarded to the base combination update.
        /// </summary>
        public PagesVisibilityWorkflow(IConfigurationWizardService configurationWizardService,
                                       ChooseMainModuleViewModel combinationChooser)
            : base(configurationWizardService)
        {
            _combinationChooser = combinationChooser;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Overridden to false, so this action does not declare itself limited to changes made by
        /// the user.
        /// </summary>
        public override bool ExecuteOnlyOnUserChange
        {
            get { return false; }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Yields the global settings page key followed by ten of its option keys; of that page's
        /// option-name constants, only GraphPathValuesKey is left out.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return GlobalSettingsStructureHelper.GlobalSettingsKey;
                yield return GlobalSettingsStructureHelper.CategoryAndVoltageKey;
                yield return GlobalSettingsStructureHelper.CurrentKey;
                yield return GlobalSettingsStructureHelper.PowerKey;
                yield return GlobalSettingsStructureHelper.ControlSupplyVoltageTypeKey;
                yield return GlobalSettingsStructureHelper.ControlSupplyVoltageKey;
                yield return GlobalSettingsStructureHelper.ConnectorKey;
                yield return GlobalSettingsStructureHelper.OverloadRelayTypeKey;
                yield return GlobalSettingsStructureHelper.LoadFeederTypeKey;
                yield return GlobalSettingsStructureHelper.PreassembledKey;
                yield return GlobalSettingsStructureHelper.ConnectionTypeKey;
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            if (null == model)
            {
                throw new ArgumentNullException("model");
            }

            var structureComposition = UserSelectionConfiguratorHelper.GetRoot(model);

            // Each GetChild result is cast to a composition, and a child of another type makes the
            // cast throw; a null result passes the cast and makes SetVisibility throw
            // ArgumentNullException.
            StructureHelper.SetVisibility((UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, structureComposition, ContactorStructureHelper.ContactorKey),
                                          () => ConctactorPageIsVisible(model));
            StructureHelper.SetVisibility(
                                          (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, structureComposition, MotorCircuitBreakerStructureHelper.MotorCircuitBreakerKey),
                                          () => MotorCircuitBreakerPageIsVisible(model));
            StructureHelper.SetVisibility((UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, structureComposition, CombinationStructureHelper.CombinationKey),
                                          () => CombinationPagePageIsVisible(model));
            StructureHelper.SetVisibility((UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(
                                                                                   model,
                                                                                   structureComposition,
                                                                                   ElectronicOverloadRelayStructureHelper.ElectronicOverloadRelayKey),
                                          () => ElectronicOverlayRelayIsVisible(model));
            StructureHelper.SetVisibility((UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(
                                                                                   model,
                                                                                   structureComposition,
                                                                                   ThermalOverloadRelayStructureHelper.ThermalOverloadRelayKey),
                                          () => ThermalOverlayRelayIsVisible(model));

            // Called only after all five pages have their new visibility, with the same graph.
            UpdateCombinationPageOption(model);
        }

        #endregion

        #region Methods

        /// <summary>
        /// No id counts as preferred for this action.
        /// </summary>
        protected override bool IsPrefered(string id)
        {
            return false;
        }

        /// <summary>
        /// Hidden unless the load feeder type is visible and set. Star-triangle and turning switch
        /// always show the page, while direct shows it only when preassembled is visible, set and
        /// true; any other value throws, and because the throw happens inside the predicate,
        /// Execute stops before the two relay pages and the combination update. Example: direct
        /// with preassembled false gives false.
        /// </summary>
        private bool CombinationPagePageIsVisible(IGraph model)
        {
            var loadFeederTypeOption = GlobalSettingsStructureHelper.GetLoadFeederTypeOption(model);
            if (false == loadFeederTypeOption.Visible || false == loadFeederTypeOption.HasValue)
            {
                return false;
            }

            var preassembledOption = GlobalSettingsStructureHelper.GetPreassembledOption(model);
            var addCircuitBreaker = preassembledOption.Visible && preassembledOption.HasValue && preassembledOption.Value;
            switch (loadFeederTypeOption.Value)
            {
                case GlobalSettingsStructureHelper.LoadFeederType_StarTriangleKey:
                case GlobalSettingsStructureHelper.LoadFeederType_TurningSwitchKey:
                    return true;

                case GlobalSettingsStructureHelper.LoadFeederType_DirectKey:
                    return addCircuitBreaker;

                default:
                    throw new OutOfRangeException("Unbekannte Ausführungsart");
            }
        }

        /// <summary>
        /// Shown only for a visible, set direct load feeder that is not to be preassembled; direct
        /// with preassembled true hides it while the combination page is shown.
        /// </summary>
        private bool ConctactorPageIsVisible(IGraph model)
        {
            var loadFeederTypeOption = GlobalSettingsStructureHelper.GetLoadFeederTypeOption(model);
            return loadFeederTypeOption.Visible && loadFeederTypeOption.HasValue &&
                   loadFeederTypeOption.Value == GlobalSettingsStructureHelper.LoadFeederType_DirectKey && false == ShouldPreassemble(model);
        }

        /// <summary>
        /// The electronic and thermal predicates compare the same option against two different
        /// keys, so at most one relay page shows; a hidden option or one with no value hides both.
        /// </summary>
        private bool ElectronicOverlayRelayIsVisible(IGraph model)
        {
            var overloadRelayTypeOption = GlobalSettingsStructureHelper.GetOverloadRelayTypeOption(model);
            return overloadRelayTypeOption.Visible && overloadRelayTypeOption.HasValue &&
                   overloadRelayTypeOption.Value == GlobalSettingsStructureHelper.OverloadRelayType_ElectricKey;
        }

        /// <summary>
        /// This predicate does not test Visible on either option. It returns false when the load
        /// feeder has no value or is star-triangle, and otherwise returns whether the preassembled
        /// Value is false. Example: turning switch with preassembled false gives true, so this page
        /// and the combination page show together.
        /// </summary>
        private bool MotorCircuitBreakerPageIsVisible(IGraph model)
        {
            var loadFeederTypeOption = GlobalSettingsStructureHelper.GetLoadFeederTypeOption(model);
            if (false == loadFeederTypeOption.HasValue || loadFeederTypeOption.Value == GlobalSettingsStructureHelper.LoadFeederType_StarTriangleKey)
            {
                return false;
            }

            return GlobalSettingsStructureHelper.GetPreassembledOption(model).Value == false;
        }

        /// <summary>
        /// A hidden preassembled option counts as false, whatever value it still stores.
        /// </summary>
        private static bool ShouldPreassemble(IGraph model)
        {
            var option = GlobalSettingsStructureHelper.GetPreassembledOption(model);
            return option.Visible && option.HasValue && option.Value;
        }

        private bool ThermalOverlayRelayIsVisible(IGraph model)
        {
            var overloadRelayTypeOption = GlobalSettingsStructureHelper.GetOverloadRelayTypeOption(model);
            return overloadRelayTypeOption.Visible && overloadRelayTypeOption.HasValue &&
                   overloadRelayTypeOption.Value == GlobalSettingsStructureHelper.OverloadRelayType_ThermicKey;
        }

        /// <summary>
        /// Reads both options fresh from the graph and passes them, the chooser and false to the
        /// base overload that takes them explicitly.
        /// </summary>
        private void UpdateCombinationPageOption(IGraph model)
        {
            var preassembledOption = GlobalSettingsStructureHelper.GetPreassembledOption(model);
            var loadFeederTypeOption = GlobalSettingsStructureHelper.GetLoadFeederTypeOption(model);
            UpdateCombinationPageOption(model, loadFeederTypeOption, preassembledOption, _combinationChooser, false);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set once in the constructor and only passed on to the base combination update.
        /// </summary>
        private readonly ChooseMainModuleViewModel _combinationChooser;

        #endregion
    }
}
