/*
 * Mirrors one or two named model lists as collections of row view models. The primary list is
 * always handled; the second, "foreign" list is handled only when a foreign list name was given,
 * and null means there is none. Refresh fetches the list models and stores them, and Reset
 * releases them. A single change handler rebuilds both collections and re-announces ShowList, so a
 * change in either list redraws both.
 */
using System.Collections.ObjectModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    public class ArticleListViewModel : CompositionViewModel
    {
        private readonly string _articleListName;
        private readonly string _foreignArticleListName;
        /// <summary>
        /// Both list model fields are first assigned in Refresh and stay null until then.
        /// </summary>
        private UserSelectionConfiguratorList _articleRowsModel;

        private UserSelectionConfiguratorList _foreignArticleRowsModel;

        public ArticleListViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel,
            string articleListName, string foreignArticleListName)
            : base(core, compositionModel)
        {
            _articleListName = articleListName;
            _foreignArticleListName = foreignArticleListName;
            ArticleRows = new ObservableCollection<ListElementViewModel>();
            ForeignArticleRows = new ObservableCollection<ListElementViewModel>();
        }

        public ArticleListViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel,
            string articleListName)
            : this(core, compositionModel, articleListName, null)
        {
        }

        public ObservableCollection<ListElementViewModel> ArticleRows { get; private set; }

        public ObservableCollection<ListElementViewModel> ForeignArticleRows { get; private set; }

        /// <summary>
        /// Read this only after Refresh. With a foreign list it is true when either list is
        /// visible, e.g. a hidden primary list and a visible foreign list give true. Without a
        /// foreign list only the primary list counts.
        /// </summary>
        public bool ShowList
        {
            get
            {
                return _foreignArticleListName != null
                    ? _articleRowsModel.Visible || _foreignArticleRowsModel.Visible
                    : _articleRowsModel.Visible;
            }
        }

        private void RefreshArticleRows(object sender, Cyravex.ComponentModel.ObjectChangedEventArgs e)
        {
            RefreshRowViewModels(_articleRowsModel, ArticleRows);
            if (_foreignArticleListName != null)
                RefreshRowViewModels(_foreignArticleRowsModel, ForeignArticleRows);
            // Visibility may change along with the rows, so bound views are told to read ShowList
            // again.
            RaisePropertyChanged(() => ShowList);
        }

        public override void Refresh()
        {
            base.Refresh();

            _articleRowsModel = RefreshList(_articleRowsModel, ArticleRows, _articleListName, RefreshArticleRows);
            if (_foreignArticleListName != null)
                _foreignArticleRowsModel = RefreshList(_foreignArticleRowsModel, ForeignArticleRows, _foreignArticleListName,
                    RefreshArticleRows);
        }

        public override void Reset()
        {
            // Undoes Refresh in reverse order: the foreign list first, then the primary list, then
            // the base.
            if(_foreignArticleListName != null)
                ResetList(_foreignArticleRowsModel, ForeignArticleRows, RefreshArticleRows);
            ResetList(_articleRowsModel, ArticleRows, RefreshArticleRows);
            base.Reset();
        }
    }
}
