/*
 * Drives a two-stage article picker: the user selects one article from a catalog tree or a flat
 * list of search hits, then may choose accessories before a result is published. SearchText
 * switches CatalogItems between the stored full tree and a filtered list taken from a prebuilt
 * search cache. ApplyCommand either finishes at once, opens an AccessoriesChooserViewModel, or,
 * while that chooser is open, closes it and raises Finished with its selection. AbortCommand
 * raises Aborted. Subclasses supply the top-level view models through GetFilteredCatalogItems.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ValueObjects;
using Cyravex.Base.Services;
using Cyravex.Collections;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels
{
    public abstract class ArticleChooserViewModel : ViewModelBase,
                                                    IArticlesChooserPresenter
    {
        /// <summary>
        /// Non-null only while the accessory stage is open; whether it is set decides if Apply
        /// opens or closes that stage.
        /// </summary>
        private AccessoriesChooserViewModel _accessoriesChooser;
        private ObservableCollection<CatalogItemViewModelBase> _catalogItems;
        private string _mlfb;
        /// <summary>
        /// Unfiltered top-level catalog, kept so that clearing the search text brings back the
        /// tree.
        /// </summary>
        private ObservableCollection<CatalogItemViewModelBase> _normalCatalog;
        /// <summary>
        /// One entry per article: the view model, its normalized lowercase Mlfb and its normalized
        /// lowercase text, built once so each search only runs substring checks.
        /// </summary>
        private IEnumerable<Tuple<CatalogItemViewModelBase, String, string>> _searchCache;
        private string _searchText;
        private bool _showSearchResult;

        /// <summary>
        /// Order matters: commands exist before the catalog is built, and Details is still null
        /// during CreateCatalog, so nothing in the catalog build may set Mlfb, whose setter writes
        /// to Details.
        /// </summary>
        protected ArticleChooserViewModel(ArticleChooserMetaInfos metaInfos)
        {
            MetaInfos = metaInfos;

            CreateCommands();
            CreateCatalog();

            Details = new ArticleChooserDetailsViewModel(MetaInfos.ProductService,
                                                         MetaInfos.LocaleAppComponent);
        }

        #region Properties

        public DelegateCommand AbortCommand { get; private set; }

        public AccessoriesChooserViewModel AccessoriesChooser
        {
            get { return _accessoriesChooser; }
            private set
            {
                if (Equals(value, _accessoriesChooser))
                    return;

                _accessoriesChooser = value;
                RaisePropertyChanged(() => AccessoriesChooser);
            }
        }

        public DelegateCommand ApplyCommand { get; private set; }
        public ObservableCollection<CatalogItemViewModelBase> CatalogItems
        {
            get { return _catalogItems; }
            private set
            {
                if (Equals(value, _catalogItems))
                    return;

                _catalogItems = value;
                RaisePropertyChanged(() => CatalogItems);
            }
        }

        public ArticleChooserDetailsViewModel Details { get; set; }

        protected ArticleChooserMetaInfos MetaInfos { get; private set; }

        public string Mlfb
        {
            get { return _mlfb; }
            // Pushes the value into Details and refreshes ApplyCommand, because Apply is only
            // possible with a non-null Mlfb.
            set
            {
                if (_mlfb == value)
                    return;

                _mlfb = value;
                Details.Mlfb = value;
                ApplyCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(() => Mlfb);
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            // Each change reruns the filter right away and swaps CatalogItems.
            set
            {
                if (value == _searchText)
                    return;

                _searchText = value;
                RaisePropertyChanged(() => SearchText);
                UpdateSearchResults();
            }
        }

        public DelegateCommand<CatalogItemViewModelBase> SelectAndFinishCommand { get; private set; }

        public DelegateCommand<CatalogItemViewModelBase> SelectCommand { get; private set; }
        public bool ShowSearchResult
        {
            get { return _showSearchResult; }
            set
            {
                if (value == _showSearchResult)
                    return;

                _showSearchResult = value;
                RaisePropertyChanged(() => ShowSearchResult);
            }
        }

        #endregion

        #region Create data

        /// <summary>
        /// ToList builds the top-level view models once, so the search cache and the tree share the
        /// same instances and a selection made in search results is the same object as in the tree.
        /// </summary>
        private void CreateCatalog()
        {
            Reset();

            IEnumerable<Business.SelectionTool.Model.CatalogItem> rootCatalogItems = GetRootCatalogItems();
            _normalCatalog = new ObservableCollection<CatalogItemViewModelBase>(GetFilteredCatalogItems(rootCatalogItems).ToList());

            _searchCache = CreateSearchCache().ToList();
            UpdateSearchResults();
        }

        /// <summary>
        /// An unknown device type yields an empty catalog instead of an error; otherwise a root
        /// item named after the device family with Position "0" is passed to GetCatalog to fetch
        /// the top level.
        /// </summary>
        protected virtual IEnumerable<Business.SelectionTool.Model.CatalogItem> GetRootCatalogItems()
        {
            Business.SelectionTool.Model.DeviceFamily deviceFamily = MetaInfos.ProductService.GetDeviceFamily(MetaInfos.DeviceTypeId);
            if (null == deviceFamily)
                return Enumerable.Empty<Business.SelectionTool.Model.CatalogItem>();

            Business.SelectionTool.Model.CatalogItem rootCatalogItem = new Business.SelectionTool.Model.CatalogItem(deviceFamily.Name, string.Empty, null, null, null)
            {
                Position = "0"
            };

            return MetaInfos.ProductService.GetCatalog(MetaInfos.DeviceTypeId, rootCatalogItem);
        }

        /// <summary>
        /// Subclasses turn the raw top-level items into view models and decide which of them
        /// appear.
        /// </summary>
        protected abstract IEnumerable<CatalogItemViewModelBase> GetFilteredCatalogItems(IEnumerable<Business.SelectionTool.Model.CatalogItem> deviceTypeCatalog);

        /// <summary>
        /// Lazy iterator; CreateCatalog runs it once through ToList. Mlfb and text both go through
        /// NormalizeMlfb and ToLower, the same steps as PrepareStringForSearch, so search text and
        /// cache share one form.
        /// </summary>
        private IEnumerable<Tuple<CatalogItemViewModelBase, string, string>> CreateSearchCache()
        {
            IEnumerable<CatalogItemViewModelBase> flatCatalog = GetFlatCatalog(_normalCatalog);
            foreach (CatalogItemViewModelBase catalogItem in flatCatalog)
            {
                string normalizedMlfb = MetaInfos.MlfbSearchService.NormalizeMlfb(catalogItem.CatalogItem.Mlfb).ToLower();
                string normalizedText = MetaInfos.MlfbSearchService.NormalizeMlfb(catalogItem.CatalogItem.Text).ToLower();

                yield return Tuple.Create(catalogItem, normalizedMlfb, normalizedText);
            }
        }

        /// <summary>
        /// Collects articles depth-first, descending into every non-article node and loading its
        /// children; an Mlfb already seen among the direct articles of the same list is skipped.
        /// </summary>
        private static IEnumerable<CatalogItemViewModelBase> GetFlatCatalog(IEnumerable<CatalogItemViewModelBase> deviceTypeCatalog)
        {
            HashSet<string> mlfbs = new HashSet<string>();
            List<CatalogItemViewModelBase> result = new List<CatalogItemViewModelBase>();
            foreach (CatalogItemViewModelBase viewModel in deviceTypeCatalog)
            {
                if (!viewModel.IsArticle)
                    result.AddRange(GetFlatCatalog(viewModel.Children));
                else if (!mlfbs.Contains(viewModel.CatalogItem.Mlfb))
                {
                    result.Add(viewModel);
                    mlfbs.Add(viewModel.CatalogItem.Mlfb);
                }
            }

            return result;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Must run before anything sets Mlfb, because the Mlfb setter calls
        /// ApplyCommand.RaiseCanExecuteChanged.
        /// </summary>
        private void CreateCommands()
        {
            ApplyCommand = new DelegateCommand(OnApplyCommandCommandExecute, OnApplyCommandCommandCanExecute);
            AbortCommand = new DelegateCommand(OnAbortCommandCommandExecute, OnAbortCommandCommandCanExecute);
            SelectAndFinishCommand = new DelegateCommand<CatalogItemViewModelBase>(OnSelectAndFinishCommandExecute);
            SelectCommand = new DelegateCommand<CatalogItemViewModelBase>(SelectCommandExecute);
        }

        private static bool OnAbortCommandCommandCanExecute()
        {
            return true;
        }

        private void OnAbortCommandCommandExecute()
        {
            RaiseAborted();
        }

        private void OnAccessoriesChanged()
        {
            ApplyCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Unsubscribes first, snapshots the selected accessories with ToList before Reset so the
        /// result does not depend on what Reset does to them, then drops the chooser and publishes
        /// a result with multiplier 1.
        /// </summary>
        private void OnAccessoriesFinished()
        {
            AccessoriesChooser.Finished -= OnAccessoriesFinished;
            AccessoriesChooser.SelectionChanged -= OnAccessoriesChanged;

            List<string> accessoryMlfbs = AccessoriesChooser.SelectedAccessories.ToList();

            AccessoriesChooser.Reset();
            AccessoriesChooser = null;

            RaiseFinished(new ArticleChooserResult(Mlfb, accessoryMlfbs, 1));
        }

        /// <summary>
        /// Without an accessory stage any selected Mlfb is enough; while the stage is open an
        /// accessory group must also be selected.
        /// </summary>
        private bool OnApplyCommandCommandCanExecute()
        {
            if (Mlfb == null)
                return false;

            return AccessoriesChooser == null || AccessoriesChooser.SelectedAccessoryGroup != null;
        }

        /// <summary>
        /// CanExecute is checked again because SelectAndFinish calls this directly. With
        /// IgnoreAccessories it finishes at once with no accessories; otherwise the first call
        /// opens the accessory stage and a call while it is open finishes with its selection.
        /// </summary>
        private void OnApplyCommandCommandExecute()
        {
            if (!OnApplyCommandCommandCanExecute())
                return;

            if (MetaInfos.IgnoreAccessories)
            {
                RaiseFinished(new ArticleChooserResult(Mlfb, Enumerable.Empty<string>(), 1));
                return;
            }

            if (AccessoriesChooser != null)
            {
                OnAccessoriesFinished();
            }
            else
            {
                AccessoriesChooser = new AccessoriesChooserViewModel(Enumerable.Repeat(Mlfb, 1), MetaInfos);
                AccessoriesChooser.Finished += OnAccessoriesFinished;
                AccessoriesChooser.SelectionChanged += OnAccessoriesChanged;

                // CanExecute now depends on the new chooser's selected group, so the command state
                // is refreshed before Refresh is called on it.
                ApplyCommand.RaiseCanExecuteChanged();
                AccessoriesChooser.Refresh();
            }
        }

        /// <summary>
        /// Ignores null, unselected and non-article items, then takes the article's Mlfb and runs
        /// Apply, which may still open the accessory stage instead of finishing.
        /// </summary>
        private void OnSelectAndFinishCommandExecute(CatalogItemViewModelBase catalogItem)
        {
            if (catalogItem == null)
                return;

            if (!catalogItem.IsSelected)
                return;

            if (!catalogItem.IsArticle)
                return;

            Mlfb = catalogItem.CatalogItem.Mlfb;
            OnApplyCommandCommandExecute();
        }

        private string PrepareStringForSearch(string searchText)
        {
            return MetaInfos.MlfbSearchService.NormalizeMlfb(searchText).ToLower();
        }

        private void RaiseAborted()
        {
            Aborted?.Invoke();
        }

        private void RaiseFinished(ArticleChooserResult result)
        {
            Finished?.Invoke(result);
        }

        /// <summary>
        /// A deselected item or a non-article node clears Mlfb, which disables Apply.
        /// </summary>
        private void SelectCommandExecute(CatalogItemViewModelBase catalogItem)
        {
            if (catalogItem.IsSelected && catalogItem.IsArticle)
                Mlfb = catalogItem.CatalogItem.Mlfb;
            else
                Mlfb = null;
        }

        #endregion

        /// <summary>
        /// Works on whatever CatalogItems currently holds, so during a search it walks the hit
        /// list. Null or empty mlfb clears the selection and leaves every item collapsed; otherwise
        /// the first top item whose subtree contains the article selects it and expands its path,
        /// and with no match the first top item is expanded.
        /// </summary>
        public void SelectMainArticle(string mlfb)
        {
            foreach (CatalogItemViewModelBase catalogItem in CatalogItems)
                catalogItem.IsExpanded = false;

            Mlfb = mlfb;

            if (string.IsNullOrEmpty(mlfb))
                return;

            foreach (CatalogItemViewModelBase catalogItem in CatalogItems)
            {
                if (!catalogItem.DigForAndSelectLastArticle(mlfb))
                    continue;

                return;
            }

            if (CatalogItems.Any())
                CatalogItems.First().IsExpanded = true;
        }

        private void UpdateSearchResults()
        {
            // Null or empty text shows the full tree with every top-level item expanded; any other
            // text shows a flat list of matching articles.
            ShowSearchResult = !string.IsNullOrEmpty(_searchText);

            if (!ShowSearchResult)
            {
                CatalogItems = _normalCatalog;
                if (CatalogItems.Any())
                    CatalogItems.ForEach(delegate(CatalogItemViewModelBase item)
                    {
                        item.IsExpanded = true;
                    });
                return;
            }

            string normalizedSearchText = PrepareStringForSearch(SearchText);

            // Substring match against either cached form; since the search text gets the same
            // normalizing and lowercasing, typing "ABC" or "abc" finds the same articles.
            IEnumerable<Tuple<CatalogItemViewModelBase, string, string>> filteredCatalog = _searchCache.Where(item => item.Item2.Contains(normalizedSearchText)
                                                                                                                       || item.Item3.Contains(normalizedSearchText));

            // A new collection every time, so the bound list is replaced instead of edited; hits
            // keep cache order.
            CatalogItems = new ObservableCollection<CatalogItemViewModelBase>(filteredCatalog.Select(item => item.Item1));
        }

        #region Events

        /// <summary>
        /// Both events are raised with a null-conditional call, so having no subscriber is allowed.
        /// </summary>
        public event Action Aborted;
        public event Action<ArticleChooserResult> Finished;

        #endregion
    }
}
