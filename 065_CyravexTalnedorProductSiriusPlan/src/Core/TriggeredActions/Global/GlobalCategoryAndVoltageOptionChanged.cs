/*
 * Reacts to a change of the global category-and-voltage option by resetting other global settings
 * and contactor-page selections, then rewriting category values on the contactor and motor starter
 * protector choosers. Execute drives the flow. It clears every other global option and the
 * contactor's current and power options. Then, if the option is empty, it writes the AC3 400V
 * defaults to the first configured path. Otherwise it maps the option's current value through the
 * constants tables onto every configured path. The injected chooser view models are held for the
 * object's lifetime and shared across calls.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.Model;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Global
{
    /// <summary>
    /// Fires only for the single trigger id "CategoryAndVoltage", as listed in Triggers.
    /// </summary>
    internal class GlobalCategoryAndVoltageOptionChanged : SetCatDataTriggeredActionBase
    {
        private readonly ChooseMainModuleViewModel _combinationChooser;
        private readonly ChooseMainModuleViewModel _contactorChooser;
        private readonly ChooseMainModuleViewModel _electronicOverloadRelayChooser;
        private readonly ChooseMainModuleViewModel _motorStarterProtectorChooser;
        private readonly ChooseMainModuleViewModel _thermalOverloadRelayChooser;

        public GlobalCategoryAndVoltageOptionChanged(
            ChooseMainModuleViewModel contactorChooser,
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

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CategoryAndVoltage";
            }
        }

        /// <summary>
        /// Calls ClearValue on each option in turn; an empty list leaves everything unchanged.
        /// </summary>
        private void ClearOptions(List<UserSelectionConfiguratorOptionalValueBase> optionsToClear)
        {
            optionsToClear.ForEach(opt => opt.ClearValue());
        }

        /// <summary>
        /// A null predicate becomes one that accepts everything, so all global options are
        /// returned; the result is a new list built with ToList.
        /// </summary>
        private List<UserSelectionConfiguratorOptionalValueBase> GetAllGlobalOptionsWithFilter(IGraph model, System.Func<UserSelectionConfiguratorOptionalValueBase, bool> predicate = null)
        {
            if (predicate == null)
            {
                predicate = opt => true;
            }

            return GlobalSettingsStructureHelper.GetAllGlobalOptions(model).Where(predicate).ToList();
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Fetched first so the filter below can exclude this exact instance, keeping the
            // triggering option's own value while every other global option is cleared.
            var categoryAndVoltageOption = GlobalSettingsStructureHelper.GetCategoryAndVoltageOption(model);
            // Dann alle löschen die nicht die aktuelle Spannungsoption sind
            ClearOptions(GetAllGlobalOptionsWithFilter(model, opt => opt != categoryAndVoltageOption));

            ClearAllPowerAndCurrentOptionsOnContactorPage();
            // With no value, the category values on both choosers are cleared, and the defaults
            // are written only to index 0 of each path list with the final flag false. The return
            // skips the mapping loop below.
            if(!categoryAndVoltageOption.HasValue)
            {
                ClearCatValues(_contactorChooser, Constants.CategoryAndVoltage["Contactor"], ContactorStructureHelper.GetGraphPathValuesOption(model));
                ClearCatValues(_motorStarterProtectorChooser, Constants.CategoryAndVoltage["MotorCircuitBreaker"], MotorCircuitBreakerStructureHelper.GetGraphPathValuesOption(model));

                var manualValue = Constants.CategoryAndVoltageValues["MainArticleSelection.VoltageIEC.AC3_400V"]["Contactor"];
                SetManualCatValue(manualValue, Constants.CategoryAndVoltage["Contactor"][0], _contactorChooser.Model, ContactorStructureHelper.GetGraphPathValuesOption(model), false);
                SetManualCatValue(Constants.CategoryAndVoltageValues["MainArticleSelection.VoltageIEC.AC3_400V"]["MotorCircuitBreaker"], Constants.CategoryAndVoltage["MotorCircuitBreaker"][0], _motorStarterProtectorChooser.Model, MotorCircuitBreakerStructureHelper.GetGraphPathValuesOption(model), false);

                return;
            }

            // The value is read with a null second argument and then used as the lookup key into
            // CategoryAndVoltageValues for each component.
            var currentValue = StructureHelper.GetCatValue(categoryAndVoltageOption, null);

            // Von der Spannungsoption zu den ECodes schreiben
            foreach (var path in Constants.CategoryAndVoltage["Contactor"])
            {
                // Every contactor path receives the same mapped value, and this branch passes true
                // as the final flag where the empty case passes false.
                SetManualCatValue(GetOptionToSet(Constants.CategoryAndVoltageValues, currentValue, "Contactor"), path, _contactorChooser.Model, ContactorStructureHelper.GetGraphPathValuesOption(model), true);
            }

            foreach (var path in Constants.CategoryAndVoltage["MotorCircuitBreaker"])
            {
                SetManualCatValue(GetOptionToSet(Constants.CategoryAndVoltageValues, currentValue, "MotorCircuitBreaker"), path, _motorStarterProtectorChooser.Model, MotorCircuitBreakerStructureHelper.GetGraphPathValuesOption(model), true);
            }
        }

        private void ClearAllPowerAndCurrentOptionsOnContactorPage()
        {
            // Ids come from the Contactor entries of both tables; Contains walks the concatenated
            // sequence again for each option tested.
            var allCurrentsAndPowers = Constants.CurrentsExceptMotorCircuitBreaker["Contactor"].Concat(Constants.Powers["Contactor"]);
            // ToList takes a snapshot of the matching options before any selection is cleared
            // through the chooser's Core.
            _contactorChooser.Model.Options
                .Where(opt => allCurrentsAndPowers.Contains(opt.Id))
                .ToList()
                .ForEach(opt =>
                {
                    if (opt != null)
                    {
                        _contactorChooser.Model.Core.ClearSelection(opt);
                    }
                });
        }

        /// <summary>
        /// Returns false for every id.
        /// </summary>
        protected override bool IsPrefered(string id)
        {
            return false;
        }
    }
}
