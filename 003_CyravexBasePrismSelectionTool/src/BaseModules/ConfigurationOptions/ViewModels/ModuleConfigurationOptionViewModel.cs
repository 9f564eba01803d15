/*
 * Shows every configuration option as a checkbox that is checked when the option is connected to
 * the selected article, and turns each checkbox change into an assign or remove command for that
 * article. It attaches to the change tracking manager with ChangeTrackingFilter on construction.
 * Changes that pass the filter make ObserverSubjectUpdated raise OptionItems, so the view rereads
 * a list rebuilt from the graph.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.DesignPatterns;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ViewModels
{
	public class ModuleConfigurationOptionViewModel : ModuleConfigurationOptionViewModelBase, IObserver
	{
		#region Construction and Destruction

		public ModuleConfigurationOptionViewModel(ConfigurationOptionsMetaInfo metainfo) : base(metainfo)
		{
			Metainfo.ChangeTrackingService.Manager.Attach(this, ChangeTrackingFilter);
		}

		#endregion

		#region Public Properties

		public string OptionText => Metainfo.TextProvider.GetText(Constants.OptionTextId);
		
		#endregion

		#region Private Methods

		/// <summary>
		/// Only the first element of each group is checked, and a ConfigurationOption group
		/// replaces what was kept. The first IdentifiableAssociation group ends the scan and
		/// survives alone only when it runs from a ConfigurationOptionContainer to a
		/// ConfigurationOption. If nothing is kept, the result is null.
		/// </summary>
		private IEnumerable<IEnumerable<object>> ChangeTrackingFilter(object changedObjects, object args)
		{
			IEnumerable<IEnumerable<object>> changedEdges = changedObjects as IEnumerable<IEnumerable<object>>;
			if (changedEdges == null)
			{
				return null;
			}

			List<IEnumerable<object>> filteredChanges = new List<IEnumerable<object>>();
			foreach (IEnumerable<object> enumer in changedEdges)
			{
				var list = enumer.ToList();
				if (list[0] is IdentifiableAssociation)
				{
					var edge = (IdentifiableAssociation)list[0];
                    filteredChanges.Clear();

					if (!(edge.Source is ConfigurationOptionContainer) || !(edge.Target is ConfigurationOption))
					{
						break;
					}

					filteredChanges.Add(list);
					break;
				}

			    if (list[0] is ConfigurationOption)
			    {
			        filteredChanges.Clear();
			        filteredChanges.Add(list);
			    }
			}

			return filteredChanges.Count <= 0 ? null : new List<IEnumerable<object>>(filteredChanges);
		}

		protected override bool CheckIfOnlyBasisSelectable(ConfigurationOption configurationOption)
		{
			return false;
		}

		protected override bool IsConnected(ConfigurationOption configurationOption)
		{
			// Reads Metainfo.SelectedArticle when the list is built, so the article must be set
			// before OptionItems is read for the check marks to match it.
			return ConfigurationOptionHelper.IsConnected(Metainfo.SolutionGraph, configurationOption, Metainfo.SelectedArticle);
		}

		protected override void ItemSelectionChanged(object sender, PropertyChangedEventArgs e)
		{
			var itemViewModel = sender as ModuleConfigurationItemViewModel;

			if (itemViewModel == null)
			{
				return;
			}

			// Checking assigns the selected article to the option and unchecking removes it; both
			// commands take their inputs from properties and run with a null parameter.
			if (itemViewModel.IsChecked)
			{
				var command = new AssignToConfigurationOptionCommand
				{
					ConfigurationOption = itemViewModel.Option,
					Article = Metainfo.SelectedArticle
				};
			    command.Execute(null);
			}
			else
			{
				var command = new RemoveFromConfigurationOptionCommand
				{
					ConfigurationOption = itemViewModel.Option,
					Article = Metainfo.SelectedArticle
				};
                command.Execute(null);
			}
		}

		#endregion

		#region Public Methods

		public void ObserverSubjectUpdated(object changedObjects, object args)
		{
			var observedList = changedObjects as List<IEnumerable<object>>;
			if (observedList == null)
			{
				return;
			}

			RaisePropertyChanged(() => OptionItems);
		}

		#endregion
	}
}
