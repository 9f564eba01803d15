/*
 * Builds the article chooser presenter from its meta infos. A null argument or one that fails
 * Validate becomes an ArticleChooserPresenterException with the same message, and a valid argument
 * yields a new CatalogItemChooserViewModel.
 */
using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser
{
    public class ArticleChooserPresenterFactory
    {
        private const string BaseErrorText = "Could not load ArticleChooserMetaInfos";

        public static IArticlesChooserPresenter GetSelectorPresenter(ArticleChooserMetaInfos metaInfos)
        {
            if (metaInfos == null)
            {
                // The null case carries an ArgumentNullException as inner exception, so callers
                // can tell it apart from a failed Validate, which carries none.
                throw new ArticleChooserPresenterException(BaseErrorText, new ArgumentNullException("metaInfos"));
            }

            if (!metaInfos.Validate())
            {
                throw new ArticleChooserPresenterException(BaseErrorText);
            }

            return new CatalogItemChooserViewModel(metaInfos);
        }
    }
}
