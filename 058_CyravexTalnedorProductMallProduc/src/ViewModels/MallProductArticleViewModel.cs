/*
 * Presents one mall article for display. The constructor looks up a localized description from the
 * product service, falls back to a helper when no text is found, and builds the article's E and C
 * rows as newline-joined text. Any new non-empty Description is written back into the article's
 * ArticleText property, which keeps the article and the view model in step. Dispose clears the
 * article and all cached texts.
 */
using System;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Talnedor.Product.MallProductsConfigurator.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.ViewModels
{
    public class MallProductArticleViewModel : ViewModelBase
    {
        private string _description;
        private string _price;

        public MallProductArticleViewModel(Article article, string deviceType, ITextProvider<string> textProvider, ILocaleAppComponent localeAppComponent)
        {
            // Article must be assigned before Description, because the Description setter writes
            // into Article.
            Article = article;
            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            Description = productService.GetArticleText(article.Mlfb, localeAppComponent.CurrentCulture, deviceType);
            // If the product service returns the order number itself, that counts as no text
            // found, and the text provider fallback is used instead.
            if (Description == article.Mlfb)
            {
                Description = MallProductsHelper.GetArticleText(this.Article.Mlfb, this.Article.Type, deviceType, textProvider);
            }

            DefineEcRows(Article);
        }

        internal Article Article
        {
            get; private set;
        }

        public string CRows
        {
            get; private set;
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                // An equal value returns early, so a repeated assignment neither writes back nor
                // notifies.
                if (_description == value)
                {
                    return;
                }
                _description = value;
                UpdateArticleText();
                RaisePropertyChanged(() => Description);
            }
        }

        public string ERows
        {
            get; private set;
        }

        public string GroupName
        {
            get;
            set;
        }

        public string Mlfb
        {
            // Yields an empty string once Dispose has cleared Article.
            get { return (null != this.Article) ? this.Article.Mlfb : string.Empty; }
        }

        public string Price
        {
            get
            {
                return _price;
            }
            set
            {
                _price = value;
                RaisePropertyChanged(() => Price);
            }
        }

        private void DefineEcRows(Article article)
        {
            this.ERows = ArticleHelper.GetEcRowsAsRawText(article, Environment.NewLine, false, Business.SelectionTool.Model.ArticleProperties.Values.RowTypes.E);
            this.CRows = ArticleHelper.GetEcRowsAsRawText(article, Environment.NewLine, false, Business.SelectionTool.Model.ArticleProperties.Values.RowTypes.C);

            // The row properties have private auto setters that do not notify, so both changes are
            // announced here.
            RaisePropertyChanged(() => this.ERows);
            RaisePropertyChanged(() => this.CRows);
        }

        public override void Dispose()
        {
            base.Dispose();
            this.Article = null;
            _price = null;
            _description = null;
            this.ERows = null;
            this.CRows = null;
        }

        private void UpdateArticleText()
        {
            // Null or empty text is never written, so the article keeps its previous ArticleText.
            if (String.IsNullOrEmpty(_description))
            {
                return;
            }
            // Notifications are switched off around the write so that setting ArticleText raises
            // no change event from the article, then switched back on.
            Article.NotificationEnabled = false;
            Article.SetProperty("ArticleText", _description, true);
            Article.NotificationEnabled = true;
        }
    }
}
