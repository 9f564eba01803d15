/*
 * Backs the communication page. Attributed properties expose text, count, article list and cable
 * group options for modules, connection blocks, connectors, connection types and cables, and two
 * computed properties derive view state from them. ShowIdentCommunication depends on the device
 * type of the service wrapper's current device. CommunicationModuleImageName is recomputed after
 * each option change from the chosen communication module.
 */
using System.ComponentModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    public class CommunicationPageViewModel : IdentPageViewModel
    {
        /// <summary>
        /// Gives access to the current device, whose type id decides ShowIdentCommunication.
        /// </summary>
        private readonly ServiceWrapper _serviceWrapper;
        /// <summary>
        /// Cached image name; null while no module is shown or chosen.
        /// </summary>
        private string _communicationModuleImageName;

        /// <summary>
        /// Fetches its page from the core by the name CommunicationPage.
        /// </summary>
        public CommunicationPageViewModel(IUserSelectionConfiguratorCore core, ServiceWrapper serviceWrapper) : base(core, core.GetPage("CommunicationPage"), "RfidConfigurator", "/Tst.Product.IdentConfigurator;component/Views/Icons/")
        {
            _serviceWrapper = serviceWrapper;
        }

        [IdentCableGroupOption("CommunicationCableGroup")]
        public CableGroupViewModel CommunicationCableGroup { get; set; }

        [IdentArticleListOption("CommunicationModuleAccessoryRows")]
        public ArticleListViewModel CommunicationModuleAccessoryList { get; set; }

        [UserSelectionIntegerOption("CommunicationModuleCount", NumberOptionDisplayTypes.Slider)]
        public NumberOptionViewModel CommunicationModuleCountOption { get; set; }

        /// <summary>
        /// The setter raises a change notification only when the name actually differs, so repeated
        /// option changes that keep the same module do not notify the view again.
        /// </summary>
        public string CommunicationModuleImageName
        {
            get { return _communicationModuleImageName; }
            private set
            {
                if (value == _communicationModuleImageName) 
                    return;
                _communicationModuleImageName = value;
                RaisePropertyChanged(() => CommunicationModuleImageName);
            }
        }

        [UserSelectionTextOption("CommunicationModuleMlfb", OptionStringDisplayTypes.ComboBox)]
        public TextOptionViewModel CommunicationModuleMlfbOption { get; set; }

        [UserSelectionTextOption("ConnectionBlockMlfb")]
        public TextOptionViewModel ConnectionBlockMlfbOption { get; set; }

        [UserSelectionTextOption("ConnectionType", OptionStringDisplayTypes.Image)]
        public TextOptionViewModel ConnectionTypeOption { get; set; }

        [UserSelectionTextOption("ReaderCommunicationType", OptionStringDisplayTypes.Radio)]
        public TextOptionViewModel ReaderCommunicationTypeOption { get; set; }

        [UserSelectionTextOption("FrontConnectorMlfb")]
        public TextOptionViewModel FrontConnectorMlfbOption { get; set; }

        [IdentCableGroupOption("HybridCableGroup")]
        public CableGroupViewModel HybridCableGroup { get; set; }

        [UserSelectionTextOption("IdentCommunicationDevice", OptionStringDisplayTypes.ComboBox)]
        public TextOptionViewModel IdentCommunicationDevice { get; set; }

        [UserSelectionTextOption("InfoTexts", OptionStringDisplayTypes.PlainText)]
        public TextOptionViewModel InfoTextsOption { get; set; }

        [UserSelectionTextOption("IoLinkPort", OptionStringDisplayTypes.Image)]
        public TextOptionViewModel IoLinkPortOption { get; set; }

        [IdentCableGroupOption("NonModuleCableGroup")]
        public CableGroupViewModel NonModuleCableGroup { get; set; }

        [UserSelectionTextOption("NonModuleConnection", OptionStringDisplayTypes.Radio)]
        public TextOptionViewModel NonModuleConnectionOption { get; set; }

        [IdentCableGroupOption("PowerCableGroup")]
        public CableGroupViewModel PowerCableGroup { get; set; }

        /// <summary>
        /// True only for the device type ids RfidSystems, CodeReadingSystems and HandheldSystems.
        /// It is read afresh on each access, and no change notification is raised for it here.
        /// </summary>
        public bool ShowIdentCommunication { get { return _serviceWrapper.CurrentDevice.DeviceTypeId == "RfidSystems" || _serviceWrapper.CurrentDevice.DeviceTypeId == "CodeReadingSystems" || _serviceWrapper.CurrentDevice.DeviceTypeId == "HandheldSystems"; } }

        /// <summary>
        /// After the base handling, the image name becomes the prefix
        /// CodeReaderConfigurator.ConnectionGraphic. followed by the selected module article
        /// number. For example, a selection X gives CodeReaderConfigurator.ConnectionGraphic.X,
        /// while a hidden or empty module option sets it to null.
        /// </summary>
        protected override void OnOptionChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnOptionChanged(sender, e);
            if (CommunicationModuleMlfbOption.ShowOption && CommunicationModuleMlfbOption.HasValue)
                CommunicationModuleImageName = "CodeReaderConfigurator.ConnectionGraphic." + CommunicationModuleMlfbOption.SelectedValue;
            else
                CommunicationModuleImageName = null;
        }
    }
}
