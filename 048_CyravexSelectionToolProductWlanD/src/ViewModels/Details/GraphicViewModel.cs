/*
 * Builds five child view models for the two participants, the two antennas and the link stretch,
 * gives each its own option group from the page model, and drives them as one unit. Refresh
 * refreshes every child, clears the header text and then subscribes to the core's ModelChanged
 * event. Reset unsubscribes first, then resets the children and finally the base. While
 * subscribed, each model change re-evaluates whether the assume-current-configuration command may
 * run. The command toggles a boolean option taken from the model while the second antenna view
 * model has its option-changed suppression flag set.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Details
{
    public class GraphicViewModel : PageViewModel
    {
        #region Variables

        private string _headerInfotext;
        private PropertiesAntennaViewModel _propertiesAntenna1ViewModel;
        private PropertiesAntennaViewModel _propertiesAntenna2ViewModel;
        private PropertiesParticipantViewModel _propertiesParticipant1ViewModel;
        private PropertiesParticipantViewModel _propertiesParticipant2ViewModel;
        private PropertiesStretchViewModel _propertiesStretchViewModel;

        #endregion


        #region Constructor

        public GraphicViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel, IProductService productService, Dictionary<string, List<RadioLicenceObject>> radioLicences)
            : base(core, pageModel, "WlanDistanceConfigurator", "/Product.WlanDistanceConfigurator;component/Views/Icons/")
        {
            // The ids "0" and "1" must stay paired with "DevicePage1" and "DevicePage2", because
            // the participant view model maps "0" to DevicePage1 and any other id to DevicePage2
            // when it looks up its completion status.
            PropertiesParticipant1ViewModel = new PropertiesParticipantViewModel("0", Core, GetOptionGroup("DevicePage1"), productService, radioLicences);
            PropertiesParticipant2ViewModel = new PropertiesParticipantViewModel("1", Core, GetOptionGroup("DevicePage2"), productService, radioLicences);
            PropertiesAntenna1ViewModel = new PropertiesAntennaViewModel("0", Core, GetOptionGroup("AntennaPage1"), productService, radioLicences);
            PropertiesAntenna2ViewModel = new PropertiesAntennaViewModel("1", Core, GetOptionGroup("AntennaPage2"), productService, radioLicences);
            // Unlike the other children, the stretch view model gets neither the product service
            // nor the radio licences.
            PropertiesStretchViewModel = new PropertiesStretchViewModel(Core, GetOptionGroup("WlanStretchPage"));
            // Prism queries the can-execute delegate again only when RaiseCanExecuteChanged is
            // called, which happens in OnModelChanged.
            AssumeCurrentConfigurationCommand = new DelegateCommand(OnAssumeCurrentConfigurationExecute, OnAssumeCurrentConfigurationCanExecute);
        }

        #endregion


        #region Properties

        public DelegateCommand AssumeCurrentConfigurationCommand { get; }

        public string HeaderInfotext
        {
            get { return _headerInfotext; }
            set
            {
                if (_headerInfotext == value) return;
                _headerInfotext = value;
                RaisePropertyChanged(() => HeaderInfotext);
            }
        }

        public PropertiesAntennaViewModel PropertiesAntenna1ViewModel
        {
            get { return _propertiesAntenna1ViewModel; }
            set
            {
                _propertiesAntenna1ViewModel = value;
                RaisePropertyChanged(() => PropertiesAntenna1ViewModel);
            }
        }

        public PropertiesAntennaViewModel PropertiesAntenna2ViewModel
        {
            get { return _propertiesAntenna2ViewModel; }
            set
            {
                _propertiesAntenna2ViewModel = value;
                RaisePropertyChanged(() => PropertiesAntenna2ViewModel);
            }
        }

        public PropertiesParticipantViewModel PropertiesParticipant1ViewModel
        {
            get { return _propertiesParticipant1ViewModel; }
            set
            {
                _propertiesParticipant1ViewModel = value;
                RaisePropertyChanged(() => PropertiesParticipant1ViewModel);
            }
        }

        public PropertiesParticipantViewModel PropertiesParticipant2ViewModel
        {
            get { return _propertiesParticipant2ViewModel; }
            set
            {
                _propertiesParticipant2ViewModel = value;
                RaisePropertyChanged(() => PropertiesParticipant2ViewModel);
            }
        }

        public PropertiesStretchViewModel PropertiesStretchViewModel
        {
            get { return _propertiesStretchViewModel; }
            set
            {
                _propertiesStretchViewModel = value;
                RaisePropertyChanged(() => PropertiesStretchViewModel);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The command is enabled only when the helper reports the settings complete and
        /// participant 1 has a device option holding a value; participant 2 is not checked.
        /// </summary>
        private bool OnAssumeCurrentConfigurationCanExecute()
        {
            if (!WlanDistanceStructureHelper.GetSettingsCompleted(Core.Model)) return false;
            if (PropertiesParticipant1ViewModel == null) return false;
            if (PropertiesParticipant1ViewModel.DeviceMlfbOption == null || !PropertiesParticipant1ViewModel.DeviceMlfbOption.HasValue) return false;
            
            return true;

        }
        private void OnAssumeCurrentConfigurationExecute()
        {
            var optionalBool = WlanDistanceStructureHelper.GetAssumeCurrentConfigurationOption(Core.Model);
            // When the option does not exist, this returns before the second antenna view is
            // muted.
            if (null == optionalBool) return;
            // The flag is set on the second antenna view model before the option value is written
            // and cleared after it, so the write happens entirely while the flag is true.
            PropertiesAntenna2ViewModel.SuppressOptionChanged = true;
            // Toggle rule: an option without a value becomes true, true becomes false, and false
            // becomes true.
            if (optionalBool.HasValue)
                optionalBool.Value = !optionalBool.Value;
            else optionalBool.Value = true;

            PropertiesAntenna2ViewModel.SuppressOptionChanged = false;
        }

        /// <summary>
        /// Public so it can be attached to Core.ModelChanged in Refresh and detached in Reset; it
        /// only asks the command to re-query its can-execute state.
        /// </summary>
        public void OnModelChanged()
        {
            AssumeCurrentConfigurationCommand.RaiseCanExecuteChanged();
        }

        public override void Refresh()
        {
            base.Refresh();

            PropertiesParticipant1ViewModel.Refresh();
            PropertiesParticipant2ViewModel.Refresh();
            PropertiesAntenna1ViewModel.Refresh();
            PropertiesAntenna2ViewModel.Refresh();
            PropertiesStretchViewModel.Refresh();

            SetHeaderInfotext();

            // Subscription comes last, after the children and header are refreshed. Reset removes
            // one subscription, so Refresh and Reset are expected to alternate.
            Core.ModelChanged += OnModelChanged;
        }

        public override void Reset()
        {
            // The handler is detached before the children are reset, so no model change raised
            // during the reset reaches the command.
            Core.ModelChanged -= OnModelChanged;
            PropertiesParticipant1ViewModel.Reset();
            PropertiesParticipant2ViewModel.Reset();
            PropertiesAntenna1ViewModel.Reset();
            PropertiesAntenna2ViewModel.Reset();
            PropertiesStretchViewModel.Reset();

            base.Reset();
        }

        /// <summary>
        /// The header is always set to an empty string; the setter raises a notification only if
        /// the text was not already empty.
        /// </summary>
        private void SetHeaderInfotext()
        {
            HeaderInfotext = string.Empty;
        }
        #endregion
    }
}
