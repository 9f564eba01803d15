/*
 * Decides, each time the load feeder type or the preassembled option changes, whether the
 * contactor page must be reset. Execute reads both options from the model and runs them through a
 * fixed list of predicates. If any predicate matches, it calls the inherited ResetContactorPage
 * with the contactor chooser passed to the constructor. Only the current model state is used; the
 * changed options passed to Execute are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Global
{
    internal class GlobalFeederTypeOrPreassembledOptionChanged : SetCatDataTriggeredActionBase
    {
        public override IEnumerable<string> Triggers
        {
            get
            {
                // Ids of the options whose change runs this action; they match the two options
                // that ShouldResetContactorPage reads.
                yield return "LoadFeederType";
                yield return "Preassembled";
            }
        }

        /// <summary>
        /// Predicates checked in order with Any, so the first one that returns true stops the
        /// check. The first one matches only a visible, set Direct feeder that is also visibly
        /// preassembled. The other two match TurningSwitch or StarTriangle and ignore the
        /// preassembled option completely.
        /// </summary>
        private readonly IEnumerable<Func<UserSelectionConfiguratorOptionalString, UserSelectionConfiguratorOptionalBool, bool>> _actionsThatSwitchOffContactorPage =
            new List<Func<UserSelectionConfiguratorOptionalString, UserSelectionConfiguratorOptionalBool, bool>>
            {
                (loadFeederTypeOption, preassembledOption) =>
                    IsOptionActive(loadFeederTypeOption) && IsOptionActive(preassembledOption) &&
                    loadFeederTypeOption.Value == "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_Direct" &&
                    preassembledOption.Value,
                (loadFeederTypeOption, preassembledOption) =>
                    IsOptionActive(loadFeederTypeOption) &&
                    loadFeederTypeOption.Value == "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_TurningSwitch",
                (loadFeederTypeOption, preassembledOption) =>
                    IsOptionActive(loadFeederTypeOption) &&
                    loadFeederTypeOption.Value == "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_StarTriangle",
            };


        /// <summary>
        /// An option counts only if it is both visible and set, so a value left on a hidden option
        /// does not match. Example: feeder type Direct with the preassembled option hidden but
        /// still true gives false in the first predicate, and the contactor page is kept.
        /// </summary>
        private static bool IsOptionActive(UserSelectionConfiguratorOptionalValueBase option)
        {
            return option.Visible && option.HasValue;
        }

        /// <summary>
        /// Chooser handed to the inherited ResetContactorPage when a predicate matches.
        /// </summary>
        private readonly ChooseMainModuleViewModel _contactorChooser;

        public GlobalFeederTypeOrPreassembledOptionChanged(IConfigurationWizardService configurationWizardService, ChooseMainModuleViewModel contactorChooser) : base(configurationWizardService)
        {
            _contactorChooser = contactorChooser;
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The reset happens only when a predicate matches, so a change that produces no match
            // leaves the contactor page as it is.
            if (ShouldResetContactorPage(model))
                ResetContactorPage(model, _contactorChooser);
        }

        private bool ShouldResetContactorPage(IGraph model)
        {
            // Both options are read fresh from the model on each call, not taken from
            // changedOptions.
            var loadFeederTypeOption = GlobalSettingsStructureHelper.GetLoadFeederTypeOption(model);
            var preassembledOption = GlobalSettingsStructureHelper.GetPreassembledOption(model);
            return _actionsThatSwitchOffContactorPage
                .Any(action => action.Invoke(loadFeederTypeOption, preassembledOption));
        }

        protected override bool IsPrefered(string id)
        {
            return false;
        }
    }
}
