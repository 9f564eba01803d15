/*
 * Fills the global settings options in the model with values gathered from the product choosers,
 * then applies defaults to any that are still unset. On each run, Execute collects the options of
 * all five choosers. For each setting it builds two lists from them: display texts and ids.
 * GetAllValues keeps only the visible options whose id is in a Constants list, and within those
 * only the visible values. It removes duplicates and sorts both lists the same way, so position i
 * in the text list and position i in the id list describe the same value. Some settings instead
 * take fixed lists from Constants or plain boolean defaults.
 */
namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Global
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Cyravex.Collections;
    using Cyravex.Collections.Generic;
    using Cyravex.Graph;
    using Cyravex.Text;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
    using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
    using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Context.Actions;
    using Core.Model;
    using Core.StructureHelpers;

    class InitializeGlobalSettingsValue : TriggeredActionBase
    {
        /// <summary>
        /// The choosers are only stored here; their Options are read on every Execute call, so each
        /// run sees the choosers' current state.
        /// </summary>
        private readonly ChooseMainModuleViewModel _combinationChooser;
        private readonly ChooseMainModuleViewModel _contactorChooser;
        private readonly ChooseMainModuleViewModel _electronicOverloadRelayChooser;
        private readonly ChooseMainModuleViewModel _motorStarterProtectorChooser;
        private readonly ChooseMainModuleViewModel _thermalOverloadRelayChooser;

        public InitializeGlobalSettingsValue(ChooseMainModuleViewModel contactorChooser,
                                             ChooseMainModuleViewModel motorStarterProtectorChooser,
                                             ChooseMainModuleViewModel electronicOverloadRelayChooser,
                                             ChooseMainModuleViewModel thermalOverloadRelayChooser,
                                             ChooseMainModuleViewModel combinationChooser)
        {
            _contactorChooser = contactorChooser;
            _motorStarterProtectorChooser = motorStarterProtectorChooser;
            _electronicOverloadRelayChooser = electronicOverloadRelayChooser;
            _thermalOverloadRelayChooser = thermalOverloadRelayChooser;
            _combinationChooser = combinationChooser;
        }

        /// <summary>
        /// Names reported as the triggers of this action: the global settings name followed by the
        /// names of the individual settings that Execute fills.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return nameof(GlobalSettingsActions.GlobalSettings);
                yield return "CategoryAndVoltage";
                yield return "Current";
                yield return "Power";
                yield return "ControlSupplyVoltageType";
                yield return "ControlSupplyVoltage";
                yield return "Connector";
                yield return "OverloadRelayType";
                yield return "LoadFeederType";
                yield return "Preassembled";
                yield return "ConnectionType";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // All derived lists come from the options of every stored chooser.
            var optionViewModelBases = new ObservableCollection<OptionViewModelBase>();
            optionViewModelBases.AddRange(_contactorChooser.Options);
            optionViewModelBases.AddRange(_motorStarterProtectorChooser.Options);
            optionViewModelBases.AddRange(_electronicOverloadRelayChooser.Options);
            optionViewModelBases.AddRange(_thermalOverloadRelayChooser.Options);
            optionViewModelBases.AddRange(_combinationChooser.Options);
            // set categorie and voltage
            var categoryAndVoltageoption = GlobalSettingsStructureHelper.GetCategoryAndVoltageOption(model);
            // Texts go to the base helper as available values and ids go into CatIds. Both lists
            // come from GetAllValues with the same dedup key and sort order, so their entries line
            // up by index.
            SetAvailableValuesAndTrySelectValue(categoryAndVoltageoption, GetCategoryAndVoltageList(true, optionViewModelBases));
            categoryAndVoltageoption.CatIds = new ScalarTypeList<string>(GetCategoryAndVoltageList(false, optionViewModelBases));
            // Falls back to the 400 V entry only when nothing is selected yet. If that id is not
            // among CatIds, the option stays without a value.
            if (!categoryAndVoltageoption.HasValue)
            {
                // This relies on AvailableValues holding the texts in CatIds order. For example,
                // CatIds [AC3_230V, AC3_400V, AC3_690V] gives index 1, which selects the second
                // display text.
                var index = categoryAndVoltageoption.CatIds.IndexOf("MainArticleSelection.VoltageIEC.AC3_400V");
                if (index != -1)
                {
                    // ReSharper disable once AssignNullToNotNullAttribute 
                    categoryAndVoltageoption.Value = categoryAndVoltageoption.AvailableValues[index];
                }
            }

            // set current
            var currentOption = GlobalSettingsStructureHelper.GetCurrentOption(model);
            SetAvailableValuesAndTrySelectValue(currentOption, GetCurrentList(true, optionViewModelBases));
            currentOption.CatIds = new ScalarTypeList<string>(GetCurrentList(false, optionViewModelBases));

            var powerOption = GlobalSettingsStructureHelper.GetPowerOption(model);
            SetAvailableValuesAndTrySelectValue(powerOption, GetPowerList(true, optionViewModelBases));
            powerOption.CatIds = new ScalarTypeList<string>(GetPowerList(false, optionViewModelBases));

            var controlSupplyVoltageTypeOption = GlobalSettingsStructureHelper.GetControlSupplyVoltageTypeOption(model);
            SetAvailableValuesAndTrySelectValue(controlSupplyVoltageTypeOption, GetControlSupplyVoltageTypeOptionList(true, optionViewModelBases));
            controlSupplyVoltageTypeOption.CatIds = new ScalarTypeList<string>(GetControlSupplyVoltageTypeOptionList(false, optionViewModelBases));
            
            var controlSupplyVoltageOption = GlobalSettingsStructureHelper.GetControlSupplyVoltageOption(model);
            SetAvailableValuesAndTrySelectValue(controlSupplyVoltageOption, GetControlSupplyVoltageOptionList(true, optionViewModelBases));
            controlSupplyVoltageOption.CatIds = new ScalarTypeList<string>(GetControlSupplyVoltageOptionList(false, optionViewModelBases));
            var connectionTypeOption = GlobalSettingsStructureHelper.GetConnectionTypeOption(model);
            SetAvailableValuesAndTrySelectValue(connectionTypeOption, GetConnectionTypeOptionList(true, optionViewModelBases));
            connectionTypeOption.CatIds = new ScalarTypeList<string>(GetConnectionTypeOptionList(false, optionViewModelBases));
            
            var loadFeederTypeOption = GlobalSettingsStructureHelper.GetLoadFeederTypeOption(model);
            // Load feeder type and overload relay type take fixed value lists from Constants
            // rather than anything offered by the choosers.
            SetAvailableValuesAndSelectValue(loadFeederTypeOption, Constants.LoadFeederType);

            var preassembledOption = GlobalSettingsStructureHelper.GetPreassembledOption(model);
            // Preassembled and connector start as false, but only when they have no value yet, so
            // an existing selection is kept.
            SetDefaultValue(preassembledOption, false);

            var overloadRelayTypeOption = GlobalSettingsStructureHelper.GetOverloadRelayTypeOption(model);
            SetAvailableValuesAndSelectValue(overloadRelayTypeOption, Constants.OverloadRelayType);
            
            var connectorOption = GlobalSettingsStructureHelper.GetConnectorOption(model);
            SetDefaultValue(connectorOption, false);
        }

        /// <summary>
        /// Narrows category and voltage values to three IEC AC3 voltages; any other value of those
        /// options is dropped.
        /// </summary>
        IEnumerable<OptionValueViewModelBase> FilterVoltageOptions(IEnumerable<OptionValueViewModelBase> optionValues)
        {
            foreach (var optionValue in optionValues)
            {
                // As an iterator, this check runs only when the result is enumerated, which
                // happens inside GetAllValues, not when the filter is passed in.
                if (null == optionValue.OptionValue)
                {
                    throw new SiriusPlantConfiguratorException($"The property '{nameof(optionValue.OptionValue)}' is not set on the option value.");
                }
                var id = optionValue.OptionValue.TextId;
                if (id == "MainArticleSelection.VoltageIEC.AC3_230V" ||
                    id == "MainArticleSelection.VoltageIEC.AC3_400V" ||
                    id == "MainArticleSelection.VoltageIEC.AC3_690V")
                {
                    yield return optionValue;
                }
            }
        }

        /// <summary>
        /// valuesToFind supplies groups of option ids; its keys are never read. For each group,
        /// values are taken from the visible options with a matching id, restricted to visible
        /// values, and then passed through the optional filter.
        /// </summary>
        private IEnumerable<string> GetAllValues(Dictionary<string, List<string>> valuesToFind, ObservableCollection<OptionViewModelBase> optionViewModelBases, bool getTexts, Func<IEnumerable<OptionValueViewModelBase>, IEnumerable<OptionValueViewModelBase>> optionValuesFilter = null)
        {
            if (null == optionValuesFilter)
            {
                // Without a filter, every visible value passes through unchanged.
                optionValuesFilter = items => items;
            }
            var optionValues = new List<OptionValueViewModelBase>();
            // The same option can match more than one group, so values may be added twice. The
            // DistinctBy step below removes those repeats.
            foreach (var value in valuesToFind)
            {
                optionValues.AddRange(
                    optionValuesFilter(
                        optionViewModelBases.Where(opt => IsVisibleAndSearchedValue(opt, value))
                            .SelectMany(pow => (pow as ListOptionBaseViewModel)?.OptionValues)
                            .Where(opt => opt.Visible)));
            }

            // Ids mode returns TextId, or Name when TextId is null. Texts mode returns Text. Both
            // branches use the same dedup key (Name, then TextId) and the same sort key (TextId,
            // then Name). This is what keeps the two lists Execute builds aligned by index.
            if (!getTexts)
            {
                return
                    optionValues.DistinctBy(val => val.Name ?? val.OptionValue.TextId)
                        .OrderBy(val => val.OptionValue.TextId ?? val.Name, new NaturalStringComparer())
                        .Select(val => val.OptionValue.TextId ?? val.Name);
            }
            return
                optionValues.DistinctBy(val => val.Name ?? val.OptionValue.TextId)
                    .OrderBy(val => val.OptionValue.TextId ?? val.Name, new NaturalStringComparer())
                    .Select(val => val.Text);
        }

        IEnumerable<string> GetCategoryAndVoltageList(bool getTexts, ObservableCollection<OptionViewModelBase> optionViewModelBases)
        {
            // Category and voltage is the only list built with a filter, which limits it to the
            // voltages accepted by FilterVoltageOptions.
            return GetAllValues(Constants.CategoryAndVoltage, optionViewModelBases, getTexts, FilterVoltageOptions);
        }

        IEnumerable<string> GetConnectionTypeOptionList(bool getTexts, ObservableCollection<OptionViewModelBase> optionViewModelBases)
        {
            // The remaining list builders differ only in which Constants group of option ids they
            // search; none of them filters values.
            return GetAllValues(Constants.ConnectionType, optionViewModelBases, getTexts);
        }

        IEnumerable<string> GetControlSupplyVoltageOptionList(bool getTexts, ObservableCollection<OptionViewModelBase> optionViewModelBases)
        {
            return GetAllValues(Constants.ControlSupplyVoltage, optionViewModelBases, getTexts);
        }

        IEnumerable<string> GetControlSupplyVoltageTypeOptionList(bool getTexts, ObservableCollection<OptionViewModelBase> optionViewModelBases)
        {
            return GetAllValues(Constants.ControlSupplyVoltageType, optionViewModelBases, getTexts);
        }
        
        IEnumerable<string> GetCurrentList(bool getTexts, ObservableCollection<OptionViewModelBase> optionViewModelBases)
        {
            return GetAllValues(Constants.CurrentsExceptMotorCircuitBreaker, optionViewModelBases, getTexts);
        }
        
        IEnumerable<string> GetPowerList(bool getTexts, ObservableCollection<OptionViewModelBase> optionViewModelBases)
        {
            return GetAllValues(Constants.Powers, optionViewModelBases, getTexts);
        }
        
        /// <summary>
        /// Answers false for every id.
        /// </summary>
        protected override bool IsPrefered(string id)
        {
            return false;
        }

        /// <summary>
        /// A match requires the option to be visible and its Option.Id to equal one of the ids in
        /// the group. The group's key plays no part.
        /// </summary>
        static bool IsVisibleAndSearchedValue(OptionViewModelBase option, KeyValuePair<string, List<string>> value)
        {
            return option.Visible && value.Value.Any(val => option.Option.Id == val);
        }
        
        /// <summary>
        /// Computes the same key the sort in GetAllValues uses: TextId, falling back to Name.
        /// </summary>
        static string OrderBy(OptionValueViewModelBase val)
        {
            var result = val.OptionValue.TextId ?? val.Name;
            return result;
        }

        /// <summary>
        /// Assigns defaultValue only when the option has no value, so it never overwrites a
        /// selection. A null option or a null default throws ArgumentNullException. When TValue is
        /// bool, as in Execute, the null check on defaultValue can never be true.
        /// </summary>
        void SetDefaultValue<TOption, TValue>(TOption option, TValue defaultValue)
            where TOption : UserSelectionConfiguratorOptionalValue<TValue>
        {
            if (null == option)
            {
                throw new ArgumentNullException(nameof(option));
            }
            if (null == defaultValue)
            {
                throw new ArgumentNullException(nameof(defaultValue));
            }
            if (!option.HasValue)
            {
                option.Value = defaultValue;
            }
        }
    }
}
