/*
 * Represents one summary row: an article number together with the articles of one device that
 * carry it. ArticleCount totals their proposed order quantities. ArticleText is looked up through
 * the meta infos for the current culture and device. RefreshByCulturChanged re-raises all three
 * bindable values, and Reset drops every reference so those values fall back to 0 or null.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.Models;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.ViewModels
{
    public class ArticleSummaryItemViewModel : ViewModelBase
    {
        #region Fields

        private string _articleMlfb;

        private ArticleSelectorModel _articleSelectorModel;

        private IEnumerable<Article> _articles;

        private Device _device;

        #endregion

        #region Constructors and Destructors

        public ArticleSummaryItemViewModel(ArticleSelectorModel articleSelectorModel, string mlfb, IEnumerable<Article> articles, Device device)
        {
            _articleSelectorModel = articleSelectorModel;
            _articles = articles;
            _device = device;
            ArticleMlfb = mlfb;
        }

        #endregion

        #region Public and internal Properties

        /// <summary>
        /// Recomputed on every read. For example, articles with quantities 2 and 3 give 5; null or
        /// no articles give 0.
        /// </summary>
        public int ArticleCount
        {
            get
            {
                if (_articles == null || !_articles.Any())
                {
                    return 0;
                }
                return _articles.Sum(article => article.ProposedOrderQuantity);
            }
        }
        public string ArticleMlfb
        {
            get { return _articleMlfb; }
            set
            {
                _articleMlfb = value;
                RaisePropertyChanged(() => ArticleMlfb);
            }
        }

        public string ArticleText
        {
            get
            {
                // After Reset, both the article number and the model are null, so this returns
                // null.
                if (string.IsNullOrEmpty(ArticleMlfb) || _articleSelectorModel == null)
                {
                    return null;
                }

                return _articleSelectorModel.MetaInfos.GetArticleText(ArticleMlfb, _articleSelectorModel.MetaInfos.LocalAppComponent.CurrentCulture, _device);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Used when the culture changes. It raises all three properties, although only the text
        /// depends on culture.
        /// </summary>
        public void RefreshByCulturChanged()
        {
            RaisePropertyChanged(() => ArticleCount);
            RaisePropertyChanged(() => ArticleMlfb);
            RaisePropertyChanged(() => ArticleText);
        }
        /// <summary>
        /// Clears references without raising property changes, so bound views keep their last
        /// values until they read again.
        /// </summary>
        public override void Reset()
        {
            _articleSelectorModel = null;
            _articleMlfb = null;
            _articles = null;
            _device = null;
        }
        #endregion
    }
}
