/*
 * Keeps a summary list of the current device's articles, one row per article number. Refresh and
 * every article-count change from the model clear and fully rebuild the list. A culture change
 * re-raises each row's values, and a current-article change in the model selects the matching row.
 * Selecting a row writes its article number back to the model as SelectedSummaryArticleMlfb. Event
 * subscriptions are made in the constructor and removed in Reset.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Globalization;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.Models;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.ViewModels
{
    public class ArticleSummaryViewModel : ViewModelBase
    {
        #region Fields

        private ArticleSelectorModel _articleSelectorModel;

        private ArticleSummaryItemViewModel _selectedSummaryArticles;

        private ObservableCollection<ArticleSummaryItemViewModel> _summaryArticles;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Needs a non-null model with MetaInfos. It subscribes first and then builds the initial
        /// list through OnArticleCountChanged(0, 0).
        /// </summary>
        public ArticleSummaryViewModel(ArticleSelectorModel articleSelectorModel)
        {
            _articleSelectorModel = articleSelectorModel;

            _articleSelectorModel.MetaInfos.LocalAppComponent.CultureChanged += OnCultureChanged;
            _articleSelectorModel.ArticleCountInIdentifiableChanged += OnArticleCountChanged;
            _articleSelectorModel.CurrentArticleChanged += OnCurrentArticleChanged;

            OnArticleCountChanged(0, 0);
        }

        #endregion

        #region Public and internal Properties
   
        public bool HideSummary
        {
            get { return _articleSelectorModel != null && _articleSelectorModel.MetaInfos != null && _articleSelectorModel.MetaInfos.HideSummary; }
        }

        /// <summary>
        /// Never assigned within this class.
        /// </summary>
        public string ModuleDescription { get; set; }

        public ArticleSummaryItemViewModel SelectedSummaryArticles
        {
            get { return _selectedSummaryArticles; }
            // A null selection is stored and announced, but it is not written to the model, so the
            // model keeps the previous article number.
            set
            {
                _selectedSummaryArticles = value;
                if (null != _selectedSummaryArticles)
                {
                    _articleSelectorModel.SelectedSummaryArticleMlfb = _selectedSummaryArticles.ArticleMlfb;
                }
                RaisePropertyChanged(() => SelectedSummaryArticles);
            }
        }

        public ObservableCollection<ArticleSummaryItemViewModel> SummaryArticles
        {
            // Created on first use and afterwards only cleared, never replaced, so bindings keep
            // the same collection instance.
            get { return _summaryArticles ?? (_summaryArticles = new ObservableCollection<ArticleSummaryItemViewModel>()); }
        }
        #endregion

        #region Methods
        public override void Refresh()
        {
            OnArticleCountChanged(0, 0);
        }

        public override void Reset()
        {
            if (_articleSelectorModel != null)
            {
                // Unsubscribes from all three events before the model reference is dropped, so the
                // old model no longer calls into this instance.
                _articleSelectorModel.MetaInfos.LocalAppComponent.CultureChanged -= OnCultureChanged;
                _articleSelectorModel.ArticleCountInIdentifiableChanged -= OnArticleCountChanged;
                _articleSelectorModel.CurrentArticleChanged -= OnCurrentArticleChanged;
            }

            _articleSelectorModel = null;
            ResetSummaryArticles();
        }

        private void CreateDeviceSummaryItems()
        {
            Device currentDevice = _articleSelectorModel.CurrentDevice;            
            var allArticlesOfDevice = DeviceHelper.GetArticles<Article>(_articleSelectorModel.MetaInfos.SolutionGraph, currentDevice, false).ToList();
            if (!allArticlesOfDevice.Any())
            {
                return;
            }

            // Rows follow the order in which each article number first appears. For example,
            // articles with numbers A, A, B give two rows: A with two articles and B with one.
            foreach (var articles in allArticlesOfDevice.GroupBy(article => article.Mlfb))
            {
                Article article = articles.FirstOrDefault();
                if (null == article)
                {
                    // Returns from the whole method, so rows added before this point stay and
                    // later groups are skipped.
                    _articleSelectorModel.MetaInfos.Logger.Warning("Wrong number of elements", this);
                    return;
                }
                // The row receives a deferred projection over the group, so its count is
                // recalculated from the group each time it is read.
                var summaryItem = new ArticleSummaryItemViewModel(_articleSelectorModel, article.Mlfb, articles.Select(item => item), currentDevice);
                SummaryArticles.Add(summaryItem);
            }
        }

        /// <summary>
        /// Both counts are ignored; every notification causes a full rebuild from the solution
        /// graph.
        /// </summary>
        private void OnArticleCountChanged(int oldcount, int newcount)
        {
            ResetSummaryArticles();
            CreateDeviceSummaryItems();
        }

        private void OnCultureChanged(CultureInfo cultureInfo)
        {
            foreach (var summaryItem in SummaryArticles)
            {
                summaryItem.RefreshByCulturChanged();
            }
        }

        /// <summary>
        /// A null item is ignored. The selection only changes when the article number differs from
        /// the selected row's. If no row matches, the selection becomes null, and the setter does
        /// not write that null to the model.
        /// </summary>
        private void OnCurrentArticleChanged(CatalogItem catalogItem)
        {
            if (null == catalogItem)
            {
                return;
            }
            if (SelectedSummaryArticles == null || (catalogItem.Mlfb != SelectedSummaryArticles.ArticleMlfb))
            {
                SelectedSummaryArticles = SummaryArticles.FirstOrDefault(item => item.ArticleMlfb == catalogItem.Mlfb);
            }
        }

        /// <summary>
        /// Each row is Reset before the collection is cleared, so removed rows drop their model and
        /// article references.
        /// </summary>
        private void ResetSummaryArticles()
        {
            foreach (ArticleSummaryItemViewModel a in SummaryArticles)
            {
                a.Reset();
            }
            SummaryArticles.Clear();
        }
        #endregion
    }
}
