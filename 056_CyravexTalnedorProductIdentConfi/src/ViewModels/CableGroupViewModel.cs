/*
 * Groups the cable choices of a composition: text options for cable articles and notes, a yes/no
 * option for preassembled cables, and list options of two kinds. Lists tagged
 * IdentArticleListOption are ArticleListViewModel instances. Lists tagged ForeignArticleListOption
 * are ForeignArticleListViewModel instances, each holding one foreign list. The class adds no
 * behaviour of its own; Refresh and Reset come from CompositionViewModel, and none of the
 * properties is assigned here.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    public class CableGroupViewModel : CompositionViewModel
    {
        public CableGroupViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel)
            : base(core, compositionModel)
        {
        }

        [UserSelectionTextOption("AdaptingCables",
            displayType: OptionStringDisplayTypes.Mlfb)]
        public TextOptionViewModel AdaptingCablesOption { get; set; }

        [ForeignArticleListOption("ForeignCableAccessoryRows")]
        public ForeignArticleListViewModel ForeignCableAccessoriesOption { get; set; }

        /// <summary>
        /// The attribute key "CableAccessorys" is not the property name, so renaming the property
        /// leaves the key as it is.
        /// </summary>
        [IdentArticleListOption("CableAccessorys")]
        public ArticleListViewModel CableAccessoriesOption { get; set; }

        /// <summary>
        /// Keyed "CableChooserInformation" and shown as a description text rather than as an MLFB.
        /// </summary>
        [UserSelectionTextOption("CableChooserInformation",
            displayType: OptionStringDisplayTypes.Description)]
        public TextOptionViewModel CableInformationOption { get; set; }

        [ForeignArticleListOption("ForeignExtensionCableRows")]
        public ForeignArticleListViewModel ForeignExtensionCablesOption { get; set; }

        [UserSelectionTextOption("ExtensionCables",
            displayType: OptionStringDisplayTypes.Mlfb)]
        public TextOptionViewModel ExtensionCablesOption { get; set; }

        [UserSelectionTextOption("NoCablesInformation",
            displayType: OptionStringDisplayTypes.Description)]
        public TextOptionViewModel NoCablesInformationOption { get; set; }

        [UserSelectionTextOption("NoCablesText",
            displayType: OptionStringDisplayTypes.Description)]
        public TextOptionViewModel NoCablesTextOption { get; set; }

        [ForeignArticleListOption("ForeignPlugRows")]
        public ForeignArticleListViewModel ForeignPlugsOption { get; set; }

        /// <summary>
        /// Keyed "OrderedPlugRows". Its foreign counterpart is ForeignPlugsOption, keyed
        /// "ForeignPlugRows".
        /// </summary>
        [IdentArticleListOption("OrderedPlugRows")]
        public ArticleListViewModel PlugsOption { get; set; }

        [ForeignArticleListOption("ForeignPreassembledCableRows")]
        public ForeignArticleListViewModel ForeignPreassembledCablesOption { get; set; }

        [UserSelectionTextOption("PreassembledCables",
            displayType: OptionStringDisplayTypes.Mlfb)]
        public TextOptionViewModel PreassembledCablesOption { get; set; }

        [ForeignArticleListOption("ForeignUnassembledCableRows")]
        public ForeignArticleListViewModel ForeignUnassembledCablesOption { get; set; }

        [UserSelectionTextOption("UnassembledCables",
            displayType: OptionStringDisplayTypes.Mlfb)]
        public TextOptionViewModel UnassembledCablesOption { get; set; }

        /// <summary>
        /// A yes/no option, unlike the text and list options around it. The preassembled and the
        /// unassembled cables each have their own text option and foreign list option beside it.
        /// </summary>
        [UserSelectionBoolOption("UsePreassembledCable")]
        public YesNoOptionViewModel UsePreassembledCableOption { get; set; }
    }
}
