/*
 * Backs the selectivity page. Each option property carries an attribute that ties it to an entry
 * name in StructureNames.Selectivity, along with a display type where one is given. The class adds
 * no logic beyond this binding data and leans on the PageViewModel base for shared behaviour.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Configurator.ViewModels
{
    public class SelectivityPageViewModel : PageViewModel
    {
        public SelectivityPageViewModel(IUserSelectionConfiguratorCore core,
                                        UserSelectionConfiguratorComposition compositionModel,
                                        ServiceWrapper serviceWrapper)
            : base(core, compositionModel, "SitopAccessoryConfigurator",
                   @"/Product.SitopAccessoryConfigurator;component/Configurator/Views/Icons/")
        {
        }

        [UserSelectionBoolOption(StructureNames.Selectivity.CurrentDistribution)]
        public YesNoOptionViewModel CurrentDistributionOption { get; set; }

        /// <summary>
        /// This count uses the Textblock display type, while the yes/no distribution option above
        /// it passes no display type.
        /// </summary>
        [UserSelectionIntegerOption(StructureNames.Selectivity.CurrentDistributionCount,
                                    NumberOptionDisplayTypes.Textblock)]
        public NumberOptionViewModel CurrentDistributionCountOption { get; set; }

        /// <summary>
        /// Monitoring is shown as a group header, and Advice below uses the ResourceCatalog display
        /// type.
        /// </summary>
        [UserSelectionTextOption(StructureNames.Selectivity.Monitoring, OptionStringDisplayTypes.GroupHeader, false)]
        public TextOptionViewModel MonitoringOption { get; set; }

        [UserSelectionList(StructureNames.Selectivity.SelectivityModules)]
        public ObservableUserSelectionList SelectivityModules { get; set; }

        [UserSelectionTextOption(StructureNames.Selectivity.Advice, OptionStringDisplayTypes.ResourceCatalog, false)]
        public TextOptionViewModel AdviceOption { get; set; }
    }
}
