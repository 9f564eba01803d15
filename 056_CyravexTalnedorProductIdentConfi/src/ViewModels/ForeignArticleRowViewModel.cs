/*
 * Row view model for list elements whose three rich text options carry a description, an image and
 * a text, named by the foreign article option ids. It adds no logic; the constructor only hands
 * the core and the list element model to the base class.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class ForeignArticleRowViewModel : ListElementViewModel
    {
        public ForeignArticleRowViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel) : base(core, listElementModel)
        {
        }

        [UserSelectionTextOption("ForeignArticleDescriptionId", OptionStringDisplayTypes.RichText)]
        public TextOptionViewModel ArticleDescriptionOption { get; set; }

        [UserSelectionTextOption("ForeignArticleImageId", OptionStringDisplayTypes.RichText)]
        public TextOptionViewModel ArticleImageOption { get; set; }

        [UserSelectionTextOption("ForeignArticleTextId", OptionStringDisplayTypes.RichText)]
        public TextOptionViewModel ArticleTextOption { get; set; }

    }
}
