/*
 * Exposes one optional-string option of the user selection model, named at construction, as a list
 * of unit names with a selected index for binding. Refresh looks the option up through
 * RefreshOptionString, attaching RefreshOption as its change handler, and then raises
 * notifications for all three bound properties; Reset releases the option through
 * ResetOptionString before the base reset. Until Refresh has run, _optionModel is not set, so the
 * bound properties must not be read before it.
 */
using System;
using System.Collections.Generic;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
	/// <summary>
	/// View model for a selection of unit names to connect to an unit or interface module.
	/// </summary>
	public class UnitNameListOptionViewModel : CompositionViewModel
	{
		private readonly string _optionName;
		private UserSelectionConfiguratorOptionalString _optionModel;

		/// <summary>
		/// Initializes a new instance of the <see cref="UnitNameListOptionViewModel" /> class. 
		/// </summary>
		/// <param name="core">Service providing the user selecition model.</param>
		/// <param name="compositionModel">Parent composition of the control.</param>
		/// <param name="optionName">Name of the option in the user selection model.</param>
		public UnitNameListOptionViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel, string optionName)
			: base(core, compositionModel)
		{
			_optionName = optionName;
		}

		/// <summary>
		/// Gets the enumeration of available unit names to connect to.
		/// </summary>
		public IEnumerable<string> AvailableValues
		{
			// Reads the names from the option's AvailableUnitToConnectToNames property, not from
			// AvailableValues, which SelectedIndex uses for its lookups.
			get { return (((ScalarTypeList<string>)_optionModel.Properties["AvailableUnitToConnectToNames"])); }
		}

		/// <summary>
		/// Gets or sets the index of the currently selected unit name.
		/// </summary>
		public int SelectedIndex
		{
			get
			{
				// An option without a value gives -1; otherwise the result is the position of the
				// current value in AvailableValues.
				return (_optionModel.HasValue ? (_optionModel.AvailableValues.IndexOf(_optionModel.Value)) : (-1));
			}
			set
			{
				// Choosing the index of the value already held returns before writing to the
				// model, so no change notification is raised.
				var optionValue = _optionModel.AvailableValues[value];
				if (Equals(_optionModel.Value, optionValue))
					return;

				_optionModel.Value = optionValue;
				RaisePropertyChanged(() => SelectedIndex);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the selection control should be visible.
		/// </summary>
		public bool ShowOption
		{
			get { return (_optionModel.Visible); }
		}

		/// <summary>
		/// Refreshes the view model data from the story.
		/// </summary>
		public override void Refresh()
		{
			base.Refresh();

			// The returned option replaces the field, so each Refresh works on the model object
			// currently found under _optionName with the handler attached.
			_optionModel = RefreshOptionString(_optionModel, _optionName, RefreshOption);

			RefreshProperties();
		}

		private void RefreshOption(object sender, ObjectChangedEventArgs e)
		{
			RefreshProperties();
		}

		private void RefreshProperties()
		{
			RaisePropertyChanged(() => AvailableValues);
			RaisePropertyChanged(()=>SelectedIndex);
			RaisePropertyChanged(()=>ShowOption);
		}

		/// <summary>
		/// Resets the view model data and prepares the view model for the future usage.
		/// </summary>
		public override void Reset()
		{
			// The option is released before base.Reset so that its handler is detached while the
			// composition is still set up.
			_optionModel = ResetOptionString(_optionModel, RefreshOption);

			base.Reset();
		}
	}
}
