/*
 * Holds the article shown in a configurator details area and derives its property list and
 * localized text from it. Refresh(object) switches the article only when it is given one, then
 * runs the base Refresh. A culture change re-raises Text so the text is fetched again in the new
 * culture. Dispose drops the article and core references after the base disposal.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator
{
    /// <summary>
    /// Details area showing one article: its order number, text and properties.
    /// </summary>
    public class ArticlePropertiesViewModel : DetailsViewModelBase
    {
        public const string SubAppModuleId = "MDC.DD.ArticleProperties";

        private Article _article;
        private ConfiguratorCore _core;

        public ArticlePropertiesViewModel(ConfiguratorCore core) : base(SubAppModuleId)
        {
            _core = core;

            RegistEvents();
        }

        /// <summary>
        /// The article shown; null until an article is handed to <see cref="Refresh(object)"/>.
        /// </summary>
        public Article Article
        {
            get { return _article; }
            // Properties and Text are raised together with Article because both are computed from
            // the article on every get.
            private set
            {
                _article = value;
                RaisePropertyChanged(() => Article);
                RaisePropertyChanged(() => Properties);
                RaisePropertyChanged(() => Text);
            }
        }

        public IEnumerable<KeyValuePair<string, object>> Properties
        {
            // ToList builds a new list on every read.
            get { return Article == null ? Enumerable.Empty<KeyValuePair<string, object>>() : Article.GetProperties().ToList(); }
        }

        public string Text
        {
            // The text is looked up by Mlfb in the current culture each time it is read, with no
            // caching.
            get { return Article == null ? string.Empty : ServiceHelper.ProductService.GetArticleText(Article.Mlfb, ServiceHelper.CultureService.CurrentCulture); }
        }

        public override void Dispose()
        {
            base.Dispose();
            _article = null;
            _core = null;
        }

        internal override void OnLocalCultureChanged(CultureInfo currentCultur)
        {
            base.OnLocalCultureChanged(currentCultur);
            RaisePropertyChanged(() => Text);
        }

        /// <summary>
        /// An article is shown; anything else leaves the shown article as it is.
        /// </summary>
        public override void Refresh(object additionalInfos)
        {
            var article = additionalInfos as Article;
            if (article != null)
            {
                Article = article;
            }

            Refresh();
        }
    }
}
