/*
 * Base tree node that wraps a CatalogItem for the chooser's tree. Children are built on first
 * access through the subclass's GetChildren and then cached, so the recursive members HasArticles,
 * DigForAndSelectLastArticle and Reset load the tree on demand as they walk it. Only article nodes
 * accept selection, while any node can be expanded.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels
{
    public abstract class CatalogItemViewModelBase : ViewModelBase
    {
        private ObservableCollection<CatalogItemViewModelBase> _children;
        private bool _isExpanded;
        private bool _isSelected;

        protected CatalogItemViewModelBase(CatalogItem catalogItem)
        {
            CatalogItem = catalogItem;
        }

        public CatalogItem CatalogItem { get; private set; }
        public ObservableCollection<CatalogItemViewModelBase> Children
        {
            get
            {
                if (_children != null)
                    return _children;

                IEnumerable<CatalogItemViewModelBase> children = GetChildren(CatalogItem);
                _children = new ObservableCollection<CatalogItemViewModelBase>(children);

                return _children;
            }
        }

        /// <summary>
        /// True for an article or for any node with an article somewhere below; evaluating it loads
        /// descendants until one is found.
        /// </summary>
        public bool HasArticles => IsArticle || Children.Any(child => child.IsArticle || child.HasArticles);

        protected abstract IEnumerable<CatalogItemViewModelBase> GetChildren(CatalogItem parentCatalogItem);

        public bool IsArticle => CatalogItem.IsArticle;

        /// <summary>
        /// Raises the change notice even when the value is unchanged, unlike IsSelected.
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                RaisePropertyChanged(() => IsExpanded);
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;

                // Selecting a group node is ignored without any notice.
                if (!IsArticle)
                    return;

                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public string Name => CatalogItem.Text;

        /// <summary>
        /// Depth-first search over the children only, not this node; stops at the first article
        /// with the given Mlfb, selects it and expands every group on the path back up.
        /// </summary>
        public bool DigForAndSelectLastArticle(string mlfb)
        {
            foreach (CatalogItemViewModelBase children in Children)
            {
                if (!children.IsArticle)
                {
                    if (!children.DigForAndSelectLastArticle(mlfb))
                        continue;

                    children.IsExpanded = true;
                    IsExpanded = true;

                    return true;
                }

                if (children.CatalogItem.Mlfb != mlfb)
                    continue;

                children.IsSelected = true;
                IsExpanded = true;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Recurses through Children, which loads the whole subtree if it was not loaded yet.
        /// </summary>
        public override void Reset()
        {
            foreach (CatalogItemViewModelBase child in Children)
                child.Reset();

            IsSelected = false;
            IsExpanded = false;
        }

        /// <summary>
        /// With children, the value goes to the first child and is ignored if that child is not an
        /// article; a leaf sets its own selection.
        /// </summary>
        public void SetSelectionState(bool selectionState)
        {
            if (Children.Any())
                Children.First().IsSelected = selectionState;
            else
                IsSelected = selectionState;
        }
    }
}
