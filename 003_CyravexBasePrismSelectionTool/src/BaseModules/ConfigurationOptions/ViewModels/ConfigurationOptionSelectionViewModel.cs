/*
 * Shows every configuration option as a checkbox bound to the option's own Selected flag, and
 * turns each checkbox change into a ChangeConfigurationOptionSelectionCommand for the current
 * device. It attaches to the change tracking manager with ChangeTrackingFilter on construction and
 * detaches in Reset. Changes that pass the filter make ObserverSubjectUpdated raise notifications,
 * so the view rereads OptionItems and SelectedOptionsText.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Collections;
using Cyravex.DesignPatterns;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ViewModels
{
	public class ConfigurationOptionSelectionViewModel : ModuleConfigurationOptionViewModelBase, IObserver
	{
		#region Construction and Destruction

		public ConfigurationOptionSelectionViewModel(ConfigurationOptionsMetaInfo metainfo) : base(metainfo)
		{
			Metainfo.ChangeTrackingService.Manager.Attach(this, ChangeTrackingFilter);
		}

		#endregion

		#region Public Properties

		/// <summary>
		///     Determines if checkboxes in this view can be modified
		/// </summary>
		public bool AreConfigOptionsEditable => Metainfo.AreConfigOptionsEditable;

		public string ConfigurationSelectionDescription => Metainfo.TextProvider.GetText(Constants.DescriptionTextId);

		/// <summary>
		/// Joins checked item names with ", " in Sort order; with A and C selected out of A, B, C
		/// this gives "A, C".
		/// </summary>
		public string SelectedOptionsText => string.Join(Separator, OptionItems.Where(opt => opt.IsChecked).Select(opt => opt.OptionName));

		#endregion

		#region Private Methods

		/// <summary>
		/// Looks only at the first element of each group. A group starting with a
		/// ConfigurationOption replaces what was kept, and the scan continues. The first group
		/// starting with an IdentifiableAssociation ends the scan and is kept alone only if it
		/// links a ConfigurationOptionContainer to a ConfigurationOption. Example: [option A],
		/// [container-to-option edge] yields just the edge group, while [option A], [any other
		/// edge] yields null.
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
					var edge = (IdentifiableAssociation) list[0];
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
			// Every item is therefore created with IsSelectable false.
			return false;
		}

		protected override bool IsConnected(ConfigurationOption configurationOption)
		{
			return configurationOption.Selected;
		}

		protected override void ItemSelectionChanged(object sender, PropertyChangedEventArgs e)
		{
			var itemViewModel = sender as ModuleConfigurationItemViewModel;

			if (itemViewModel == null)
			{
				return;
			}

			var command = new Commands.Business.ChangeConfigurationOptionSelectionCommand
			{
				ConfigurationOption = itemViewModel.Option,
				Device = Metainfo.CurrentDevice
			};
			command.Execute(itemViewModel.IsChecked);

			// Raised by hand because the text is derived from the items and has no notification of
			// its own.
			RaisePropertyChanged(() => SelectedOptionsText);
		}

		#endregion

		#region Public Methods

		public void ObserverSubjectUpdated(object changedObjects, object args)
		{
			// Only a List result, the type ChangeTrackingFilter returns, triggers a refresh.
			var observedList = changedObjects as List<IEnumerable<object>>;
			if (observedList == null)
			{
				return;
			}

			RaisePropertyChanged(() => OptionItems);
			RaisePropertyChanged(() => SelectedOptionsText);
		}

		public override void Reset()
		{
			Metainfo.ChangeTrackingService.Manager.Detach(this);
		}

		#endregion

		#region Private Members

		private const string Separator = ", ";
		#endregion
	}
}
