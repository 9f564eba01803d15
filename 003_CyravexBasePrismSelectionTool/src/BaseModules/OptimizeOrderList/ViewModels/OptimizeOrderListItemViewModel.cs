/*
 * Represents one proposed article replacement in the optimization list: the original article
 * number, the number that would replace it, whether the user has it ticked, and a localized
 * description. Setters raise property change notifications so a bound view stays current, and the
 * description is built on every read from the product service in the current culture.
 */
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Windows.Prism;
using System;
using System.Globalization;
using System.Linq.Expressions;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList.ViewModels
{
    internal class OptimizeOrderListItemViewModel : ViewModelBase
    {
        private const string OptimizationTextId = "OptimizeOrderList.Item.OptimizeText";
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly IProductService _productService;
        private bool _isChecked;
        private string _optimizationMlfb;
        private string _originalMlfb;

        public OptimizeOrderListItemViewModel(ILocaleAppComponent localeAppComponent, IProductService productService)
        {
            _localeAppComponent = localeAppComponent;
            _productService = productService;

            // New proposals start ticked, so every optimization that is found gets applied unless
            // the user clears it.
            _isChecked = true;
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Notification is raised only on a real change, whereas the other setters raise it
                // on every assignment.
                if (_isChecked.Equals(value))
                    return;

                _isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }

        public string OptimizationMlfb
        {
            get { return _optimizationMlfb; }
            set
            {
                _optimizationMlfb = value;
                RaisePropertyChanged(() => OptimizationMlfb);
            }
        }

        public string OptimizationText
        {
            get
            {
                // The template is looked up by a fixed text id and the article text by the
                // original article number, both in the current culture.
                CultureInfo currentCulture = _localeAppComponent.CurrentCulture;
                string optimizationText = _productService.GetArticleText(OptimizationTextId, currentCulture, null);
                string articleText = _productService.GetArticleText(OriginalMlfb, currentCulture, null);

                // If the original article has no text, the description is null; otherwise the
                // article text is inserted into the template by string.Format.
                return articleText == null ? null : string.Format(optimizationText, articleText);
            }
        }

        public string OriginalMlfb
        {
            get { return _originalMlfb; }
            set
            {
                _originalMlfb = value;
                RaisePropertyChanged(() => OriginalMlfb);
            }
        }
    }
}
