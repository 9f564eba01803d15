/*
 * Presents the product catalog of the configurator's current device as a tree of
 * CatalogItemViewModel nodes and keeps the selection in that tree matched with the shared
 * ConfiguratorCore. The tree is built on a background task. When it is ready, the selection is
 * restored from the articles on the selected slots, from the previous catalog selection, or from a
 * per-device default. Slot-selection states, info-popup open/close, search highlights and
 * context-menu actions arrive through subscriptions made in RegistEvents and are released in
 * UnregistEvents. Selection and placement go through Prism DelegateCommands, whose Execute results
 * are waited on synchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter.Models;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Tasks;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.SmartFilters;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.State;
using Cyravex.Units;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Catalog
{
	public class HardwareCatalogViewModel : MdcBaseViewModel
	{
		#region member

		/// <summary>
		/// Maps a BasisSelectionExpand value to the method that applies it when a freshly built
		/// tree contains nothing from the previous selection; filled at the end of the constructor.
		/// </summary>
		private readonly Dictionary<BasisSelectionExpand, Action> _selectionExpandMethods;

		/// <summary>
		/// All available basisSelectionExpands of devices (key = device, value = BasisSelectionExpand).
		/// </summary>
		private readonly Dictionary<string, BasisSelectionExpand> _deviceTypeBasisSelectionExpands = new Dictionary<string, BasisSelectionExpand>
		{
			{ "AsInterface", BasisSelectionExpand.ExpandFirstFolders },
		};

		/// <summary>
		/// Stays null unless GetCatalogMetaDatas recognizes the catalog type string; while it is
		/// null, OnSlotSelected ignores every slot selection.
		/// </summary>
		private CatalogTypes? _catalogType;

		/// <summary>
		/// Shared configurator state; Dispose sets it to null, which is why most handlers return
		/// early when it is null.
		/// </summary>
		private ConfiguratorCore _core;

		/// <summary>
		/// True from the start of DefineCatalogTreeAsync until PostDefineCatalogTree has assigned
		/// the new root.
		/// </summary>
		private bool _createCatalogRunning;

		/// <summary>
		/// View models currently selected in this tree, kept alongside _core.SelectedCatalogItems;
		/// context-menu actions read their articles from here.
		/// </summary>
		private List<CatalogItemViewModel> _internalSelectedCatalogItems = new List<CatalogItemViewModel>();

		/// <summary>
		/// Records that the technical-compare popup opened while the tree was still being built, so
		/// PostDefineCatalogTree shows the compare boxes on the new tree.
		/// </summary>
		private bool _reloadCompareBoxesVisibility;

		private CatalogItemViewModel _rootCatalogItemArea;

		#endregion

		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="HardwareCatalogViewModel"/> class.
		/// Standard constructor.
		/// </summary>
		/// <param name="core"> The mdc 2.0 core. </param>
		public HardwareCatalogViewModel(ConfiguratorCore core)
		{
			// Events and commands are registered before the tree can be built, because tree
			// building ends in TryReselectLastCatalogItem, which executes MultiSelectionCommand.
			_core = core;

			RegistEvents();
			RegistCommands();
			GetCatalogMetaDatas();
			// Builds the tree right away only for a device without racks; otherwise the tree is
			// built when OnSlotSelected receives a slot-selection state.
			DefineRootCatalogArea();

			_selectionExpandMethods = new Dictionary<BasisSelectionExpand, Action>
			{
				{
					BasisSelectionExpand.ExpandFirstFolders, ExpandFirstFolders
				},
				{
					BasisSelectionExpand.SelectFirstArticle, SelectFirstArticle
				},
			};
		}

		#endregion

		#region public properties

		/// <summary>
		/// Gets or sets a value indicating whether the catalog is in loading mode or not.
		/// </summary>
		public bool CreateCatalogRunning
		{
			get
			{
				return _createCatalogRunning;
			}
			set
			{
				_createCatalogRunning = value;
				// OnInfoPopupOpen reads this flag to decide whether compare boxes must be shown
				// now or deferred.
				RaisePropertyChanged(() => CreateCatalogRunning);
			}
		}

		/// <summary>
		/// Gets the execute catalog item command.
		/// </summary>
		public DelegateCommand<CatalogItemViewModel> ExecuteCatalogItemCommand { get; private set; }

		/// <summary>
		/// Gets the multi selection command.
		/// </summary>
		public DelegateCommand<CatalogItemViewModel> MultiSelectionCommand { get; private set; }

		/// <summary>
		/// Gets the new engineering software command.
		/// </summary>
		public DelegateCommand NewEngineeringSoftwareCommand { get; private set; }

		/// <summary>
		/// Gets the open smart filter command.
		/// </summary>
		public DelegateCommand<CatalogItemViewModel> OpenSmartFilterCommand { get; private set; }

		/// <summary>
		/// Gets the place catalog item command.
		/// </summary>
		public DelegateCommand<CatalogItemViewModel> PlaceCatalogItemCommand { get; private set; }

		/// <summary>
		/// Gets or sets the catalog area as root.
		/// </summary>
		public CatalogItemViewModel RootCatalogItemArea
		{
			get
			{
				return _rootCatalogItemArea;
			}
			set
			{
				_rootCatalogItemArea = value;
				RaisePropertyChanged(() => RootCatalogItemArea);
			}
		}

		/// <summary>
		/// Gets or sets the select before context menu command.
		/// </summary>
		public DelegateCommand<CatalogItemViewModel> SelectBeforContextMenuCommand { get; set; }

		/// <summary>
		/// Gets the single selectioon.
		/// </summary>
		public DelegateCommand<CatalogItemViewModel> SingleSelectionCommand { get; private set; }

		#endregion

		#region public methods

		/// <summary>
		/// release in memory stored data
		/// </summary>
		public override void Dispose()
		{
			// Disposes the whole tree through its root, then drops references so later event
			// callbacks hit the null checks and do nothing.
			base.Dispose();

			if (RootCatalogItemArea != null)
			{
				RootCatalogItemArea.Dispose();
			}

			RootCatalogItemArea = null;
			_core = null;
			_catalogType = null;
			_internalSelectedCatalogItems = null;
		}

		#endregion

		#region private methods

		/// <summary>
		/// Sets ShowCompareBox on the node and, recursively, on all its descendants; a null node
		/// ends the recursion. While a node shows its compare box,
		/// OnPlaceCatalogItemCommandCanExecute returns false for it.
		/// </summary>
		private void ChangeCompareBoxesVisibility(CatalogItemViewModel catalogItem, bool shouldShowCompareBox)
		{
			if (catalogItem == null)
			{
				return;
			}

			catalogItem.ShowCompareBox = shouldShowCompareBox;

			foreach (var subCatalogItem in catalogItem.Children)
			{
				ChangeCompareBoxesVisibility(subCatalogItem, shouldShowCompareBox);
			}
		}

		/// <summary>
		/// Defines the complete catalog tree
		/// </summary>
		private CatalogItemViewModel DefineCatalogTree()
		{
			// Runs on a worker thread. It creates a root CatalogItem for the device type id with
			// an empty name and the device's product type as source, gives it the catalog position
			// reported by the product service, and wraps it in a view model; it returns null
			// without a core or a current device.
			if (_core == null || (_core.CurrentDevice == null))
			{
				return null;
			}

			var catalogAreaParent = new CatalogItem(_core.CurrentDevice.DeviceTypeId, "", null, null, null)
									{
										Source = _core.CurrentDevice.ProductType
									};

			var catalogArea = ServiceHelper.ProductService.GetDeviceCatalogPosition(_core.CurrentDevice.DeviceTypeId);
			catalogAreaParent.Position = catalogArea;

			return new CatalogItemViewModel(_core, catalogAreaParent, null);
		}

		private void DefineCatalogTreeAsync()
		{
			if (_core == null)
			{
				return;
			}

			// Set before the task starts, so that a compare popup opened during building is
			// deferred through _reloadCompareBoxesVisibility instead of acting on the old tree.
			CreateCatalogRunning = true;

			// The three stages are chained as continuations: build the tree, assign it in
			// PostDefineCatalogTree, then restore the selection. This order lets
			// TryReselectLastCatalogItem search the new root.
			Task.Factory.StartNew(DefineCatalogTree)
			   .ExceptionHandler(ServiceHelper.Logger, this)
			   .ContinueWith(PostDefineCatalogTree)
			   .ExceptionHandler(ServiceHelper.Logger, this)
			   .ContinueWith(
							 taskresult =>
							 {
								 TryReselectLastCatalogItem();
							 })
			   .ExceptionHandler(ServiceHelper.Logger, this);
		}

		private void DefineRootCatalogArea()
		{
			if (_core == null)
			{
				return;
			}

			// The trailing false is passed to GetRacks as is; only the emptiness of the result
			// matters here.
			var racks = DeviceHelper.GetRacks(ServiceHelper.SolutionGraph, _core.CurrentDevice, false).ToList();

			if (!racks.Any())
			{
				DefineCatalogTreeAsync();
			}
		}

		/// <summary>
		/// Expands only the top-level folders, meaning folder nodes whose parent CatalogItem equals
		/// (by ==) the root's CatalogItem; deeper folders keep their state.
		/// </summary>
		private void ExpandFirstFolders()
		{
			GetAllCatalogItemViewModels(RootCatalogItemArea.Children)
				.Where(
					   item => item.HardwareCatalogItemType == HardwareCatalogItemTypes.Folder &&
								((item.CatalogItem.ParentCatalogItem as CatalogItem) == RootCatalogItemArea.CatalogItem))
				.ForEach(
						 item => item.IsExpanded = true);
		}

		/// <summary>
		/// Depth-first pre-order search: the node itself is tested before its children. Because
		/// Select is lazy, FirstOrDefault stops at the first child subtree that yields a match. A
		/// null node returns null.
		/// </summary>
		private CatalogItemViewModel FindCatalogItem(CatalogItemViewModel basisCatalogItem, Func<CatalogItemViewModel, bool> predicateFunc)
		{
			if (basisCatalogItem == null)
			{
				return null;
			}

			if (predicateFunc(basisCatalogItem))
			{
				return basisCatalogItem;
			}

			return
				basisCatalogItem.Children
								.Select(subCatalogItem => FindCatalogItem(subCatalogItem, predicateFunc))
								.FirstOrDefault(findSubElement => findSubElement != null);
		}

		/// <summary>
		/// Flattens the given nodes and all their descendants in pre-order; the parent of the list
		/// is not included. Example: for children A (with B, C) and D, the result is A, B, C, D.
		/// Null or empty input gives an empty list.
		/// </summary>
		private IEnumerable<CatalogItemViewModel> GetAllCatalogItemViewModels(
			IList<CatalogItemViewModel> baseCatalogItems)
		{
			if (baseCatalogItems == null || !baseCatalogItems.Any())
			{
				return new List<CatalogItemViewModel>();
			}

			var foundelements = new List<CatalogItemViewModel>();

			foreach (var childSearchResult in baseCatalogItems)
			{
				foundelements.Add(childSearchResult);

				var subElementResult = GetAllCatalogItemViewModels(childSearchResult.Children);

				foundelements.AddRange(subElementResult.Where(item => item != null).ToList());
			}

			return foundelements;
		}

		/// <summary>
		/// Builds a map from each mlfb to its technical data, keyed by each tuple's Item1 with
		/// Item2 as the value. ToDictionary throws on a repeated mlfb or a repeated Item1 within
		/// one article.
		/// </summary>
		private static Dictionary<string, Dictionary<string, ValueWithUnit>> GetArticlePropertiesForSmartFilter(
			IEnumerable<string> mlfbsToFilter)
		{
			return mlfbsToFilter.ToDictionary(
											   mlfb => mlfb,
											   mlfb => ServiceHelper.ProductService.GetTechnicalDatas(mlfb)
																	 .ToDictionary(
																				   td => td.Item1,
																				   td => td.Item2));
		}

		/// <summary>
		/// Gets the catalog meta datas.
		/// </summary>
		private void GetCatalogMetaDatas()
		{
			// Only the strings "NonFix" and "Fix" set _catalogType; any other value, including
			// null, is logged as a warning and leaves it null.
			var type = ServiceHelper.ProductService.GetCatalogType(_core.CurrentDevice.DeviceTypeId);

			switch (type)
			{
				case "NonFix":
					_catalogType = CatalogTypes.NonFix;
					break;
				case "Fix":
					_catalogType = CatalogTypes.Fix;
					break;
				default:
					ServiceHelper.Logger.Warning(
						string.Format("For the current device ({0}), there is no appropriate 'CatalogType' ({1}).",
									   _core.CurrentDevice.DeviceTypeId,
									   type),
						this);
					break;
			}
		}

		/// <summary>
		/// Maps CatalogItems, possibly taken from an earlier tree, onto view models of the current
		/// tree by equal Id and equal Position. Items without a match are dropped and the input
		/// order is kept. Example: input X, Y, where only Y exists in the tree, gives just Y's view
		/// model. The result is empty when there is no input or the tree has no children.
		/// </summary>
		private IEnumerable<CatalogItemViewModel> GetSuitableCatalogItemViewModels(params CatalogItem[] catalogItems)
		{
			if (catalogItems == null || !catalogItems.Any())
			{
				return new List<CatalogItemViewModel>();
			}

			if (RootCatalogItemArea == null || !RootCatalogItemArea.Children.Any())
			{
				return new List<CatalogItemViewModel>();
			}

			var catalogAreas = new List<CatalogItemViewModel>(GetAllCatalogItemViewModels(RootCatalogItemArea.Children).Where(area => area.CatalogItem != null));

			if (!catalogAreas.Any())
			{
				return new List<CatalogItemViewModel>();
			}

			var allConcreteCatalogAreas =
				from catalogItem in catalogItems
				select catalogAreas.FirstOrDefault(
													area => area.CatalogItem.Id == catalogItem.Id &&
															area.CatalogItem.Position == catalogItem.Position);

			return new List<CatalogItemViewModel>(allConcreteCatalogAreas.Where(foundedCatalogArea => foundedCatalogArea != null));
		}

		/// <summary>
		/// True when at least one selected slot has at least one article; false without a core or
		/// without selected slots.
		/// </summary>
		private bool HasAnySelectedSlotArticles()
		{
			if (_core?.SelectedSlots == null)
			{
				return false;
			}

			return _core.SelectedSlots
												  .Select(selectedSlot => SlotHelper.GetArticles(ServiceHelper.SolutionGraph, selectedSlot, false, false))
												  .Any(articles => articles.Any());
		}

		/// <summary>
		/// Callback given to the smart-filter popup. It finds the first tree node whose Mlfb equals
		/// the requested one and either opens the multiplier popup, whose close handler places the
		/// chosen counts, or places one unit directly.
		/// </summary>
		private void OnCreateArticleWithMultiplier(string articleMlfb, bool withMultiplier)
		{
			var catalogAreaViewModel =
				GetAllCatalogItemViewModels(RootCatalogItemArea.Children).FirstOrDefault(
																						 area =>
																						 area.CatalogItem != null && area.CatalogItem.Mlfb == articleMlfb);

			if (catalogAreaViewModel == null)
			{
				return;
			}

			if (withMultiplier)
			{
				var catalogAreas = new List<CatalogItem> { catalogAreaViewModel.CatalogItem };

				ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.ArticleMultiplier, PopupAreas.TopRight, catalogAreas);
			}
			else
			{
				// IsPlaceByCatalog is true only while the placement request is raised and is reset
				// right after it.
				_core.IsPlaceByCatalog = true;
				_core.RaisePlaceCatalogItems(new Dictionary<CatalogItem, int> { { catalogAreaViewModel.CatalogItem, 1 } });
				_core.IsPlaceByCatalog = false;
			}
		}

		/// <summary>
		/// Dispatches catalog entries that stand for actions, not articles, by their Id; unknown
		/// ids do nothing. An ArgumentException from a missing command is wrapped in another one
		/// that names the entry's Id.
		/// </summary>
		private void OnExecuteCatalogItemCommandExecute(CatalogItemViewModel catalogVm)
		{
			if (catalogVm?.CatalogItem == null)
			{
				return;
			}

			try
			{
				switch (catalogVm.CatalogItem.Id)
				{
					case "NewEngineeringSoftwareCommand":
						if (NewEngineeringSoftwareCommand != null)
						{
							NewEngineeringSoftwareCommand.Execute().Wait();
						}
						else
						{
							throw new ArgumentException("NewEngineeringSoftwareCommand command is not initialized.");
						}
						break;
					case "OpenSmartFilterCommand":
						if (OpenSmartFilterCommand != null)
						{
							OpenSmartFilterCommand.Execute(catalogVm).Wait();
						}
						else
						{
							throw new ArgumentException("OpenSmartFilterCommand command is not initialized.");
						}
						break;
					case "GoToDc24VoltCommand":
						new ShowNetworkConfiguratorCommand().Execute("Dc24VoltConfigurator");
						break;
					default:
						break;
				}
			}
			catch (ArgumentException argumentException)
			{
				throw new ArgumentException("Can not execute command " + catalogVm.CatalogItem.Id, argumentException);
			}
		}

		/// <summary>
		/// Acts only on actions whose source is the catalog, and only on the article items in
		/// _internalSelectedCatalogItems.
		/// </summary>
		private void OnExecuteContextActionRaised(ContextMenuAction menuAction, ActionSource source, object additionalInfos)
		{
			if (_core == null)
			{
				return;
			}

			if(source != ActionSource.Catalog)
			{
				return;
			}

			switch (menuAction)
			{
				// Each selected article is placed once, with count 1.
				case ContextMenuAction.PlaceElements:
					var catalogItems =
						_internalSelectedCatalogItems.Where(
															item => item.CatalogItem != null &&
																	item.CatalogItem.IsArticle)
													 .ToDictionary(
																   item => item.CatalogItem,
																   item => 1);

					if (catalogItems.Any())
					{
						_core.RaisePlaceCatalogItems(catalogItems);
					}
					break;
				// Duplicate mlfbs are removed first, so one support page is opened per article
				// number, in the current culture.
				case ContextMenuAction.OpenOnlineSupport:
					var mlfbs = _internalSelectedCatalogItems.Where(
																	 item => item.CatalogItem != null &&
																			 item.CatalogItem.IsArticle)
															  .Select(item => item.CatalogItem.Mlfb)
															  .Distinct()
															  .ToList();

					if (mlfbs.Any())
					{
						mlfbs.ForEach(
									   mlfb =>
									   {
										   ServiceHelper.CommercialService.OpenSupportUrl(mlfb, ServiceHelper.CultureService.CurrentCulture);
									   });
					}

					break;
				// Opens the technical-compare popup over the full area; OnInfoPopupOpen then shows
				// the compare boxes.
				case ContextMenuAction.CompareElements:
					var comparedCatalogItems = _internalSelectedCatalogItems.Where(
																				   item => item.CatalogItem != null &&
																						   item.CatalogItem.IsArticle)
																			.Select(item => item.CatalogItem)
																			.ToList();

					if (!comparedCatalogItems.Any())
					{
						return;
					}

					ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.TechnicalCompare, PopupAreas.Full, comparedCatalogItems);
					break;
			}
		}

		/// <summary>
		/// Returns null for popups other than search (the request is not handled). It returns false
		/// when the item is not a SearchResultViewModel or no node has an Id equal to its Mlfb. It
		/// returns true after selecting the match singly and expanding it.
		/// </summary>
		private bool? OnHighlightSearchItem(PopupTypes type, object highlightSearchItem)
		{
			if (type != PopupTypes.Search)
			{
				return null;
			}

			var searchItem = highlightSearchItem as SearchResultViewModel;

			if (searchItem == null)
			{
				return false;
			}

			var founfArea = FindCatalogItem(RootCatalogItemArea,
											catalogItem => catalogItem.CatalogItem.Id == searchItem.Mlfb);

			if (founfArea != null)
			{
				if (SingleSelectionCommand != null)
				{
					SingleSelectionCommand.Execute(founfArea).Wait();
				}

				founfArea.IsExpanded = true;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Handles the result passed back by a closing popup, then hides the compare boxes on every
		/// close, whatever the popup type.
		/// </summary>
		private void OnInfoPopupClose(PopupTypes type, object additionalInfos)
		{
			switch (type)
			{
				// The multiplier popup hands back the articles with their chosen counts, which are
				// placed as they are.
				case PopupTypes.ArticleMultiplier:
					var articleToMultiply = additionalInfos as Dictionary<CatalogItem, int>;

					if (articleToMultiply != null)
					{
						_core?.RaisePlaceCatalogItems(articleToMultiply);
					}
					break;
				// The compare popup may hand back a single mlfb; the node with that Id is placed
				// once.
				case PopupTypes.TechnicalCompare:
					var mlfbToInsert = additionalInfos as string;

					if (mlfbToInsert != null)
					{
						var catalogItemViewModel =
							FindCatalogItem(
											 RootCatalogItemArea,
											 catalogItem => catalogItem.CatalogItem.Id == mlfbToInsert);

						if (catalogItemViewModel != null && _core != null)
						{
							_core.RaisePlaceCatalogItems(
														 new Dictionary<CatalogItem, int>
														 {
															 { catalogItemViewModel.CatalogItem, 1 },
														 });
						}
					}
					break;
			}

			ChangeCompareBoxesVisibility(RootCatalogItemArea, false);
		}

		/// <summary>
		/// The compare popup turns compare boxes on for the whole tree; any other popup turns them
		/// off.
		/// </summary>
		private void OnInfoPopupOpen(PopupTypes type, PopupAreas area, object additionalInfos)
		{
			if (type != PopupTypes.TechnicalCompare)
			{
				ChangeCompareBoxesVisibility(RootCatalogItemArea, false);
			}
			else
			{
				/* Wird gerade das CatalogItem-Tree erstellt, dann soll die CompareBoxesVisibility dort auf `true` gesetzt werden. */
				if (CreateCatalogRunning)
				{
					_reloadCompareBoxesVisibility = true;
				}
				else
				{
					ChangeCompareBoxesVisibility(RootCatalogItemArea, true);
				}
			}
		}

		private bool OnMultiSelectionCommandCanExecute(CatalogItemViewModel selectedItem)
		{
			return selectedItem != null;
		}

		/// <summary>
		/// Toggles the item in the selection. The check is made by CatalogItem Id against
		/// _core.SelectedCatalogItems. If the Id is absent, the item is expanded, selected and
		/// added to both lists; if it is present, the item is deselected and removed from both. A
		/// new list is assigned to the core, not the existing one changed in place.
		/// </summary>
		private void OnMultiSelectionCommandExecute(CatalogItemViewModel selectedItem)
		{
			if (selectedItem?.CatalogItem == null)
			{
				return;
			}

			if (_core == null)
			{
				return;
			}

			// Copies the core's selection, so the core only sees the change through the assignment
			// below.
			var newSelectedCatalogItems = new List<CatalogItem>(_core.SelectedCatalogItems);

			var foundCatalogItem = newSelectedCatalogItems.FirstOrDefault(item => item.Id == selectedItem.CatalogItem.Id);

			if (null == foundCatalogItem)
			{
				selectedItem.IsExpanded = true;
				selectedItem.IsSelected = true;

				newSelectedCatalogItems.Add(selectedItem.CatalogItem);

				if (_internalSelectedCatalogItems == null)
				{
					_internalSelectedCatalogItems = new List<CatalogItemViewModel> { selectedItem };
				}
				else
				{
					_internalSelectedCatalogItems.Add(selectedItem);
				}
			}
			else
			{
				selectedItem.IsSelected = false;

				newSelectedCatalogItems.Remove(selectedItem.CatalogItem);
				_internalSelectedCatalogItems?.Remove(selectedItem);
			}

			/* --> is needed for command button clicks! */
			_core.SelectedCatalogItems = newSelectedCatalogItems;
			
			// Re-evaluates PlaceCatalogItemCommand and the base commands for the new selection.
			RefreshCommand();
		}

		private void OnNewEngineeringSoftwareCommandExecute()
		{
			ConfiguratorLayoutHelper.RaiseOpenInfoPopup(
														PopupTypes.SoftwareForHardware,
														PopupAreas.Complete,
														null);
		}

		/// <summary>
		/// Opens the smart filter for the siblings of the given item. The item's parent is found in
		/// the current tree by Id and Position, and the mlfbs of the parent's children with
		/// ArticleType "Module" are collected with their technical data. These go to the popup
		/// together with the device type id and the parent's position. It throws if the parent is
		/// not in the tree.
		/// </summary>
		private void OnOpenSmartFilterCommandExecute(CatalogItemViewModel catalogItemViewModel)
		{
			var deviceTypeId = _core.CurrentDevice.DeviceTypeId;

			var parent = catalogItemViewModel.CatalogItem.ParentCatalogItem;

			var foundedParent = GetSuitableCatalogItemViewModels(parent).FirstOrDefault(); // since there can only be one parent (concrete area search)

			if (foundedParent == null)
			{
				throw new ArgumentException("Invalid usage - no parent found for specified catalog item!");
			}

			var mlfbsToFilter =
				foundedParent.Children
							   .Where(ci => ci.CatalogItem.ArticleType == "Module")
							   .Select(ci => ci.CatalogItem.Mlfb).ToList();

			var articleProperties = GetArticlePropertiesForSmartFilter(mlfbsToFilter);

			var smartFilterParameter = new SmartFilterParameter(
																 new SmartFilterServiceParameter(
																								 mlfbsToFilter,
																								 articleProperties,
																								 deviceTypeId,
																								 catalogItemViewModel.CatalogItem.ParentCatalogItem.Position),
																 OnCreateArticleWithMultiplier);

			ConfiguratorLayoutHelper.RaiseOpenInfoPopup(
														PopupTypes.SmartFilter,
														PopupAreas.Complete,
														smartFilterParameter);
		}

		/// <summary>
		/// Placing requires an enabled article node that is not showing its compare box; a null
		/// item or a node without a CatalogItem cannot be placed.
		/// </summary>
		private bool OnPlaceCatalogItemCommandCanExecute(CatalogItemViewModel catalogItem)
		{
			if (catalogItem?.CatalogItem == null)
			{
				return false;
			}

			return catalogItem.CatalogItem.IsArticle &&
				   !catalogItem.ShowCompareBox &&
				   catalogItem.IsEnabled;
		}

		/// <summary>
		/// Repeats the CanExecute conditions so that a direct Execute call obeys them too, then
		/// places one unit.
		/// </summary>
		private void OnPlaceCatalogItemCommandExecute(CatalogItemViewModel catalogItem)
		{
			var core = _core;

			if (core == null)
			{
				return;
			}

			if (!catalogItem.CatalogItem.IsArticle || catalogItem.ShowCompareBox || !catalogItem.IsEnabled)
			{
				return;
			}

			core.IsPlaceByCatalog = true;
			core.RaisePlaceCatalogItems(new Dictionary<CatalogItem, int> { { catalogItem.CatalogItem, 1 } });
			core.IsPlaceByCatalog = false;
		}

		/// <summary>
		/// Used before a context menu opens: an unselected item becomes the single selection, while
		/// an item that is already selected keeps the current, possibly multiple, selection for the
		/// menu's action.
		/// </summary>
		private bool OnSelectBeforContextMenuCommandCanExecute(CatalogItemViewModel catalogItem)
		{
			return catalogItem != null;
		}

		private void OnSelectBeforContextMenuCommandExecute(CatalogItemViewModel catalogItem)
		{
			if (catalogItem == null)
			{
				return;
			}

			if (catalogItem.IsSelected)
			{
				return;
			}

			SingleSelectionCommand?.Execute(catalogItem).Wait();
		}

		/// <summary>
		/// Always true; null items are filtered out in the execute handler instead.
		/// </summary>
		private bool OnSingleSelectionCommandCanExecute(CatalogItemViewModel selectedItem)
		{
			return true;
		}

		/// <summary>
		/// Replaces the whole selection with one item: previously selected nodes are deselected,
		/// then the item is selected, expanded and pushed to the core as a one-element array.
		/// </summary>
		private void OnSingleSelectionCommandExecute(CatalogItemViewModel selectedItem)
		{
			if (selectedItem?.CatalogItem == null)
			{
				return;
			}

			if (_core == null)
			{
				return;
			}

			_internalSelectedCatalogItems?.ForEach(item => item.IsSelected = false);

			selectedItem.IsSelected = true;
			selectedItem.IsExpanded = true;

			_internalSelectedCatalogItems = new List<CatalogItemViewModel> { selectedItem };

			/* --> is needed for command button clicks! */
			_core.SelectedCatalogItems = new[] { selectedItem.CatalogItem };
			
			RefreshCommand();
		}

		/// <summary>
		/// Called, when the slot is selected
		/// </summary>
		/// <param name="slotsSelectedState"> State of the slot. </param>
		private void OnSlotSelected(SlotsSelectedState slotsSelectedState)
		{
			// Responds to slot selection according to the catalog type. For NonFix the tree is
			// disposed and rebuilt on every selection. For Fix it is built once, and later
			// selections only clear IsSelected on all nodes and restore the selection.
			if (_core == null)
			{
				return;
			}

			if (null == slotsSelectedState)
			{
				return;
			}

			if (!_catalogType.HasValue)
			{
				return;
			}

			switch (_catalogType.Value)
			{
				case CatalogTypes.NonFix:
					if (RootCatalogItemArea != null)
					{
						RootCatalogItemArea.Dispose();
						RootCatalogItemArea = null;
					}

					DefineCatalogTreeAsync();

					break;
				case CatalogTypes.Fix:
					if (RootCatalogItemArea == null)
					{
						DefineCatalogTreeAsync();
					}
					else
					{
						GetAllCatalogItemViewModels(RootCatalogItemArea.Children)
							.ForEach(
									 item => item.IsSelected = false);

						TryReselectLastCatalogItem();
					}
					break;
			}
		}

		/// <summary>
		/// Runs after the background build: it assigns the result as the new root, clears
		/// CreateCatalogRunning, and applies compare-box visibility that was requested during
		/// building.
		/// </summary>
		private void PostDefineCatalogTree(Task<CatalogItemViewModel> task)
		{
			if (task != null)
			{
				RootCatalogItemArea = task.Result;
			}

			CreateCatalogRunning = false;

			if (_reloadCompareBoxesVisibility)
			{
				_reloadCompareBoxesVisibility = false;
				ChangeCompareBoxesVisibility(RootCatalogItemArea, true);
			}
		}

		/// <summary>
		/// PlaceCatalogItemCommand depends on selection and compare state, so it is refreshed here
		/// along with the base commands.
		/// </summary>
		internal override void RefreshCommand()
		{
			base.RefreshCommand();
			PlaceCatalogItemCommand?.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Sealed because the constructor calls it. ExecuteCatalogItemCommand,
		/// NewEngineeringSoftwareCommand and OpenSmartFilterCommand have no CanExecute handler.
		/// </summary>
		internal override sealed void RegistCommands()
		{
			base.RegistCommands();
			PlaceCatalogItemCommand = new DelegateCommand<CatalogItemViewModel>(OnPlaceCatalogItemCommandExecute,
																				 OnPlaceCatalogItemCommandCanExecute);
			SingleSelectionCommand = new DelegateCommand<CatalogItemViewModel>(OnSingleSelectionCommandExecute,
																				OnSingleSelectionCommandCanExecute);
			MultiSelectionCommand = new DelegateCommand<CatalogItemViewModel>(OnMultiSelectionCommandExecute, OnMultiSelectionCommandCanExecute);
			SelectBeforContextMenuCommand =
				new DelegateCommand<CatalogItemViewModel>(OnSelectBeforContextMenuCommandExecute, OnSelectBeforContextMenuCommandCanExecute);
			ExecuteCatalogItemCommand = new DelegateCommand<CatalogItemViewModel>(OnExecuteCatalogItemCommandExecute);
			NewEngineeringSoftwareCommand = new DelegateCommand(OnNewEngineeringSoftwareCommandExecute);
			OpenSmartFilterCommand = new DelegateCommand<CatalogItemViewModel>(OnOpenSmartFilterCommandExecute);
		}

		/// <summary>
		/// The helpers expose static events; UnregistEvents must remove the same handlers, or these
		/// events keep a reference to this instance and go on calling it.
		/// </summary>
		internal override sealed void RegistEvents()
		{
			base.RegistEvents();
			ServiceHelper.BusinessStateMachine.Subscribe<SlotsSelectedState>(OnSlotSelected);

			ConfiguratorLayoutHelper.OpenInfoPopup += OnInfoPopupOpen;
			ConfiguratorLayoutHelper.CloseInfoPopup += OnInfoPopupClose;
			ConfiguratorLayoutHelper.HighlightSearchItem += OnHighlightSearchItem;

			ContextMenuHelper.ExecuteContextAction += OnExecuteContextActionRaised;
		}

		/// <summary>
		/// Selects the first enabled article in pre-order through MultiSelectionCommand. If no such
		/// article exists, null is passed and the execute handler returns without a change.
		/// Afterwards InternalCatalogItemSelection is cleared.
		/// </summary>
		private void SelectFirstArticle()
		{
			var firstArticle =
				GetAllCatalogItemViewModels(RootCatalogItemArea.Children)
					.FirstOrDefault(area => (area.IsEnabled && area.CatalogItem.IsArticle));

			MultiSelectionCommand.Execute(firstArticle).Wait();

			_core.InternalCatalogItemSelection = false;
		}

		/// <summary>
		/// Sets earlier basisSelectionExpand catalog items.
		/// </summary>
		private void SetBasisSelectionExpandCatalogItems()
		{
			// Chooses the default for a tree with nothing to restore. A device type listed in
			// _deviceTypeBasisSelectionExpands, such as "AsInterface", gets its mapped method
			// (ExpandFirstFolders); any other device type falls back to SelectFirstArticle.
			BasisSelectionExpand basisSelectionExpand;
			if (_deviceTypeBasisSelectionExpands.TryGetValue(_core.CurrentDevice.DeviceTypeId, out basisSelectionExpand) &&
				_selectionExpandMethods.ContainsKey(basisSelectionExpand))
			{
				_selectionExpandMethods[basisSelectionExpand]();
			}
			else
			{
				SelectFirstArticle();
			}
		}

		/// <summary>
		/// Selects the catalog nodes matching the master articles on the selected slots. Master
		/// articles are made distinct by mlfb. For each, the first catalog position from the
		/// product search is taken, and the node with that Position is toggled through
		/// MultiSelectionCommand. Modules without a position or without a node are skipped.
		/// </summary>
		private void SyncSlotArticleAndCatalogItem()
		{
			if (_core?.SelectedSlots == null)
			{
				return;
			}

			if (RootCatalogItemArea == null)
			{
				return;
			}

			var modulesOnRack = (from slot in _core.SelectedSlots
								 select SlotHelper.GetMasterArticle(ServiceHelper.SolutionGraph, slot) into module
								 where module != null
								 select module).DistinctBy(module => module.Mlfb)
											   .ToList();

			var catalogAreas = GetAllCatalogItemViewModels(RootCatalogItemArea.Children)
								.Where(area => area.CatalogItem != null)
								.ToList();

			// InternalCatalogItemSelection stays true while the selection is rebuilt by code; both
			// selection lists are cleared first so every module starts unselected.
			_core.InternalCatalogItemSelection = true;
			_core.SelectedCatalogItems = new List<CatalogItem>();
			_internalSelectedCatalogItems = new List<CatalogItemViewModel>();

			foreach (var module in modulesOnRack)
			{
				var catalogPosition =
					ServiceHelper.ProductService.GetSearchCatalogItemResult(
																			 _core.CurrentDevice.DeviceTypeId,
																			 module.Mlfb,
																			 ServiceHelper.CultureService.CurrentCulture)
								  .FirstOrDefault();

				if (string.IsNullOrEmpty(catalogPosition))
				{
					continue;
				}

				var moduleCatalogItem =
					catalogAreas.FirstOrDefault(
												 item =>
												 (item?.CatalogItem != null) &&
												 (item.CatalogItem.Position == catalogPosition));

				if (moduleCatalogItem != null)
				{
					MultiSelectionCommand?.Execute(moduleCatalogItem).Wait();
				}
			}

			// Cleared once all matching modules have been selected.
			_core.InternalCatalogItemSelection = false;
		}
		
		/// <summary>
		/// Restores a selection after the tree is built or reused. Articles on the selected slots
		/// take precedence. Otherwise the previous catalog selection is mapped onto the current
		/// tree, and if nothing maps, the per-device default is applied.
		/// </summary>
		private void TryReselectLastCatalogItem()
		{
			/* Sync slot mlfb with catalog item */
			if (_core == null)
			{
				return;
			}

			if (HasAnySelectedSlotArticles())
			{
				SyncSlotArticleAndCatalogItem();
				return;
			}

			// The previous selection is copied into an array before the core's list is replaced
			// below.
			var lastSelection = _core.SelectedCatalogItems.ToArray();

			_core.InternalCatalogItemSelection = true;
			_core.SelectedCatalogItems = new List<CatalogItem>();
			_internalSelectedCatalogItems = new List<CatalogItemViewModel>();

			// Matches by Id and Position, so items from a disposed tree are found again in the
			// rebuilt one.
			var suitableCatalogItems = GetSuitableCatalogItemViewModels(lastSelection).ToList();

			// If nothing from the last selection exists in the new tree, the per-device default is
			// used. InternalCatalogItemSelection is reset after the default has been applied.
			if (!suitableCatalogItems.Any() && RootCatalogItemArea != null && MultiSelectionCommand != null)
			{
				/* last selected catalog item is not available in catalog anymore, set first basisSelectionExpand entry as selected item. */
				SetBasisSelectionExpandCatalogItems();
				_core.InternalCatalogItemSelection = false;
			}
			else
			{
				// Returning here resets InternalCatalogItemSelection as well.
				if (MultiSelectionCommand == null)
				{
					_core.InternalCatalogItemSelection = false;
					return;
				}

				// Each match is toggled on through the multi-selection handler, which adds it to
				// both selection lists.
				foreach (var catalogItem in suitableCatalogItems.Where(catalogItem => MultiSelectionCommand != null))
				{
					MultiSelectionCommand.Execute(catalogItem).Wait();
				}

				_core.InternalCatalogItemSelection = false;
			}
		}

		/// <summary>
		/// Clears the command references; handlers such as TryReselectLastCatalogItem check for a
		/// null MultiSelectionCommand.
		/// </summary>
		internal override void UnregistCommands()
		{
			base.UnregistCommands();
			PlaceCatalogItemCommand = null;
			SingleSelectionCommand = null;
			MultiSelectionCommand = null;
			SelectBeforContextMenuCommand = null;
			ExecuteCatalogItemCommand = null;
			NewEngineeringSoftwareCommand = null;
			OpenSmartFilterCommand = null;
		}

		internal override void UnregistEvents()
		{
			base.UnregistEvents();
			ServiceHelper.BusinessStateMachine.Unsubscribe<SlotsSelectedState>(OnSlotSelected);

			ConfiguratorLayoutHelper.OpenInfoPopup -= OnInfoPopupOpen;
			ConfiguratorLayoutHelper.CloseInfoPopup -= OnInfoPopupClose;
			ConfiguratorLayoutHelper.HighlightSearchItem -= OnHighlightSearchItem;

			ContextMenuHelper.ExecuteContextAction -= OnExecuteContextActionRaised;
		}

		#endregion
	}
}
