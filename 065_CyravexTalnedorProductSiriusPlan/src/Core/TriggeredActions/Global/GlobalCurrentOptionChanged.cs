/*
 * Pushes the global current setting into the module choosers when the "Current" option changes.
 * Execute reads the setting from the graph. If it is unset, Execute clears the current-related ids
 * on the contactor, motor circuit breaker and combination choosers, clears both overload relays'
 * range options, resets the contactor page and stops. If it is set, the contactor and combination
 * ids receive the setting through SetAutomaticCatValue, while the motor circuit breaker, the
 * relays and the combination receive it as a double. For each relay, SetRangeOptionByUserSelection
 * parses every visible "from..to" entry with CreateFormattedOption, keeps those for which
 * IsInRange is true and selects the match with the lowest upper bound.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Base.Services;
using Cyravex.Graph;
using Cyravex.Text;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.Model;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Global
{
    /// <summary>
    /// Class GlobalCurrentOptionChanged
    /// </summary>
    /// <seealso cref="Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Base.TriggeredActionBase" />
    internal class GlobalCurrentOptionChanged : SetCatDataTriggeredActionBase
    {
        /// <summary>
        /// Splits a range entry such as "0.55..0.8" into its lower and upper bound.
        /// </summary>
        private const string Separator = "..";
        /// <summary>
        /// A comma in a bound is replaced by a point before parsing.
        /// </summary>
        private const char Point = '.';
        /// <summary>
        /// Under InvariantCulture a comma is the group separator, so "0,8" without the swap would
        /// parse as 8 instead of 0.8.
        /// </summary>
        private const char Comma = ',';
        private readonly ChooseMainModuleViewModel _combinationChooser;
        private readonly ChooseMainModuleViewModel _contactorChooser;
        private readonly ChooseMainModuleViewModel _electronicOverloadRelayChooser;
        private readonly ChooseMainModuleViewModel _motorStarterProtectorChooser;
        private readonly ChooseMainModuleViewModel _thermalOverloadRelayChooser;

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalCurrentOptionChanged"/> class.
        /// </summary>
        /// <param name="contactorChooser">The contactor chooser.</param>
        /// <param name="motorStarterProtectorChooser">The motor starter protector chooser.</param>
        /// <param name="electronicOverloadRelayChooser">The electronic overload relay chooser.</param>
        /// <param name="thermalOverloadRelayChooser">The thermal overload relay chooser.</param>
        /// <param name="combinationChooser">The combination chooser.</param>
        /// <param name="configurationWizardService"></param>
        public GlobalCurrentOptionChanged(ChooseMainModuleViewModel contactorChooser, ChooseMainModuleViewModel motorStarterProtectorChooser, ChooseMainModuleViewModel electronicOverloadRelayChooser, ChooseMainModuleViewModel thermalOverloadRelayChooser, ChooseMainModuleViewModel combinationChooser, IConfigurationWizardService configurationWizardService) : base(configurationWizardService)
        {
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
                yield return "Current";
            }
        }

        private KeyValuePair<Tuple<double, double>, string> CreateFormattedOption(OptionListValueViewModel optionValue)
        {
            var currentOptionArray = optionValue.Value.SplitOnSeperator(Separator);

            var from = Convert.ToDouble(currentOptionArray[0].Replace(Comma, Point).RemoveWhiteSpace(), CultureInfo.InvariantCulture);
            var to = Convert.ToDouble(currentOptionArray[1].Replace(Comma, Point).RemoveWhiteSpace(), CultureInfo.InvariantCulture);

            // The id, not the display text, is what later gets selected.
            return new KeyValuePair<Tuple<double, double>, string>(new Tuple<double, double>(from, to), optionValue.OptionValue.Id);
        }

        /// <summary>
        /// Executes the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="changedOptions"></param>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Only HasValue decides the branch; the value itself is converted to a number further
            // down.
            var currentOption = GlobalSettingsStructureHelper.GetCurrentOption(model);

            if (!currentOption.HasValue)
            {
                // The contactor and combination lists come from CurrentsExceptMotorCircuitBreaker
                // and the motor circuit breaker list from CurrentsForMotorCircuitBreaker, the same
                // keys the set branch uses.
                ClearCatValues(_contactorChooser, Constants.CurrentsExceptMotorCircuitBreaker["Contactor"], ContactorStructureHelper.GetGraphPathValuesOption(model));
                ClearCatValues(_motorStarterProtectorChooser, Constants.CurrentsForMotorCircuitBreaker["MotorCircuitBreaker"], MotorCircuitBreakerStructureHelper.GetGraphPathValuesOption(model));
                ClearCatValues(_combinationChooser, Constants.CurrentsExceptMotorCircuitBreaker["Combination"], CombinationStructureHelper.GetGraphPathValuesOption(model));
                // A second clear on the motor circuit breaker chooser covers one further fixed id
                // that lies outside its Constants list.
                ClearCatValues(_motorStarterProtectorChooser, new List<string> { "PwzbfkGL7ATDnlPR" }, MotorCircuitBreakerStructureHelper.GetGraphPathValuesOption(model));
                // The relay range selections are cleared as well, because the set branch fills
                // them from the current.
                ClearCurrentRangesOnOverloadRelais(model);
                // The contactor page is reset last, after every chooser has been cleared.
                ResetContactorPage(model, _contactorChooser);
                return;
            }

            foreach (var catId in Constants.CurrentsExceptMotorCircuitBreaker["Contactor"])
            {
                SetAutomaticCatValue(currentOption, catId, _contactorChooser.Model, ContactorStructureHelper.GetGraphPathValuesOption(model));
            }

            // The value from GetCatValue(null) is converted to a double once and shared by all
            // numeric and range calls below.
            var currentOptionDoubleValue = GlobalSettingsStructureHelper.GetCurrentOptionDoubleValue(currentOption.GetCatValue(null));

            foreach (var catId in Constants.CurrentsForMotorCircuitBreaker["MotorCircuitBreaker"])
            {
                // The filter passed here accepts every option, and the value written is the
                // numeric current.
                SetOptionNumberValue(_motorStarterProtectorChooser, MotorCircuitBreakerStructureHelper.GetGraphPathValuesOption(model), "EC5OXdenkWi5Kfhv", currentOptionDoubleValue, opt => true, true);
            }

            foreach (var catId in Constants.CurrentsExceptMotorCircuitBreaker["Combination"])
            {
                SetAutomaticCatValue(currentOption, catId, _combinationChooser.Model, CombinationStructureHelper.GetGraphPathValuesOption(model));
            }

            // Each graph path value is read once here and reused by both the numeric call and the
            // range call for the same chooser.
            var electronicOverloadRelayGraphPathValues = ElectronicOverloadRelayStructureHelper.GetGraphPathValuesOption(model);
            var thermalOverloadRelayGraphPathValues = ThermalOverloadRelayStructureHelper.GetGraphPathValuesOption(model);
            var combinationGraphPathValues = CombinationStructureHelper.GetGraphPathValuesOption(model);

            // Each relay and the combination receive the same current under their own option id.
            SetOptionNumberValueByUserSelection(_electronicOverloadRelayChooser,
                                                electronicOverloadRelayGraphPathValues,
                                                "3spBLYlbvD3lmXm8",
                                                currentOptionDoubleValue);

            SetOptionNumberValueByUserSelection(_thermalOverloadRelayChooser,
                                                thermalOverloadRelayGraphPathValues,
                                                "WWNJjYHA7dCfMpIZ",
                                                currentOptionDoubleValue);

            SetOptionNumberValueByUserSelection(_combinationChooser,
                                                combinationGraphPathValues,
                                                "jXnHwGP1kqEoMOH6",
                                                currentOptionDoubleValue);

            // Only the two overload relays get a range selection.
            SetRangeOptionByUserSelection(_electronicOverloadRelayChooser,
                                          electronicOverloadRelayGraphPathValues,
                                          "jEGl5MLGfHvS6fSa",
                                          currentOptionDoubleValue);

            SetRangeOptionByUserSelection(_thermalOverloadRelayChooser,
                                          thermalOverloadRelayGraphPathValues,
                                          "CdZdLVQlfgVCDbNG",
                                          currentOptionDoubleValue);
        }

        /// <summary>
        /// Clears exactly the two range option ids that Execute fills by range, one per relay
        /// chooser.
        /// </summary>
        private void ClearCurrentRangesOnOverloadRelais(IGraph model)
        {
            ClearCatValues(_electronicOverloadRelayChooser,
                           new List<string>
                           {
                               "jEGl5MLGfHvS6fSa"
                           },
                           ElectronicOverloadRelayStructureHelper.GetGraphPathValuesOption(model));

            ClearCatValues(_thermalOverloadRelayChooser,
                           new List<string>
                           {
                               "CdZdLVQlfgVCDbNG"
                           },
                           ThermalOverloadRelayStructureHelper.GetGraphPathValuesOption(model));
        }

        private bool IsInRange(Tuple<double, double> formattedOption, double currentOptionValue)
        {
            // Both bounds are inclusive, so a current of 0.8 matches both "0.55..0.8" and
            // "0.8..1.1".
            return currentOptionValue >= formattedOption.Item1 && currentOptionValue <= formattedOption.Item2;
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
        /// Selects the containing range with the lowest upper bound. With a current of 5 and
        /// visible entries "3.5..5", "4.5..6.3" and "5..8", all three match; ordering by upper
        /// bound gives 5, 6.3 and 8, so the id of "3.5..5" is selected. OrderBy is stable, so
        /// entries with equal upper bounds keep their visible order.
        /// </summary>
        private void SetRangeOptionByUserSelection(ChooseMainModuleViewModel chooser,
                                                   UserSelectionConfiguratorOptionalString graphPathValues,
                                                   string optionId,
                                                   double currentOptionValue)
        {
            // A missing option and an option that is not a ListOptionBaseViewModel both give null
            // here, and the chooser stays unchanged.
            var feederRangeOption = chooser.Options.FirstOrDefault(option => option.Option.Id == optionId) as ListOptionBaseViewModel;

            if (feederRangeOption == null)
            {
                return;
            }

            // Only visible values are parsed, and OfType skips any value that is not an
            // OptionListValueViewModel.
            var bestFit = feederRangeOption.VisibleOptionValues.OfType<OptionListValueViewModel>().Select(CreateFormattedOption)
                                           .Where(formattedOption => IsInRange(formattedOption.Key, currentOptionValue)).OrderBy(option => option.Key.Item2).FirstOrDefault();

            // With no matching range, FirstOrDefault yields the default pair, whose null Value
            // ends the method without a selection; an entry whose id is empty is treated the same
            // way.
            if (string.IsNullOrEmpty(bestFit.Value))
            {
                return;
            }

            // The chosen id is paired with the option id and selected against the chooser's graph
            // path values.
            SetSelectedOptionListValue(chooser, new KeyValuePair<string, string>(optionId, bestFit.Value), graphPathValues, true);
        }
    }
}
