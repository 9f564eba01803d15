using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
    /// <summary>
    /// One accessory row: the order number and the count of an element of an accessory list.
    /// </summary>
    public class ArticleRowViewModel : IwlanListElementViewModelBase
    {
        public ArticleRowViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
            : base(core, listElementModel)
        {
        }

        [UserSelectionIntegerOption("Count", NumberOptionDisplayTypes.Textbox)]
        public NumberOptionViewModel ArticleCountOption { get; set; }

        [UserSelectionTextOption("Mlfb", OptionStringDisplayTypes.Mlfb)]
        public TextOptionViewModel ArticleMlfbOption { get; set; }
    }
}
