/*
 * Abstract base for triggered actions that run only on user changes and that push values into the
 * option models of configurator pages. Its helpers select list values, set number options, clear
 * options and restore saved state. Most of them finish by serializing the page model's graph path
 * values into a user-selection option, so that the change is what gets stored. SetGraphPathValues
 * goes the other way: it loads that stored state back into a module and reprocesses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.Model;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;
using GraphPathSerializer = Cyravex.Business.SelectionTool.Helper.GraphPathSerializer;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Global
{
	internal abstract partial class SetCatDataTriggeredActionBase : TriggeredActionBase
	{
		/// <summary>
		/// Used by the list-selection helpers to get the values of a list option from the model's
		/// graph.
		/// </summary>
		protected readonly IConfigurationWizardService ConfigurationWizardService;

		protected SetCatDataTriggeredActionBase(IConfigurationWizardService configurationWizardService)
		{
			ConfigurationWizardService = configurationWizardService;
		}

		public override bool ExecuteOnlyOnUserChange => true;

		/// <summary>
		/// Clears each option whose Id is in valuesToFind and that holds something: list options
		/// with a selected value, and number options with a user value. It then writes the graph
		/// path values back, so the stored state no longer holds the cleared entries.
		/// </summary>
		public void ClearCatValues(ChooseMainModuleViewModel chooseMainModuleViewModel, List<string> valuesToFind,
			UserSelectionConfiguratorOptionalString graphPathValuesOption)
		{
			chooseMainModuleViewModel.Options
				.Where(opt =>
				{
					var listOption = opt as ListOptionBaseViewModel;
					if (listOption != null)
					{
						return valuesToFind.Any(val => val == listOption.Option.Id) &&
						       listOption.SelectedOptionValue != null;
					}

					var numberOption = opt as OptionNumberViewModel;
					if (numberOption != null)
					{
						return valuesToFind.Any(val => val == numberOption.Option.Id) && numberOption.Option.HasUserValue;
					}

					return false;
				})
				.ForEach(opt =>
				{
					// Waits for each clear command to finish before the next one runs and before
					// the graph path values are read below.
					opt.ClearSelectionCommand.Execute().Wait();
				});

			var graphValues = chooseMainModuleViewModel.Model.GetGraphPathValues();
			graphPathValuesOption.Value = graphValues;
		}

		private void ClearContactorOptions(ChooseMainModuleViewModel contactorChooser)
		{
			// Clears through the model core rather than through view-model commands. Ids with no
			// matching option are skipped, and SingleOrDefault throws if two options share an Id.
			Constants.ContactorOptionsToClear.ToList().ForEach(optionId =>
			{
				var opt = contactorChooser.Model.Options.SingleOrDefault(o => o.Id == optionId);
				if (opt != null)
				{
					contactorChooser.Model.Core.ClearSelection(opt);
				}
			});
		}

		/// <summary>
		/// Two-level lookup by nameToFind and then by compositionName; a missing key at either
		/// level gives null. For example, with {"A": {"X": "v1"}}, the pair ("A", "X") gives "v1"
		/// and ("A", "Y") gives null.
		/// </summary>
		protected string GetOptionToSet(Dictionary<string, Dictionary<string, string>> valuesToSearch, string nameToFind,
			string compositionName)
		{
			if (!valuesToSearch.ContainsKey(nameToFind))
			{
				return null;
			}

			if (!valuesToSearch[nameToFind].ContainsKey(compositionName))
			{
				return null;
			}

			return valuesToSearch[nameToFind][compositionName];
		}

		protected IEnumerable<string> GetValues(ChooseMainModuleViewModel chooser, IEnumerable<string> valuesToFind)
		{
			// Takes the visible options whose Name starts with any of the given prefixes and
			// returns the texts of all their list values. Distinct compares the value objects
			// before their texts are taken.
			return chooser.Options.Where(opt => opt.Visible && valuesToFind.Any(val => opt.Name.StartsWith(val)))
				.ToList().SelectMany(pow => (pow as ListOptionBaseViewModel)?.OptionValues).Distinct()
				.Select(p => p.Text);
		}

		/// <summary>
		/// True when the stored graph path state marks any value of this list as selected. With no
		/// stored value it is false.
		/// </summary>
		private bool IsInGraphPathValues(UserSelectionConfiguratorOptionalString graphPathValues, OptionList list)
		{
			if (!graphPathValues.HasValue)
			{
				return false;
			}

			var serializer = new GraphPathSerializer();
			var graphPathValuesList = serializer
				.Deserialize(graphPathValues.Value).ToList();
			var edges = list.Edges.Where(edge => edge.Target is OptionValue);
			var nodes = edges.Select(p => p.Target);
			var affectedGraphPathValues =
				new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();
			foreach (var element in nodes)
			{
				affectedGraphPathValues.AddRange(graphPathValuesList.Where(value =>
					value.Key.Contains(element.Id)));
			}

			return affectedGraphPathValues.SelectMany(keyValuePair => keyValuePair.Value)
				.Any(pair => pair.Key == "Selected" && pair.Value.ToString() == "True");
		}

		internal void ResetContactorPage(IGraph model, ChooseMainModuleViewModel contactorChooser)
		{
			// Clearing comes first so that the default number value is set on a cleared page.
			ClearContactorOptions(contactorChooser);
			SetContactorDefaultValues(model, contactorChooser);
		}

		protected void SetAutomaticCatValue(CatUserSelectionConfiguratorOptionalString actualUserSelectionOption,
			string optionId,
			ChooseModuleModel chooseModuleModel,
			UserSelectionConfiguratorOptionalString graphPathValuesOption)
		{
			// Matches the cat value against the list values: against TextId or Name when TextId is
			// set, and otherwise against Name only. If no list option or no matching value is
			// found, nothing changes.
			var nameToFind = actualUserSelectionOption.GetCatValue(null);
			var opt = chooseModuleModel.Options.FirstOrDefault(o => o.Id == optionId);

			if (opt is OptionList)
			{
				var dOpt = (ConfigurationWizardService.GetListValues(chooseModuleModel.Core.Graph, opt))
					.FirstOrDefault(ov =>
					{
						var optionValue = ov as OptionListValue;
						if (null == optionValue)
						{
							return false;
						}

						if (!string.IsNullOrEmpty(optionValue.TextId))
						{
							return nameToFind == optionValue.TextId || nameToFind == optionValue.Name;
						}

						return nameToFind == ov.Name;
					});
				if (dOpt is OptionValue)
				{
					(dOpt as OptionValue).Selected =
						!string.IsNullOrEmpty(actualUserSelectionOption.Value) &&
						(dOpt as OptionValue).Visible;

					// A hidden value ends up unselected, and the core selection and the graph path
					// write-back are skipped.
					if (!(dOpt as OptionValue).Visible)
					{
						return;
					}

					chooseModuleModel.Core.SetOptionValueSelection(opt as ListOptionBase, dOpt as OptionValue,
						true);
					var graphValues = chooseModuleModel.GetGraphPathValues();
					graphPathValuesOption.Value = graphValues;
				}
			}
		}

		private void SetContactorDefaultValues(IGraph model, ChooseMainModuleViewModel contactorChooser)
		{
			var graphPathValues = ContactorStructureHelper.GetGraphPathValuesOption(model);
			// Sets the number-of-contacts option to 1 unconditionally. The graph path option comes
			// from the contactor structure of the model.
			SetOptionNumberValue(contactorChooser, graphPathValues, Constants.NumberNoContacts, 1d,
				opt => true, true);
		}

		protected void SetGraphPathValues(ChooseMainModuleViewModel module,
			UserSelectionConfiguratorOptionalString graphPathValuesOption)
		{
			// Without stored state the module is left unchanged. Otherwise the deserialized values
			// are applied, the core is reprocessed and the graph is marked as edited.
			if (!graphPathValuesOption.HasValue)
			{
				return;
			}

			var serializer = new GraphPathSerializer();
			module.Model.Core
				.SetGraphPathValues(serializer.Deserialize(graphPathValuesOption.Value));
			module.Model.Core.Process();
			module.Model.OnGraphEdited();
		}

		protected void SetManualCatValue(string optionValueToSet, string optionId,
			ChooseModuleModel chooseModuleModel,
			UserSelectionConfiguratorOptionalString graphPathValuesOption, bool setGraphPathValuse = true)
		{
			// Unlike the automatic variant, this one matches only by value Id. It applies the core
			// selection even for a hidden value, which then stays unselected.
			if (string.IsNullOrEmpty(optionValueToSet))
			{
				return;
			}

			var opt = chooseModuleModel.Options.FirstOrDefault(o => o.Id == optionId);

			if (opt is OptionList)
			{
				var dOpt = (ConfigurationWizardService.GetListValues(chooseModuleModel.Core.Graph, opt))
					.FirstOrDefault(ov => ov.Id == optionValueToSet);
				if (dOpt is OptionValue)
				{
					(dOpt as OptionValue).Selected = !string.IsNullOrEmpty(optionValueToSet) &&
					                                 (dOpt as OptionValue).Visible;
					chooseModuleModel.Core.SetOptionValueSelection(opt as ListOptionBase, dOpt as OptionValue,
						true);
					// Passing false skips the graph path write-back, so a caller can make several
					// changes and store them once.
					if (!setGraphPathValuse)
					{
						return;
					}

					var graphValues = chooseModuleModel.GetGraphPathValues();
					graphPathValuesOption.Value = graphValues;
				}
			}
		}

		protected void SetOptionNumberValueByUserSelection(ChooseMainModuleViewModel chooser,
			UserSelectionConfiguratorOptionalString graphPathValues, string optionId,
			double value)
		{
			// Always overwrites the number, even one the user entered.
			SetOptionNumberValue(chooser, graphPathValues, optionId, value, foundOption => true, true);
		}

		protected void SetOptionNumberValueInitial(ChooseMainModuleViewModel chooser,
			UserSelectionConfiguratorOptionalString graphPathValues, string optionId, int value,
			bool setGraphPathValues = true)
		{
			// Writes the number only when the option has no user value, so user input is kept.
			SetOptionNumberValue(chooser, graphPathValues, optionId, value,
				foundOption => !foundOption.HasUserValue, setGraphPathValues);
		}

		protected void SetSelectedOptionListValue(ChooseMainModuleViewModel module,
			KeyValuePair<string, string> selectedOption,
			UserSelectionConfiguratorOptionalString graphPathValuesOption,
			bool setGraphPathValues = true)
		{
			// The veto predicate always returns false here, so a matching value is always
			// selected.
			SetSelectedOptionListValueWithKoCriteria(module,
				selectedOption, list => false, graphPathValuesOption, setGraphPathValues);
		}

		/// <summary>
		/// Looks up the list option by Id and its value by Id or Name. If either is missing it
		/// returns silently, and it also stops when koCriteria vetoes the list.
		/// </summary>
		private void SetSelectedOptionListValueWithKoCriteria(ChooseMainModuleViewModel module,
			KeyValuePair<string, string> selectedOption, Predicate<OptionList> koCriteria,
			UserSelectionConfiguratorOptionalString graphPathValuesOption, bool setGraphPathValues = true)
		{
			var opt =
				module.Model.Options.FirstOrDefault(o => o.Id == selectedOption.Key) as
					OptionList;
			if (null == opt)
			{
				return;
			}

			var optionListValue = (ConfigurationWizardService.GetListValues(module.Model.Core.Graph, opt))
					.FirstOrDefault(ov => ov.Id == selectedOption.Value || ov.Name == selectedOption.Value) as
				OptionValue;
			if (null == optionListValue)
			{
				return;
			}

			if (koCriteria(opt))
			{
				return;
			}

			optionListValue.Selected = true;
			module.Model.Core.SetOptionValueSelection(opt, optionListValue, true);
			if (!setGraphPathValues)
			{
				return;
			}

			var graphValues = module.Model.GetGraphPathValues();
			graphPathValuesOption.Value = graphValues;
		}

		protected void TrySetSelectedOptionListValue(ChooseMainModuleViewModel module,
			KeyValuePair<string, string> selectedOption,
			UserSelectionConfiguratorOptionalString graphPathValuesOption, bool setGraphPathValues = true)
		{
			// Vetoes when the stored state already has a selected value in this list, so an
			// existing choice is not overwritten.
			SetSelectedOptionListValueWithKoCriteria(module,
				selectedOption, list => IsInGraphPathValues(graphPathValuesOption, list), graphPathValuesOption,
				setGraphPathValues);
		}

		protected void UpdateCombinationPageOption(IGraph model,
			UserSelectionConfiguratorOptionalString loadFeederTypeOption,
			UserSelectionConfiguratorOptionalBool preassembledOption,
			ChooseMainModuleViewModel combinationChooser, bool setGraphPathValues = true)
		{
			// Because && binds tighter than ||, this returns when there is no load feeder type, or
			// when preassembled is visible but unset.
			if (!loadFeederTypeOption.HasValue ||
			    !preassembledOption.HasValue && preassembledOption.Visible)
			{
				return;
			}

			var graphPathValuesOption = CombinationStructureHelper.GetGraphPathValuesOption(model);
			// A hidden or unset preassembled counts as false. For example, feeder type "X" with
			// preassembled hidden gives the key ("X", false).
			var key = Tuple.Create(loadFeederTypeOption.Value,
				preassembledOption.Visible && preassembledOption.HasValue && preassembledOption.Value);
			Tuple<string, string> combinationOption;
			// Item2 maps the key to a tuple whose first item is selected in the list option with
			// Id Combinations.Item1. A key with no entry changes nothing.
			if (Constants.Combinations.Item2.TryGetValue(key,
				out combinationOption))
			{
				SetSelectedOptionListValue(combinationChooser,
					new KeyValuePair<string, string>(Constants.Combinations.Item1,
						combinationOption.Item1), graphPathValuesOption, setGraphPathValues);
			}
		}
	}
}
