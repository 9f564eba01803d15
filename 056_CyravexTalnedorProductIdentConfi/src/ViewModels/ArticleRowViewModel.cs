/*
 * A row of an article list that holds an article count option and an article MLFB option. It also
 * offers a localized Description of the selected article, fetched from the product service.
 */
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    public class ArticleRowViewModel : ListElementViewModel
    {
        private readonly IProductService _productService;
        public ArticleRowViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel,
        IProductService productService)
            : base(core, listElementModel)
        {
            _productService = productService;
        }

        [UserSelectionIntegerOption("ArticleCount", displayType: NumberOptionDisplayTypes.Textbox)]
        public NumberOptionViewModel ArticleCountOption { get; set; }

        [UserSelectionTextOption("ArticleMlfb", displayType: OptionStringDisplayTypes.Mlfb | OptionStringDisplayTypes.ImageUrl)]
        public TextOptionViewModel ArticleMlfbOption { get; set; }

        #region Properties

        /// <summary>
        /// Computed on every read. The raw property "DescriptionInIdentConfigurator" of the
        /// selected MLFB serves only as a presence test, and the result is null when that property
        /// is null. Otherwise the text comes from a second lookup of the same property in the
        /// core's current culture.
        /// </summary>
        public string Description
        {
            get
            {
                var value =
                    _productService.GetArticlePropertyValue(ArticleMlfbOption.SelectedValue,
                    "DescriptionInIdentConfigurator");

                if (value.IsNull)
                    return null;
                return _productService.GetDescription(ArticleMlfbOption.SelectedValue, Core.LocaleAppComponent.CurrentCulture, "DescriptionInIdentConfigurator");
            }
        }

        #endregion
    }
}
