/*
 * Lets the user maintain the configuration options of the solution graph: create one, delete a
 * non-base one, rename the selected one and edit its note. OptionItems is rebuilt from the graph
 * after each change, so item instances are replaced and the selection is restored by position.
 * SelectedOption feeds SelectedOptionText and SelectedOptionNote, whose setters write edits back
 * to the selected option.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Collections;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ViewModels
{
	public class EditConfigurationOptionViewModel : ViewModelBase, IConfigurationOptionArea
	{
		#region Construction and Destruction

		public EditConfigurationOptionViewModel(ConfigurationOptionsMetaInfo metaInfo)
		{
			OptionItems = new ObservableCollection<ModuleConfigurationItemViewModelBase>();
			_metaInfo = metaInfo;

			PopulateOptionItems();
			// The constructor does not set SelectedOption, but any later set calls
			// DeleteOptionCommand.RaiseCanExecuteChanged, so the commands must be registered
			// before that.
			RegisterCommands();
		}

		#endregion

		#region Public Properties

		public DelegateCommand CreateOptionCommand { get; private set; }
		public DelegateCommand DeleteOptionCommand { get; private set; }

		public ObservableCollection<ModuleConfigurationItemViewModelBase> OptionItems { get; }

		public ModuleConfigurationItemViewModelBase SelectedOption
		{
			get { return _selectedOption; }
			set
			{
				if (value == _selectedOption)
				{
					return;
				}

				_selectedOption = value;
				// These run after _selectedOption is updated, so the text setters compare against
				// the new option's own name and note and write nothing back. A null selection
				// clears both texts.
				SelectedOptionText = SelectedOption?.OptionName;
				SelectedOptionNote = SelectedOption?.OptionNote;

				RaisePropertyChanged(() => SelectedOption);
				DeleteOptionCommand.RaiseCanExecuteChanged();
			}
		}

		public string SelectedOptionNote
		{
			get { return _selectedOptionNote; }
			set
			{
				if (value == _selectedOptionNote)
				{
					return;
				}

				if (_selectedOption != null && value != SelectedOption.Option.Note)
				{
					// The note is stored trimmed: "  x " is saved as "x", while the property keeps
					// the untrimmed input.
					SelectedOption.Option.Note = value.Trim();
				}

				_selectedOptionNote = value;
				RaisePropertyChanged(() => SelectedOptionNote);
			}
		}

		public string SelectedOptionText
		{
			get { return _selectedOptionText; }
			set
			{
				if (value == _selectedOptionText)
				{
					return;
				}

				if (_selectedOption != null && value != _selectedOption.Option.Name)
				{
					// Das Anpassen des OptionNames besorgt aufgrund der obsevable Migration das ItemsControl. ►
					// Damit sich allerdings der SelectedOption ändert, müssen wir am Ende der Zuweisung den Wert manuell anpassen ►
					// Da jedoch hierbei die Sortierung der OptionViewModels ggf. verändert wurde, wird die Sortierung getrackt.
					int selectedOptionsIndex = OptionItems.IndexOf(SelectedOption);
					SetNewOptionName(value);
					// Reassigning SelectedOption sets SelectedOptionText again with the same
					// value; because the option's name now matches, that nested call skips the
					// rename. When the rename is refused, OptionItems is not rebuilt and this
					// keeps the same item, while the field below still takes the typed text.
					SelectedOption = OptionItems[selectedOptionsIndex];
				}

				_selectedOptionText = value;
				RaisePropertyChanged(() => SelectedOptionText);
			}
		}

		#endregion

		#region Private Methods

		private string GetValidNameForNewOption()
		{
			var existingOptionNames = _metaInfo.SolutionGraph.GetConfigurationOptions().Select(option => option.Name);
			// Passes the base "Option" and all current option names from the graph to
			// NameHelper.CreateUniqueName.
			return NameHelper.CreateUniqueName("Option", string.Empty, existingOptionNames, true);
		}

		private bool IsNameUnique(string name)
		{
			// This comparison is exact and case-sensitive, and the candidate is trimmed first,
			// since the name is stored trimmed.
			return OptionItems.Any(option => option.OptionName.Equals(name.Trim())) == false;
		}

		private bool IsNameValid(string name)
		{
			return !string.IsNullOrWhiteSpace(name);
		}

		protected virtual void OnConfigurationPopupPerformed()
		{
			ConfigurationPopupPerformed?.Invoke();
		}

		private void OnCreateOptionCommandExecute()
		{
			ConfigurationOption newOption = SolutionFactory.CreateConfigurationOption(GetValidNameForNewOption(), string.Empty);
			ConfigurationOptionHelper.AddConfigurationOption(_metaInfo.SolutionGraph, newOption);
			PopulateOptionItems();
			SelectedOption = OptionItems[OptionItems.Count - 1];
		}

		private bool OnDeleteOptionCommandCanExecute()
		{
			return SelectedOption != null && !SelectedOption.Option.IsBaseOption;
		}

		private void OnDeleteOptionCommandExecute()
		{
			// Repeats the CanExecute rule, so a direct Execute on a base option does nothing.
			if (SelectedOption.Option.IsBaseOption)
			{
				return;
			}

			var opt = SelectedOption.Option;
			
			var command = new RemoveConfigurationOptionCommand
			{
				ConfigurationOption = opt
			};
			command.Execute(null);

			// The index is taken from the old item list before rebuilding. If the deleted item was
			// last, the previous one is selected: deleting index 2 of 3 items leaves 2 and selects
			// index 1. Deleting index 0 selects the item that moved into index 0.
			var selectedIndex = OptionItems.IndexOf(SelectedOption);
			PopulateOptionItems();
			SelectedOption = selectedIndex >= OptionItems.Count ? OptionItems[selectedIndex - 1] : OptionItems[selectedIndex];
		}

		private void PopulateOptionItems()
		{
			// Each rebuild creates new item view models in the graph's order, so references to
			// earlier items no longer match entries of OptionItems.
			OptionItems.Clear();

			_metaInfo.SolutionGraph.GetConfigurationOptions().ForEach(opt => OptionItems.Add(new ModuleConfigurationItemViewModelBase(opt)));
		}

		private void RegisterCommands()
		{
			CreateOptionCommand = new DelegateCommand(OnCreateOptionCommandExecute);
			DeleteOptionCommand = new DelegateCommand(OnDeleteOptionCommandExecute, OnDeleteOptionCommandCanExecute);
		}

		private void SetNewOptionName(string value)
		{
			// Anpassung erfolgt nur, wenn nicht die base Option verändert wird sowie bei valider und eindeutiger Namensgebung
			if (SelectedOption.IsBaseOption || !IsNameValid(value) || !IsNameUnique(value))
			{
				return;
			}

			SelectedOption.Option.Name = value.Trim();
			PopulateOptionItems();
		}

		#endregion

		#region Private member

		private ConfigurationOptionsMetaInfo _metaInfo;

		private ModuleConfigurationItemViewModelBase _selectedOption;
		private string _selectedOptionNote;
		private string _selectedOptionText;

		#endregion

		#region Public events

		public event Action ConfigurationPopupPerformed;

		#endregion
	}
}
