/*
 * Row view model for an ordered article. It pairs the article number option, shown as link text,
 * with a yes/no option for whether the article is ordered, and derives a localized description
 * through the product service.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class OrderedArticleRowViewModel : ListElementViewModel
    {
        private readonly IProductService _productService;
        public OrderedArticleRowViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel, IProductService productService) : base(core, listElementModel)
        {
            _productService = productService;
        }

        [UserSelectionTextOption("ArticleMlfb", OptionStringDisplayTypes.LinkText)]
        public TextOptionViewModel ArticleMlfbOption { get; set; }

        /// <summary>
        /// Yields null when the article has no DescriptionInIdentConfigurator property value.
        /// Otherwise it returns that description in the current culture, looked up again on every
        /// read.
        /// </summary>
        public string Description
        {
            get
            {
                if (_productService.GetArticlePropertyValue(ArticleMlfbOption.SelectedValue, "DescriptionInIdentConfigurator").IsNull)
                    return null;
                return _productService.GetDescription(ArticleMlfbOption.SelectedValue, Core.LocaleAppComponent.CurrentCulture, "DescriptionInIdentConfigurator");
            }
        }

        [UserSelectionBoolOption("ArticleOrdered")]
        public YesNoOptionViewModel ArticleOrderedOption { get; set; }
    }
}
