/*
 * Describes the accessory page of the code reader configurator. The constructor looks up the page
 * model in the core by the name "AccessoryPage" and hands it to IdentPageViewModel, together with
 * the configurator name and the icon path. The rest of the class is option properties, each tagged
 * with an attribute whose string names its model element. This class never assigns them, so their
 * values come from outside through the public setters.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    public class AccessoryPageViewModel : IdentPageViewModel
    {
        public AccessoryPageViewModel(IUserSelectionConfiguratorCore core)
            : base(core, core.GetPage("AccessoryPage"), "CodeReaderConfigurator","/Talnedor.Product.IdentConfigurator;component/Views/Icons/")
        {
        }

        [IdentArticleListOption("CableRows")]
        public ArticleListViewModel CableList { get; set; }

        [IdentArticleListOption("DiDoCableRows")]
        public ArticleListViewModel DiDoCableList { get; set; }

        /// <summary>
        /// This option is shown with the Description display type, while the two lens cover options
        /// below use Mlfb. Its attribute key "FiltersLensCoverConflict" is not the property name.
        /// </summary>
        [UserSelectionTextOption("FiltersLensCoverConflict",
            displayType: OptionStringDisplayTypes.Description)]
        public TextOptionViewModel FilteLensCoverConflictOption { get; set; }

        [IdentArticleListOption("GeneralAccessoryRows")]
        public ArticleListViewModel GeneralAccessoryList { get; set; }

        [IdentArticleListOption("LensAccessoryRows")]
        public ArticleListViewModel LensAccessoryList { get; set; }

        [UserSelectionTextOption("LensCoverExtender", displayType: OptionStringDisplayTypes.Mlfb)]
        public TextOptionViewModel LensCoverExtenderOption { get; set; }

        [UserSelectionTextOption("LensCover", displayType: OptionStringDisplayTypes.Mlfb)]
        public TextOptionViewModel LensCoverOption { get; set; }

        [IdentArticleListOption("MountingRows")]
        public ArticleListViewModel MountingList { get; set; }

        [IdentArticleListOption("PowerSupplyRows")]
        public ArticleListViewModel PowerSupplyList { get; set; }

        [IdentArticleListOption("WebInterfaceCableRows")]
        public ArticleListViewModel WebInterfaceCableList { get; set; }
    }
}
