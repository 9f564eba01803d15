/*
 * View model for one unit list element. It binds the unit's options by attribute, owns a
 * panel-options child and a unit-to-connect-to selector, and tracks the model's communication
 * type. Refresh refreshes both children and subscribes to Core.ModelChanged so CommunicationType
 * follows the model; Reset unsubscribes and resets the children, so Refresh and Reset must
 * alternate to avoid duplicate subscriptions. ModifyArticleCommand opens the article chooser popup
 * for an existing or new module row inside a Core transaction, and undoes the edit when the popup
 * closes with Back or Cancel; RemoveArticleCommand deletes a row's list element.
 */
using System;
using System.Linq;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels.Popups;
using Cyravex.SelectionTool.Product.PlantConfigurator.Views.Popups;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
	/// <summary>
	/// View model for the list element that represents one unit.
	/// </summary>
	public class UnitViewModel : ListElementViewModel
	{
		/***************************************************************************/
		/// <summary>
		/// Communication type cache.
		/// </summary>
		private string _communicationType;
			
		/// <summary>
		/// Decides whether unit description should be shown.
		/// </summary>
		private bool _showDescription;

		/// <summary>
		/// Service for accessing popups.
		/// </summary>
		private IPopupService _popupService;
		/***************************************************************************/

		/// <summary>
		/// Initializes a new instance of the <see cref="UnitViewModel" /> class.
		/// </summary>
		/// <param name="core">Service providing the user selecition model.</param>
		/// <param name="listElementModel">Model of the list element displayed by this view model.</param>
		public UnitViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
			: base(core, listElementModel)
		{
			// Both children share this unit's Core and CompositionModel and stay inactive until
			// Refresh is called.
			PanelOptions = new PanelOptionsViewModel(Core, CompositionModel);
			UnitToConnectToOption = new UnitNameListOptionViewModel(Core, CompositionModel, "UnitToConnectTo");
			// Seeds CommunicationType before any ModelChanged subscription exists, since that
			// subscription is only added in Refresh.
			OnModelChanged();

			DefineServices();

			// Both commands take the module row as their parameter; a null row means "add new" for
			// modify and "do nothing" for remove.
			ModifyArticleCommand = new DelegateCommand<ModuleRowViewModel>(OnModifyArticleCommandExecute);
			RemoveArticleCommand = new DelegateCommand<ModuleRowViewModel>(OnRemoveArticleCommandExecute);
		}

		/// <summary>
		/// Gets the communication type of the unit.
		/// </summary>
		public string CommunicationType
		{
			get { return (_communicationType); }
			private set
			{
				// Equal values return early, so repeated ModelChanged events raise a notification
				// only when the type actually changes.
				if (value == _communicationType)
					return;

				_communicationType = value;
				RaisePropertyChanged(() => CommunicationType);
			}
		}

		/// <summary>
		/// Gets the option with the decision whether the unit should be connected to another unit.
		/// </summary>
		[UserSelectionBoolOption("ConnectToUnit")]
		public YesNoOptionViewModel ConnectToUnitOption { get; set; }

		/// <summary>
		/// Gets the option with the unit width.
		/// </summary>
		[UserSelectionIntegerOption("UnitMaxWidth", NumberOptionDisplayTypes.Info)]
		public NumberOptionViewModel MaxWidthOption { get; set; }

		/// <summary>
		/// Gets the option with the module distance in the unit.
		/// </summary>
		[UserSelectionTextOption("UnitModuleDistance", OptionStringDisplayTypes.Name)]
		public TextOptionViewModel ModuleDistanceOption { get; set; }
		
		/// <summary>
		/// Gets the view model that manages general unit configuration options.
		/// </summary>
		public PanelOptionsViewModel PanelOptions { get; private set; }

		/// <summary>
		/// Gets the option with the size of the reserve between left module and left cubicle wall.
		/// </summary>
		[UserSelectionIntegerOption("UnitReserve", NumberOptionDisplayTypes.Info)]
		public NumberOptionViewModel ReserveOption { get; set; }

		/// <summary>
		/// Gets the option with the width percent increase in the case of combined DP/PA unit.
		/// </summary>
		[UserSelectionIntegerOption("UnitFactor", NumberOptionDisplayTypes.Info)]
		public NumberOptionViewModel UnitFactorOption { get; set; }

		/// <summary>
		/// Gets the option with the name of the unit.
		/// </summary>
		[UserSelectionTextOption("UnitName", OptionStringDisplayTypes.Text)]
		public TextOptionViewModel UnitNameOption { get; set; }

		/// <summary>
		/// Gets the option with selection of unit name to connect to.
		/// </summary>
		public UnitNameListOptionViewModel UnitToConnectToOption { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether unit description should be visible.
		/// </summary>
		public bool ShowDescription
		{
			get { return (_showDescription); }
			set
			{
				_showDescription = value;
				RaisePropertyChanged(() => ShowDescription);
			}
		}

		/// <summary>
		/// Gets the collection of modules that are added to the unit.
		/// </summary>
		[UserSelectionList("UnitModules")]
		public ObservableUserSelectionList Modules { get; set; }

		private void OnModelChanged()
		{
			// A selection without a value leaves the cached type unchanged rather than clearing
			// it.
			var selectedCommunicationOption = StructureHelper.GetCommunicationOption(Core.Model);
			if (selectedCommunicationOption.HasValue)
			{
				CommunicationType = selectedCommunicationOption.Value;
			}
		}

		/// <summary>
		/// Refreshes the view model data from the story.
		/// </summary>
		public override void Refresh()
		{
			base.Refresh();

			UnitToConnectToOption.Refresh();
			PanelOptions.Refresh();

			// Passing null signals that all properties may have changed, so bound views read every
			// option again.
			OnPropertyChanged(null);

			// Each Refresh adds a handler; without a Reset in between, OnModelChanged would run
			// once for each subscription.
			Core.ModelChanged += OnModelChanged;
		}

		/// <summary>
		/// Resets the view model data and prepares the view model for the future usage.
		/// </summary>
		public override void Reset()
		{
			Core.ModelChanged -= OnModelChanged;

			UnitToConnectToOption.Reset();
			PanelOptions.Reset();
			
			base.Reset();
		}

		#region Commands
		/// <summary>
		/// Gets the command that is executed when a module article is modified.
		/// </summary>
		public DelegateCommand<ModuleRowViewModel> ModifyArticleCommand { get; private set; }

		/// <summary>
		/// Gets the command that is executed when a module article is removed.
		/// </summary>
		public DelegateCommand<ModuleRowViewModel> RemoveArticleCommand { get; private set; }

		private void OnModifyArticleCommandExecute(ModuleRowViewModel module)
		{
			// Creating the new element, showing the popup and rolling back all happen between this
			// call and CloseTransaction.
			Core.OpenTransaction();
			
			// The backup is taken before the popup can change the row, so SetBackup can restore
			// the earlier state after a cancel.
			var moduleBackup = (module == null) ? (null) : (module.GetBackup());
			bool isNew = false;

			var viewmodel = module;

			if (viewmodel == null)
			{
				// No row given means adding a module: a new list element is created in Modules and
				// refreshed so the popup can bind to its options.
				viewmodel = new ModuleRowViewModel(Core, Modules.CreateNewElement());
				viewmodel.Refresh();
				isNew = true;
			}

			var type = default(ArticleChooserTypes);
			var modulePage = StructureHelper.GetPageOfUnit(Core.Model, ListElementModel);

			// Only units on the DecentralModules or DecentralModulesOutside pages are handled, so
			// the CentralModules chooser type is never chosen here; any other page name throws.
			switch (modulePage.Name)
			{
					case "DecentralModules":
						type = ArticleChooserTypes.DecentralModules;
						break;
					case "DecentralModulesOutside":
						type = ArticleChooserTypes.DecentralOutsideModules;
						break;
					default:
						throw new ArgumentOutOfRangeException("Name", modulePage.Name, string.Format("Invalid value of page name (VALUE: {0})", modulePage.Name));
			}

			var articleChooser = new ArticleChooserViewModel(viewmodel, type);
			// ShowModal returns when the popup closes, and its result state decides whether the
			// edit is kept.
			var popupResult = _popupService.ShowModal<ArticleChooserPopupView>(articleChooser);
			
			// Any other close state keeps the changes made in the popup.
			if (popupResult.ResultState == PopupCloseStates.Back || popupResult.ResultState == PopupCloseStates.Cancel)
			{
				// A new row is discarded by removing its element; an existing row has its earlier
				// values restored from the backup.
				if (isNew)
					Core.RemoveListElement(viewmodel.ListElementModel);
				else
					module.SetBackup(moduleBackup);
			}

			Core.CloseTransaction();

			// Only a view model created by this method is reset, after the transaction, whether
			// its element was kept or removed; a row passed in by the caller is left alone.
			if (isNew)
				viewmodel.Reset();
		} // private void OnModifyArticleCommandExecute(ModuleRowViewModel module)

		private void OnRemoveArticleCommandExecute(ModuleRowViewModel module)
		{
			// Null rows are ignored, and removal goes straight to Core without a transaction.
			if (module == null) return;
			Core.RemoveListElement(module.ListElementModel);
		}

		#endregion // Commands

		private void DefineServices()
		{
			var serviceLocator = ServiceLocation.ServiceLocator.Current;
			// With no current service locator, _popupService stays unset.
			if (serviceLocator == null) return;

			_popupService = serviceLocator.GetInstance<IPopupService>();
		}
	} // public class UnitViewModel : ListElementViewModel
}
