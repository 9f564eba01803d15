/*
 * Builds the article catalog tree shown for the model's current device and keeps it in step with
 * the search area. The constructor picks the tree's root, fills BaseChildren from the product
 * service, creates an ArticleTreeSearchViewModel and then selects the first article found
 * depth-first. Search moves arrive as PropertyChanged events and are resolved against the tree,
 * and culture changes are passed to each root item. Reset removes both subscriptions and resets
 * the children and the search area.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Windows.Prism;
using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.Models;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.ViewModels
{
	public class ArticleTreeViewModel : ViewModelBase
	{
		#region c'tor

		public ArticleTreeViewModel( ArticleSelectorModel articleSelectorModel )
		{
			_articleSelectorModel = articleSelectorModel;
			_articleSelectorModel.MetaInfos.LocalAppComponent.CultureChanged += OnCultureChanged;

			// Elternelement holen
			Device parent = articleSelectorModel.CurrentDevice;
			if( null != parent )
			{
				// nach dem parent sein Artikel suchen
				IEnumerable<Article> articles = DeviceHelper.GetArticlesDirectlyInDevice<Article>(articleSelectorModel.MetaInfos.SolutionGraph, parent, true);

				// The root is chosen by device kind. A panel device uses the MLFB of its first
				// article in the "Panel" article group, a CommunicationProcessorPc device uses the
				// MLFB of its first article, and any other device uses its DeviceTypeId. If no
				// fitting article exists, no tree is built.
				if( DeviceTypes.Panel.GetAllPanels().Contains( parent.DeviceTypeId ) )
				{
					IProductService productService = _articleSelectorModel.MetaInfos.ProductService;
					Article panelArticle = articles.FirstOrDefault( art => productService.IsMemberOfArticleGroup( art.Mlfb, "Panel" ) );

					if( null != panelArticle )
					{
						CreateBaseTreeStructur( panelArticle.Mlfb );
					}
				}
				else if( parent.DeviceTypeId == "CommunicationProcessorPc" )
				{
					Article baseArticle = articles.FirstOrDefault();
					if( null != baseArticle )
					{
						CreateBaseTreeStructur( baseArticle.Mlfb );
					}
				}
				else
				{
					CreateBaseTreeStructur( parent.DeviceTypeId );
				}
			}
			// The search area shares the model, and its position changes come back through
			// OnCatalogSearchChanged.
			CatalogSearchArea = new ArticleTreeSearchViewModel( _articleSelectorModel );
			CatalogSearchArea.PropertyChanged += OnCatalogSearchChanged;
			SelectFirstPossibleArticle( BaseChildren );
		}

		#endregion

		#region properties

		public ObservableCollection<ArticleTreeItemViewModel> BaseChildren
		{
			get { return _baseChildren ?? ( _baseChildren = new ObservableCollection<ArticleTreeItemViewModel>() ); }
		}

		public ArticleTreeSearchViewModel CatalogSearchArea
		{
			get { return _catalogSearchArea; }
			set
			{
				_catalogSearchArea = value;
				this.RaisePropertyChanged( () => CatalogSearchArea );
			}
		}

		#endregion

		#region help methods

		private void CreateBaseTreeStructur( string deviceTypeId )
		{
			// Old children are reset before the collection is cleared; an empty id or a missing
			// model leaves the tree empty.
			ResetBaseChildren();
			if( !string.IsNullOrEmpty( deviceTypeId ) && _articleSelectorModel != null )
			{
				// Stored on the model because the search area reads it when it queries search
				// results.
				_articleSelectorModel.CurrentCatalogDeviceType = deviceTypeId;

				// A new CatalogItem built from the device type id with Position "0" is passed as
				// the starting item, and the result is filtered for the current device and
				// culture.
				List<CatalogItem> catalogItems = _articleSelectorModel.MetaInfos.ProductService.GetFilteredAccessoryCatalogItems( _articleSelectorModel.MetaInfos.SolutionGraph, _articleSelectorModel.CurrentDevice, _articleSelectorModel.CurrentCatalogDeviceType, new CatalogItem( deviceTypeId, "", null, null, null ) { Position = "0" }, _articleSelectorModel.MetaInfos.LocalAppComponent.CurrentCulture ).ToList();
				foreach( CatalogItem catalogItem in catalogItems )
				{
					if( null != catalogItem )
					{
						string position = catalogItem.Position;
						// Wenn der Knoten Kinder besitzt oder ein Artikel ist, wird er angezeigt
						bool hasChildren = _articleSelectorModel.MetaInfos.ProductService.HasChildren( _articleSelectorModel.CurrentCatalogDeviceType, catalogItems, position );
						// Items that have no children and are not articles are left out.
						if( hasChildren || catalogItem.IsArticle )
						{
							BaseChildren.Add( new ArticleTreeItemViewModel( _articleSelectorModel, null, catalogItem, hasChildren ) );
						}
					}
				}
				foreach( ArticleTreeItemViewModel baseChild in BaseChildren )
				{
					// Every root item starts expanded and unselected; SelectFirstPossibleArticle
					// in the constructor then picks the selection.
					baseChild.IsExpanded = true;
					baseChild.IsSelected = false;
				}
			}
		}

		private void OnCatalogSearchChanged( object sender, PropertyChangedEventArgs e )
		{
			switch( e.PropertyName )
			{
				case ArticleTreeSearchViewModel.CurrentCatalogPositionChanged:
					string position = CatalogSearchArea.CurrentCatalogPosition;
					// Any stops at the first root child that finds and selects the path. If none
					// does, the position is removed from the results and a neighbour is chosen,
					// which raises this event again, so the loop repeats until a position is found
					// or the list is empty.
					bool result = BaseChildren.Any( child => child.SelectCatalogTreePath( position ) );
					if( !result )
					{
						int index = CatalogSearchArea.RemoveNonUsedCatalogPosition( position );
						CatalogSearchArea.SelectCatalogPosition( index );
					}
					break;
			}
		}

		private void OnCultureChanged( System.Globalization.CultureInfo cultureInfo )
		{
			foreach( ArticleTreeItemViewModel baseChild in BaseChildren )
			{
				baseChild.RefreshByCulturChanged();
			}
		}

		public override void Reset()
		{
			if( _articleSelectorModel != null )
			{
				// Unsubscribing means culture changes no longer reach this instance after Reset.
				_articleSelectorModel.MetaInfos.LocalAppComponent.CultureChanged -= OnCultureChanged;
			}
			_articleSelectorModel = null;
			ResetBaseChildren();
			if (_catalogSearchArea != null)
			{
				_catalogSearchArea.PropertyChanged -= OnCatalogSearchChanged;
				_catalogSearchArea.Reset();
			}
			_catalogSearchArea = null;
		}

		private void ResetBaseChildren()
		{
			foreach( ArticleTreeItemViewModel baseChild in BaseChildren )
			{
				baseChild.Reset();
			}
			BaseChildren.Clear();
		}

		private bool SelectFirstPossibleArticle( IEnumerable<ArticleTreeItemViewModel> children )
		{
			// The children are copied with ToList before iterating, and null is treated as having
			// no children.
			foreach( ArticleTreeItemViewModel articleTreeItemViewModel in ( children != null ? children.ToList() : new List<ArticleTreeItemViewModel>() ) )
			{
				if( articleTreeItemViewModel.CurrentCatalogItem.IsArticle )
				{
					articleTreeItemViewModel.IsSelected = true;
					return true;
				}

				// Each non-article node passed is expanded before its children are searched; the
				// first article found depth-first is selected, and returning true ends every
				// enclosing loop.
				articleTreeItemViewModel.IsExpanded = true;
				if( SelectFirstPossibleArticle( articleTreeItemViewModel.Children ) )
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region help fields


		private ArticleSelectorModel _articleSelectorModel;
		private ObservableCollection<ArticleTreeItemViewModel> _baseChildren;
		private ArticleTreeSearchViewModel _catalogSearchArea;
		#endregion
	}
}
