/*
 * Models one node of an article catalog tree whose children load on demand. A node that may have
 * children starts with one placeholder child that has no catalog item, so the view can offer
 * expansion. The first expansion replaces the placeholder with real children, taken from the
 * catalog item's own children or, if it has none, from the product service's filtered accessory
 * lookup. Selecting a node sets the shared model's CurrentArticle, and SelectCatalogTreePath walks
 * down by position prefix, expanding as it goes. Culture refresh and Reset are passed recursively
 * to the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.Models;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.ViewModels
{
    public class ArticleTreeItemViewModel : ViewModelBase
    {
        #region Fields

        private ArticleSelectorModel _articleSelectorModel;

        private IList<ArticleTreeItemViewModel> _children;

        private bool _isExpanded;

        private bool _isSelected;


        private ArticleTreeItemViewModel _parentViewModel;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Only used for the placeholder child. Its null CurrentCatalogItem is how IsExpanded tells
        /// that the real children are not loaded yet.
        /// </summary>
        private ArticleTreeItemViewModel()
        {
        }

        public ArticleTreeItemViewModel(ArticleSelectorModel articleSelectorModel, ArticleTreeItemViewModel parentViewModel, CatalogItem catalogItem, bool hasChildren)
        {
            _articleSelectorModel = articleSelectorModel;
            _parentViewModel = parentViewModel;
            CurrentCatalogItem = catalogItem;

            // Without children, Children stays null, so expanding loads nothing and the path
            // search stops at this node.
            if (hasChildren)
            {
                Children = new ObservableCollection<ArticleTreeItemViewModel>
                {
                    new ArticleTreeItemViewModel()
                };
            }
        }

        #endregion

        #region Public and internal Properties
   
        public string ArticleText
        {
            get
            {
                if (null == CurrentCatalogItem || _articleSelectorModel == null)
                {
                    return null;
                }
                return _articleSelectorModel.MetaInfos.ProductService.GetIdText(CurrentCatalogItem.Id, _articleSelectorModel.MetaInfos.LocalAppComponent.CurrentCulture, false);
            }
        }

        public IList<ArticleTreeItemViewModel> Children
        {
            get { return _children; }
            set
            {
                _children = value;
                RaisePropertyChanged(() => Children);
            }
        }
        
        public CatalogItem CurrentCatalogItem { get; private set; }

        /// <summary>
        /// Unlike ArticleText, there are no null checks here, so it needs a model and a catalog
        /// item.
        /// </summary>
        public String Description
        {
            get { return _articleSelectorModel.MetaInfos.ProductService.GetDescription(CurrentCatalogItem.Id, _articleSelectorModel.MetaInfos.LocalAppComponent.CurrentCulture,"DescriptionSpecific"); }
        }

        public bool DescriptionVisibility
        {
            // True only when the service returned something other than the item's own Id.
            get { return Description != CurrentCatalogItem.Id; }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // Children load only when the node becomes expanded while the list is empty or
                // still holds the placeholder. Collapsing keeps the loaded children, so expanding
                // again does not reload them.
                if (value != _isExpanded)
                {
                    if (null != Children)
                    {
                        if (value)
                        {
                            if (Children.Count <= 0 || Children[0].CurrentCatalogItem == null)
                            {
                                GetChildNodes(CurrentCatalogItem);
                            }
                        }
                    }

                    _isExpanded = value;
                    RaisePropertyChanged(() => IsExpanded);
                    RaisePropertyChanged(() => CurrentCatalogItem);
                }

                // Runs even if the value did not change. It sets only the parent's field, with no
                // notification and no loading of the parent's children, and it does not pass the
                // change further up.
                if (_isExpanded && null != _parentViewModel)
                {
                    _parentViewModel._isExpanded = true;
                }
            }
        }
         
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value == _isSelected)
                {
                    return;
                }

                _isSelected = value;

                // Deselecting a node does not clear the model's current article.
                if (_isSelected && null != CurrentCatalogItem)
                {
                    _articleSelectorModel.CurrentArticle = CurrentCatalogItem;
                }

                RaisePropertyChanged(() => IsSelected);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only article nodes show a tooltip, and it shows the catalog Id.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                if (null == CurrentCatalogItem || !CurrentCatalogItem.IsArticle)
                {
                    return null;
                }

                return CurrentCatalogItem.Id;
            }
        }

        private void GetChildNodes(CatalogItem parentCatalogItem)
        {
            var productService = _articleSelectorModel.MetaInfos.ProductService;
            var currentCatalogDeviceType = _articleSelectorModel.CurrentCatalogDeviceType;
            ISolutionGraph solutionGraph = _articleSelectorModel.MetaInfos.SolutionGraph;
            Device device = _articleSelectorModel.CurrentDevice;
            string deviceType = _articleSelectorModel.CurrentCatalogDeviceType;
            var currentCulture = _articleSelectorModel.MetaInfos.LocalAppComponent.CurrentCulture;
            // The item's own children take priority. The product service is asked only when the
            // item has none, using the model's device, device type and the current culture.
            List<CatalogItem> catalogItems = parentCatalogItem.Children.Any()
                ? parentCatalogItem.Children.ToList()
                : productService.GetFilteredAccessoryCatalogItems(solutionGraph, device, deviceType, parentCatalogItem, currentCulture).ToList();
            // Removes the placeholder before adding real nodes. A child is kept only if the
            // service says it has children or it is an article. For example, a non-article entry
            // with no children is dropped.
            Children.Clear();
            foreach (CatalogItem child in catalogItems)
            {
                string catalogItemPosition = child.Position;
                // HasChildren receives the whole sibling list and the child's position, not the
                // child object.
                var hasChildren = productService.HasChildren(currentCatalogDeviceType, catalogItems, catalogItemPosition);

                if (hasChildren || child.IsArticle)
                {
                    Children.Add(new ArticleTreeItemViewModel(_articleSelectorModel, this, child, hasChildren));
                }
            }
        }

        /// <summary>
        /// Recurses through every existing child, including a placeholder, which returns a null
        /// ArticleText.
        /// </summary>
        public void RefreshByCulturChanged()
        {
            if (Children != null)
            {
                foreach (ArticleTreeItemViewModel child in Children)
                {
                    child.RefreshByCulturChanged();
                }
            }

            RaisePropertyChanged(() => ArticleText);
        }

        /// <summary>
        /// Resets the whole subtree from the bottom up, then drops the model, parent and catalog
        /// item, so ArticleText and ToolTipText return null afterwards.
        /// </summary>
        public override void Reset()
        {
            if (Children != null)
            {
                foreach (ArticleTreeItemViewModel item in Children)
                {
                    item.Reset();
                }
                Children.Clear();
            }
            _children = null;

            _articleSelectorModel = null;
            _parentViewModel = null;
            CurrentCatalogItem = null;
        }

        /// <summary>
        /// The match is a plain string prefix test on positions. For example, with this node at
        /// "1.2" and a target of "1.2.3", the node expands (loading its children) and asks each
        /// child in turn; the child at "1.2.3" selects itself, and Any stops at the first true. A
        /// node with a null position returns false.
        /// </summary>
        public bool SelectCatalogTreePath(string catalogPosition)
        {
            string itemPosition = CurrentCatalogItem.Position;
            if (itemPosition != null && catalogPosition.StartsWith(itemPosition))
            {
                if (catalogPosition == itemPosition)
                {
                    IsSelected = true;

                    return true;
                }

                IsExpanded = true;

                return null != Children && Children.Any(child => child.SelectCatalogTreePath(catalogPosition));
            }

            return false;
        }
        #endregion
    }
}
