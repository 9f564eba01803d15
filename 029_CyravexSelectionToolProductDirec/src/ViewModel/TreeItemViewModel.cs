using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.StarterKits;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.DirectDeviceSelector.ViewModel
{
	/// <summary>
	/// ViewModel to handle a single tree item.
	/// </summary>
	/// <seealso cref="Cyravex.Windows.Prism.ViewModelBase" />
	public class TreeItemViewModel : ViewModelBase
	{
		#region Fields

		private readonly CatalogItem _catalogItem;
		private ObservableCollection<TreeItemViewModel> _children;
		private string _currentIdentifiable;
		private DirectDeviceSelectorModel _deviceSelectorModel;
		private bool _isExpanded,
			_isSelectable,
			_isSelected;
		private TreeItemViewModel _parentViewModel;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TreeItemViewModel" /> class.
		/// </summary>
		/// <param name="deviceSelectorModel">The tools instance model.</param>
		/// <param name="catalogItem">The catalog item.</param>
		/// <param name="deviceFamily">The device family.</param>
		public TreeItemViewModel(DirectDeviceSelectorModel deviceSelectorModel, CatalogItem catalogItem, DeviceFamily deviceFamily)
		{
			_deviceSelectorModel = deviceSelectorModel;
			_catalogItem = catalogItem;
			// Children are built eagerly, so constructing a root item builds its whole catalog
			// subtree.
			CheckSelectableStateAndCreateSubCatalogItems(deviceFamily);
		}

		#endregion Constructors

		#region Events

		/// <summary>
		///  Occurs when [expand changed].
		/// </summary>
		public event Action<TreeItemViewModel> ExpandChanged;

		#endregion Events

		#region Properties

		/// <summary>
		/// Gets the children.
		/// </summary>
		/// <value>The children.</value>
		public ObservableCollection<TreeItemViewModel> Children
		{
			// Created on first access so that items without children still expose an empty
			// collection.
			get { return _children ?? (_children = new ObservableCollection<TreeItemViewModel>()); }
		}

		/// <summary>
		/// Gets or sets the current identifiable.
		/// </summary>
		/// <value>The current identifiable.</value>
		public string CurrentIdentifiable
		{ get { return _currentIdentifiable; } set { _currentIdentifiable = value; RaisePropertyChanged(() => CurrentIdentifiable); } }

		/// <summary>
		/// Gets the name of the identifiable.
		/// </summary>
		/// <value>The name of the identifiable.</value>
		public string IdentifiableName
		{
			// Returns null after Reset, because the model reference is cleared there.
			get { return _deviceSelectorModel?.ProductService.GetIdText(CurrentIdentifiable, _deviceSelectorModel.LocaleAppComponent.CurrentCulture, false); }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is article.
		/// </summary>
		/// <value><c>true</c> if this instance is article; otherwise, <c>false</c>.</value>
		public bool IsArticle
		{
			get { return _catalogItem.IsArticle; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is device type.
		/// </summary>
		/// <value><c>true</c> if this instance is device type; otherwise, <c>false</c>.</value>
		public bool IsDeviceType
		{
			get { return _catalogItem.IsDeviceType; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is expanded.
		/// </summary>
		/// <value><c>true</c> if this instance is expanded; otherwise, <c>false</c>.</value>
		public bool IsExpanded
		{ get { return _isExpanded; } set { _isExpanded = value; RaisePropertyChanged(() => IsExpanded); ExpandChanged?.Invoke(this); } }

		/// <summary>
		/// Gets a value indicating whether this instance is folder.
		/// </summary>
		/// <value><c>true</c> if this instance is folder; otherwise, <c>false</c>.</value>
		public bool IsFolder
		{
			get { return _catalogItem.IsFolder; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is grouping.
		/// </summary>
		/// <value><c>true</c> if this instance is grouping; otherwise, <c>false</c>.</value>
		public bool IsGrouping
		{
			get { return _catalogItem.IsGrouping; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is selectable.
		/// </summary>
		/// <value><c>true</c> if this instance is selectable; otherwise, <c>false</c>.</value>
		public bool IsSelectable
		{ get { return _isSelectable; } set { _isSelectable = value; RaisePropertyChanged(() => IsSelectable); } }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is selected.
		/// </summary>
		/// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
		public bool IsSelected
		{ get { return _isSelected; } set { if (!IsSelectable) return; _isSelected = value; if (_isSelected && _parentViewModel == null) { if (IsArticle) { _deviceSelectorModel.SelectedArticleMlfb = CurrentIdentifiable; var dt = GetDeviceType(); if (dt != null) _deviceSelectorModel.CurrentDeviceTypeId = dt.Name; } else { _deviceSelectorModel.SelectedArticleMlfb = string.Empty; _deviceSelectorModel.CurrentDeviceTypeId = CurrentIdentifiable; } } else if (_isSelected && _parentViewModel != null) { _deviceSelectorModel.CurrentDeviceTypeId = _parentViewModel.CurrentIdentifiable; _deviceSelectorModel.SelectedArticleMlfb = CurrentIdentifiable; } RaisePropertyChanged(() => IsSelected); } }

		private DeviceType GetDeviceType()
		{
			var deviceTypes = _deviceSelectorModel.ProductService.GetDeviceTypesForArticle(CurrentIdentifiable, EditionsFilterMode.DeviceType);
			// A device type parent takes precedence over the types the product service reports for
			// the article; without one the first reported type is used, or null.
			if (_catalogItem.ParentCatalogItem.IsDeviceType)
				return new DeviceType(_catalogItem.ParentCatalogItem.Id, _deviceSelectorModel.CurrentDeviceFamily);

			return deviceTypes.FirstOrDefault();
		}

		/// <summary>
		/// Gets a value indicating whether this instance is visible.
		/// </summary>
		/// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
		public bool IsVisible
		{
			get
			{
				// An item that is neither selectable nor has children is always hidden.
				if ((!IsSelectable && !Children.Any())) return false;
				var memberFiltering = _deviceSelectorModel.CommercialService.IsMember();
				// For members, a starter kit article is shown only if it is available.
				if(IsArticle
					&& memberFiltering
					&& StarterKitsHelper.IsStarterKit(CurrentIdentifiable, _deviceSelectorModel.ProductService))
					return StarterKitsHelper.IsStarterKitAvailable(_deviceSelectorModel.ProductService, 
								_deviceSelectorModel.NonPersistentProductService, CurrentIdentifiable);
				// The non-short-circuit operator evaluates both sides; for members the StarterKits
				// folder is shown only if at least one child is an available starter kit.
				return !(CurrentIdentifiable == "StarterKits" & memberFiltering) ||
						Children.Any(article => StarterKitsHelper.IsStarterKitAvailable(_deviceSelectorModel.ProductService, _deviceSelectorModel.CacheAppComponent, article.CurrentIdentifiable));
			}
		}
		#endregion Properties

		#region Methodes

		private void CheckSelectableStateAndCreateSubCatalogItems(DeviceFamily deviceFamily)
		{
			// The family is checked before any children are built because every descendant
			// receives the same family.
			if (deviceFamily == null)
				throw new ArgumentNullException(nameof(deviceFamily));

			if (_catalogItem == null)
				throw new ArgumentException("CatalogItem is not set.");

			if (IsDeviceType)
			{
				DefineCatalogItemForDeviceType(deviceFamily);
			}
			else if (IsArticle)
			{
				DefineCatalogItemForArticle(deviceFamily);
			}
			else
			{
				DefineCatalogItemForFolder(deviceFamily);
			}
		}

		private void DefineCatalogItemForArticle(DeviceFamily deviceFamily)
		{
			CurrentIdentifiable = _catalogItem.Id;
			IsSelectable = true;
			DefineSubCatalogItems(_catalogItem, deviceFamily);
		}

		private void DefineCatalogItemForDeviceType(DeviceFamily deviceFamily)
		{
			CurrentIdentifiable = _catalogItem.Id;
			// A device type that creates devices through an article is not selectable itself, so
			// the selection must go to one of its articles.
			if (!_deviceSelectorModel.UseArticleForDeviceCreation(_catalogItem.Id))
			{
				IsSelectable = true;
				DefineSubCatalogItems(_catalogItem, deviceFamily);
			}
			else
			{
				IsSelectable = false;
				DefineSubCatalogItems(_catalogItem, deviceFamily);
			}
		}

		private void DefineCatalogItemForFolder(DeviceFamily deviceFamily)
		{
			CurrentIdentifiable = _catalogItem.Id;
			IsSelectable = false;
			DefineSubCatalogItems(_catalogItem, deviceFamily);
		}

		private void DefineSubCatalogItems(CatalogItem parentCatalogItem, DeviceFamily deviceFamily)
		{
			if (parentCatalogItem == null)
				throw new ArgumentNullException(nameof(parentCatalogItem));

			if (deviceFamily == null)
				throw new ArgumentNullException(nameof(deviceFamily));

			// The catalog list is materialised before recursing so that each child builds its own
			// subtree.
			var subCatalogItems = _deviceSelectorModel.ProductService.GetCatalog("Family", parentCatalogItem).ToList();
			foreach (var subCatalogItem in subCatalogItems)
			{
				Children.Add(new TreeItemViewModel(_deviceSelectorModel, subCatalogItem, deviceFamily));
			}
		}

		/// <summary>
		/// Resets this instance.
		/// </summary>
		public override void Reset()
		{
			// Children are reset depth first before the list is cleared, releasing the whole
			// subtree.
			foreach (var child in Children)
				child.Reset();

			Children.Clear();

			_deviceSelectorModel = null;
			_parentViewModel = null;
		}

		/// <summary>
		/// Sets the selection state of the item.
		/// </summary>
		/// <param name="selectionState">If set to <c>true</c> [selection state].</param>
		public void SetSelectionState(bool selectionState)
		{
			// For an item with children the selection goes to the first child instead of the item
			// itself; the change is dropped if that child is not selectable.
			if (Children.Any())
			{
				Children.First().IsSelected = selectionState;
			}
			else
			{
				IsSelected = selectionState;
			}
		}
		#endregion Methodes
	}
}
