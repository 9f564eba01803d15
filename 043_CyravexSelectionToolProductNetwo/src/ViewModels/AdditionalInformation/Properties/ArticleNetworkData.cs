/*
 * Holds an article's network-related values for editing. Load and peak current are entered as
 * text. When the matching editable flag is set, the text is parsed with the locale component's
 * current culture and written to the article's "CurrentConsumption" or "CurrentConsumptionMax"
 * property through Dc24VoltNetworkHelper. Both setters share IsValueCorrect, so it reflects
 * whichever value was set last. The remaining properties are plain data without change
 * notification.
 */
using System.Globalization;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{
    internal class ArticleNetworkData : ViewModelBase
    {
        private readonly ILocaleAppComponent _localeAppComponent;
        private string _loadCurrent;
        private string _peakCurrent;


        public ArticleNetworkData(ILocaleAppComponent localeAppComponent)
        {
            _localeAppComponent = localeAppComponent;
        }


        public Article Article { get; set; }

        public bool IsConsumptionEditable { get; set; }

        public bool IsConsumptionMaxEditable { get; set; }

        public bool IsValueCorrect { get; set; }

        public string LoadCurrent
        {
            get { return _loadCurrent; }
            set
            {
                // An unchanged value returns early, with no notification and no write to the
                // article.
                if (_loadCurrent == value)
                {
                    return;
                }

                _loadCurrent = value;
                RaisePropertyChanged(() => LoadCurrent);

                // When the value is not editable, the text still updates and notifies, but the
                // article is left alone and IsValueCorrect keeps its previous value.
                if (!IsConsumptionEditable)
                {
                    return;
                }

                // Blank or whitespace input removes the property from the article and marks the
                // value incorrect.
                if (string.IsNullOrWhiteSpace(value))
                {
                    Article.RemoveProperty("CurrentConsumption");
                    IsValueCorrect = false;
                }
                else
                {
                    double loadCurrent;
                    // NumberStyles.Any also accepts group separators, currency symbols and
                    // exponents. With a culture that uses a comma as the decimal mark, "1,5"
                    // parses to 1.5. NaN is rejected separately because the culture's NaN symbol
                    // parses successfully.
                    IsValueCorrect = double.TryParse(value, NumberStyles.Any, _localeAppComponent.CurrentCulture, out loadCurrent) && !double.IsNaN(loadCurrent);

                    // When parsing fails, the article keeps its previous value, and only
                    // IsValueCorrect changes.
                    if (Article != null && IsValueCorrect)
                    {
                        Dc24VoltNetworkHelper.ChangeArticleProperty(Article, "CurrentConsumption", loadCurrent);
                    }
                }

                // IsValueCorrect is an auto-property, so its change is announced here by hand once
                // per edit.
                RaisePropertyChanged(() => IsValueCorrect);
            }
        }

        public string Mlfb { get; set; }

        public string NetworkName { get; set; }

        public string PeakCurrent
        {
            get { return _peakCurrent; }
            set
            {
                if (_peakCurrent == value)
                {
                    return;
                }

                _peakCurrent = value;
                RaisePropertyChanged(() => PeakCurrent);

                // Follows the same rules as LoadCurrent, but is governed by
                // IsConsumptionMaxEditable and writes "CurrentConsumptionMax".
                if (!IsConsumptionMaxEditable)
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(value))
                {
                    Article.RemoveProperty("CurrentConsumptionMax");
                    IsValueCorrect = false;
                }
                else
                {
                    double peakCurrent;

                    IsValueCorrect = double.TryParse(value, NumberStyles.Any, _localeAppComponent.CurrentCulture, out peakCurrent) && !double.IsNaN(peakCurrent);

                    if (Article != null && IsValueCorrect)
                    {
                        Dc24VoltNetworkHelper.ChangeArticleProperty(Article,"CurrentConsumptionMax", peakCurrent);
                    }
                }

                RaisePropertyChanged(() => IsValueCorrect);
            }
        }

        public string PowerSupplyName { get; set; }
    }
}
