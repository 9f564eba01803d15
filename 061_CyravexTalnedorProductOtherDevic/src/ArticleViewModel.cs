/*
 * Wraps one Article for editing, mapping its order number (Mlfb), name, maker and proposed order
 * quantity to bindable properties. Name, maker and known-article status are not stored here; each
 * getter asks the product service about the current Mlfb. That is why the Mlfb setter raises
 * change notifications for all of them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.OtherDeviceConfigurator.ViewModels
{
    public class ArticleViewModel : ViewModelBase
    {
        private const string Siemens = "OtherDeviceConfigurator.Makers.Siemens";
        private const string Other = "OtherDeviceConfigurator.Makers.Other";

        /// <summary>
        /// Maps each maker text id to the name of its own constant, which is the value written into
        /// the article's Maker property.
        /// </summary>
        private static readonly IDictionary<string, string> TextIdToPropertyValueMapping = new Dictionary<string, string>
        {
            { Siemens, nameof(Siemens) },
            { Other, nameof(Other) }
        };
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly IProductService _productService;

        public ArticleViewModel(ILocaleAppComponent localeAppComponent, IProductService productService, Article article)
        {
            _localeAppComponent = localeAppComponent;
            _productService = productService;

            Article = article;
        }

        public Article Article { get; }

        public bool IsKnownArticle => _productService.IdIsArticle(Mlfb);

        public string Maker
        {
            // Derived from the ForeignProduct group membership of the current Mlfb, not from the
            // stored Maker property.
            get { return _productService.IsMemberOfArticleGroup(Mlfb, "ForeignProduct") ? Other : Siemens; }
            set
            {
                // Known articles keep the maker the service reports.
                if (IsKnownArticle)
                {
                    return;
                }

                if (value == Maker)
                {
                    return;
                }

                // Any value other than the two maker text ids throws KeyNotFoundException here.
                string maker = TextIdToPropertyValueMapping[value];
                Article.SetProperty("Maker", maker);
                RaisePropertyChanged(() => Maker);
            }
        }

        /// <summary>
        /// Builds a new collection on every read.
        /// </summary>
        public ObservableCollection<string> Makers => new ObservableCollection<string> { Siemens, Other };

        public string Mlfb
        {
            get { return Article.Mlfb; }
            set
            {
                // Null, empty and all-whitespace input is ignored, so the order number can never
                // be cleared from here.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                string mlfb = value.Trim();
                if (string.IsNullOrEmpty(mlfb))
                {
                    return;
                }

                if (Article.Mlfb == mlfb)
                {
                    return;
                }

                // For an id the service does not know as an article, the name is carried over when
                // the service has no text of its own for the new id (it returns the id itself or
                // nothing).
                if (!_productService.IdIsArticle(mlfb))
                {
                    string defaultName = _productService.GetArticleText(mlfb, _localeAppComponent.CurrentCulture);
                    if (defaultName == mlfb || string.IsNullOrEmpty(defaultName))
                    {
                        Article.NotificationEnabled = false;
                        // Name is still computed from the old Mlfb here, so this must run before
                        // Article.Mlfb is assigned. Notifications are turned off only around this
                        // write.
                        Article.SetProperty("ArticleText", Name);
                        Article.NotificationEnabled = true;
                    }
                }

                Article.Mlfb = mlfb;
                RaisePropertyChanged(() => Mlfb);
                // Name, Maker and IsKnownArticle all depend on Mlfb, so each is refreshed.
                RaisePropertyChanged(() => Name);
                RaisePropertyChanged(() => Maker);
                RaisePropertyChanged(() => IsKnownArticle);
            }
        }

        public string Name
        {
            get { return _productService.GetArticleText(Mlfb, _localeAppComponent.CurrentCulture); }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                string name = value.Trim();
                if (string.IsNullOrEmpty(name))
                {
                    return;
                }

                // The trimmed value is compared with the service's text, so re-entering the shown
                // name writes nothing.
                if (name == Name)
                {
                    return;
                }

                Article.SetProperty("ArticleText", name);
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Passes straight through to the article, raising a notification only on a real change.
        /// </summary>
        public int ProposedOrderQuantity
        {
            get { return Article.ProposedOrderQuantity; }
            set
            {
                if (value == Article.ProposedOrderQuantity)
                {
                    return;
                }

                Article.ProposedOrderQuantity = value;
                RaisePropertyChanged(() => ProposedOrderQuantity);
            }
        }
    }
}
