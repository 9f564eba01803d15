/*
 * Common base for the option checkbox lists. Subclasses decide per option whether it is checked
 * (IsConnected) and its selectable flag (CheckIfOnlyBasisSelectable), and react to item changes
 * (ItemSelectionChanged). OpenEditDialogCommand only raises ConfigurationPopupPerformed, and what
 * follows is up to its subscribers.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Collections;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ViewModels
{
	public abstract class ModuleConfigurationOptionViewModelBase : ViewModelBase, IConfigurationOptionArea
	{
		protected abstract bool CheckIfOnlyBasisSelectable(ConfigurationOption configurationOption);
		protected abstract bool IsConnected(ConfigurationOption configurationOption);
		protected abstract void ItemSelectionChanged(object sender, PropertyChangedEventArgs e);

		protected ModuleConfigurationOptionViewModelBase(ConfigurationOptionsMetaInfo metainfo)
		{
			// Metainfo is set first because PopulateOptionItems calls the abstract overrides,
			// which run before the subclass constructor body and read Metainfo.
			Metainfo = metainfo;

			PopulateOptionItems();
			RegisterCommands();
		}

		protected ConfigurationOptionsMetaInfo Metainfo { get; }

		public DelegateCommand OpenEditDialogCommand { get; private set; }

		public ObservableCollection<ModuleConfigurationItemViewModel> OptionItems
		{
			// Every read builds new item view models from the graph, ordered by Sort (Sort values
			// 2, 0, 1 give the order 0, 1, 2), and subscribes ItemSelectionChanged on each new
			// item.
			get
			{
				var items = new ObservableCollection<ModuleConfigurationItemViewModel>();
				foreach (var option in Metainfo.SolutionGraph.GetConfigurationOptions().OrderBy(opt => opt.Sort))
				{
					var isConnected = IsConnected(option);
					var isSelectable = CheckIfOnlyBasisSelectable(option);
					var item = new ModuleConfigurationItemViewModel(option, isConnected, isSelectable);
					items.Add(item);
					// The handler is attached after construction, so the initial IsChecked value
					// set in the item constructor triggers no command.
					item.PropertyChanged += ItemSelectionChanged;
				}

				return items;
			}
		}

		public override void Dispose()
		{
			OptionItems.ForEach(item => item.PropertyChanged -= ItemSelectionChanged);
			base.Dispose();
		}

		protected void OnConfigurationPopupPerformed()
		{
			ConfigurationPopupPerformed?.Invoke();
		}

		private void OnOpenEditDialogExecute()
		{
			OnConfigurationPopupPerformed();
		}

		public void PopulateOptionItems()
		{
			foreach (var option in Metainfo.SolutionGraph.GetConfigurationOptions().OrderBy(opt => opt.Sort))
			{
				var isConnected = IsConnected(option);
				var isSelectable = CheckIfOnlyBasisSelectable(option);
				var item = new ModuleConfigurationItemViewModel(option, isConnected, isSelectable);
				OptionItems.Add(item);
				item.PropertyChanged += ItemSelectionChanged;
			}
		}

		private void RegisterCommands()
		{
			OpenEditDialogCommand = new DelegateCommand(OnOpenEditDialogExecute);
		}

		#region Public events

		public event Action ConfigurationPopupPerformed;

		#endregion
	}
}
