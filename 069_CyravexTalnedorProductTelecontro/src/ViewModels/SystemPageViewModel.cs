/*
 * Backs the "System" page by binding its controller, network type, protocol, redundancy and
 * antenna-cable options to the model. It also derives two extra description texts from the
 * selected values through constant maps and program texts. Both are raised again after every
 * option change, so the view re-reads them.
 */
using System.ComponentModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Core;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels
{
    public class SystemPageViewModel : PageViewModel
    {
        #region Private fields

        private readonly ServiceWrapper _serviceWrapper;

        #endregion

        #region Constructors

        public SystemPageViewModel(IUserSelectionConfiguratorCore core, ServiceWrapper serviceWrapper)
            : base(core, core.GetPage("System"), "TelecontrolConfigurator", null)
        {
            _serviceWrapper = serviceWrapper;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Empty when no network type is selected or the selected value has no entry in the
        /// mapping. Otherwise it returns the mapped program text.
        /// </summary>
        public string AdditionalNetworkTypeDescription
        {
            get
            {
                if (!NetworkTypeOption.HasValue)
                    {return string.Empty;}

                string programText;
                if (!TelecontrolConstants.MappingNetworkTypeDescription.TryGetValue(NetworkTypeOption.SelectedValue, out programText))
                    {return string.Empty;}

                return _serviceWrapper.GetProgramText(programText);
            }
        }

        /// <summary>
        /// Empty without a protocol. For example, controller "CompactRtu" with any protocol returns
        /// the RTU web-based management text, and the protocol mapping is not consulted.
        /// </summary>
        public string AdditionalProtocolDescription
        {
            get
            {
                if (!ProtocolOption.HasValue)
                    {return string.Empty;}

                if (ControllerOption.HasValue && ControllerOption.SelectedValue == "CompactRtu")
                    {return _serviceWrapper.GetProgramText("TelecontrolConfigurator.RtuWebBasedManagement");}

                string programText;
                if (!TelecontrolConstants.MappingProtocolDescription.TryGetValue(ProtocolOption.SelectedValue, out programText))
                    {return string.Empty;}

                return _serviceWrapper.GetProgramText(programText);
            }
        }

        [UserSelectionList("AntennaCableProcessor")]
        public ObservableUserSelectionList AntennaCableOption { get; set; }

        [UserSelectionTextOption("Controller")]
        public TextOptionViewModel ControllerOption { get; set; }

        /// <summary>
        /// Shown with both its translation key and its translation, like the network type and
        /// protocol options.
        /// </summary>
        [UserSelectionTextOption("RedundantNetworkType",
            OptionStringDisplayTypes.ShowTranslationKeyAndTranslation)]
        public TextOptionViewModel NetworkTypeAdditionalOption { get; set; }

        [UserSelectionTextOption("NetworkType",
            OptionStringDisplayTypes.ShowTranslationKeyAndTranslation)]
        public TextOptionViewModel NetworkTypeOption { get; set; }

        [UserSelectionTextOption("Protocol", OptionStringDisplayTypes.ShowTranslationKeyAndTranslation)]
        public TextOptionViewModel ProtocolOption { get; set; }

        [UserSelectionBoolOption("Redundant")]
        public YesNoOptionViewModel RedundantOption { get; set; }

        #endregion

        #region Protected methods

        /// <summary>
        /// Runs the base handling first, then raises both derived texts, because any option, not
        /// only the ones they read, may change their inputs.
        /// </summary>
        protected override void OnOptionChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnOptionChanged(sender, e);
            RaisePropertyChanged(() => AdditionalNetworkTypeDescription);
            RaisePropertyChanged(() => AdditionalProtocolDescription);
        }

        #endregion
    }
}
