/*
 * Wraps a selection-tool Article for display. It resolves the article's description through a text
 * provider and exposes the article's EW and CW row text as newline-joined strings. When the
 * provider returns the Mlfb itself, a generic device text is used instead, with a separate key for
 * Accessory articles. Setting Description writes the text back into the article's ArticleText
 * property.
 */
using System;
using System.Linq.Expressions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Text;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.SitopConfigurator.ViewModels
{
    public class SitopArticleViewModel : ViewModelBase
    {
        public const string SitopDefaultText = "SitopConfigurator.SitopDeviceDescription";
        public const string DefaultTextExtension = ".Accessory";
        private string _description;
        private string _price;

        public SitopArticleViewModel(Article article, ITextProvider<string> textProvider)
        {
            Article = article;
            // A null lookup becomes an empty string, which matches only an empty Mlfb, so in most
            // cases a null result leaves the description empty rather than defaulted.
            var text = textProvider.GetText(Article.Mlfb) ?? string.Empty;
            Description = (text == Article.Mlfb) ? GetDefaultText(textProvider) : text;
            DefineEcRows(Article);
        }

        internal Article Article { get; private set; }

        public string CRows { get; private set; }

        public string Description
        {
            get { return _description; }
            set
            {
                // Repeated equal assignments return here, so they cause no write-back and no
                // change notification.
                if (_description == value) return;
                _description = value;
                UpdateArticleText();
                RaisePropertyChanged(() => Description);
            }
        }

        public string ERows { get; private set; }

        public string Mlfb
        {
            get { return null != Article ? Article.Mlfb : string.Empty; }
        }

        public string Price
        {
            get { return _price; }
            set
            {
                _price = value;
                RaisePropertyChanged(() => Price);
            }
        }

        private void DefineEcRows(Article article)
        {
            ERows = ArticleHelper.GetEcRowsAsRawText(article, Environment.NewLine, false, ArticleProperties.Values.RowTypes.EW);
            CRows = ArticleHelper.GetEcRowsAsRawText(article, Environment.NewLine, false, ArticleProperties.Values.RowTypes.CW);
            RaisePropertyChanged(() => ERows);
            RaisePropertyChanged(() => CRows);
        }

        /// <summary>
        /// Base disposal runs first, then the fields are cleared directly, which bypasses the
        /// Description write-back; afterwards Mlfb returns an empty string.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            Article = null;
            _price = null;
            _description = null;
            ERows = null;
            CRows = null;
        }

        private string GetDefaultText(ITextProvider<string> textProvider)
        {
            var lookupKey = SitopDefaultText;
            // Example: for an Accessory the key becomes
            // "SitopConfigurator.SitopDeviceDescription.Accessory"; for other articles the key is
            // used unchanged.
            if (Article is Accessory)
                lookupKey += DefaultTextExtension;
            return textProvider.GetText(lookupKey);
        }

        private void UpdateArticleText()
        {
            // Null or empty text is not written, so clearing Description keeps the article's
            // previous ArticleText.
            if(string.IsNullOrEmpty(_description))
                return;


            // Notifications are turned off around the write, so the article raises no change
            // events for this update.
            Article.NotificationEnabled = false;
            Article.SetProperty("ArticleText", _description, true);
            Article.NotificationEnabled = true;
        }
    }
}
