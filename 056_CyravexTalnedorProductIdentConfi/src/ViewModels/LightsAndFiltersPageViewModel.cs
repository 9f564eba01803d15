/*
 * Backs the lights and filters page, fetched from the core by the name LightsAndFiltersPage. It
 * only declares attributed options: combo boxes for external lights, their holder and cables,
 * filters and internal lights, plus a rich text option for a conflict between filter and external
 * lights. It has no computed properties and does not override option change handling, so all its
 * behaviour comes from the base class.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    public class LightsAndFiltersPageViewModel : IdentPageViewModel
    {

        public LightsAndFiltersPageViewModel(IUserSelectionConfiguratorCore core) : base(core, core.GetPage("LightsAndFiltersPage"), "CodeReaderConfigurator", "/Tst.Product.IdentConfigurator;component/Views/Icons/")
        {
        }

        [UserSelectionTextOption("ExternalLightsCables", OptionStringDisplayTypes.ComboBox)]
        public TextOptionViewModel ExternalLightsCablesOption { get; set; }

        [UserSelectionTextOption("ExternalLightsHolder", OptionStringDisplayTypes.ComboBox)]
        public TextOptionViewModel ExternalLightsHolderOption { get; set; }

        [UserSelectionTextOption("ExternalLights", OptionStringDisplayTypes.ComboBox)]
        public TextOptionViewModel ExternalLightsOption { get; set; }

        [UserSelectionTextOption("FilteLightsConflict", OptionStringDisplayTypes.RichText)]
        public TextOptionViewModel FilteExternalLightsConflictOption { get; set; }

        [UserSelectionTextOption("Filter", OptionStringDisplayTypes.ComboBox)]
        public TextOptionViewModel FiltersOption { get; set; }

        [UserSelectionTextOption("InternalLights", OptionStringDisplayTypes.ComboBox)]
        public TextOptionViewModel InternalLightsOption { get; set; }

    }
}
