using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector
{
    /// <summary>
    /// Creates the presenter of the article selector.
    /// </summary>
    public class ArticleSelectorPresenterFactory
    {
        /// <summary>
        /// Returns a new article selector presenter for the given meta infos.
        /// </summary>
        public static IArticleSelectorPresenter GetArticleSelectorPresenter(ArticleSelectorMetaInfos metaInfos)
        {
            return new ArticleSelectorViewModel(metaInfos);
        }
    }
}
