/*
 * View model for one element of a list in the configurator. It exposes a text option, a nested
 * list and a yes/no option, each tied by its attribute to the key that attribute names. The
 * constructor adds nothing to the base class.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ViewModels
{
    public class CommunicationProcessorViewModel : ListElementViewModel
    {
        [UserSelectionTextOption("ExistingProcessorMlfb", OptionStringDisplayTypes.Off)]
        public TextOptionViewModel CommunicationProcessorMlfbOption { get; set; }

        [UserSelectionList("ProcessorSoftware")]
        public ObservableUserSelectionList ProcessorSoftwareOption { get; set; }

        [UserSelectionBoolOption("SoftwareStatus")]
        public YesNoOptionViewModel SoftwareStatusOption { get; set; }

        public CommunicationProcessorViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement model)
            : base(core, model)
        {

        }
    }
}
