/*
 * Summarizes a 24 V DC network: its display name with the localized network type, the required
 * load and peak currents, the name of the power supply, the error status and text, and a command
 * that creates a connected power supply. Displayed values are cached in fields. UpdateProperties
 * computes all of them again, and each setter raises a notification only when its value really
 * changes. The view model subscribes to the network's ObjectChanged event, so every change to the
 * network runs UpdateProperties. The subscription moves with the network when it is replaced and
 * is removed in Reset.
 */
namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Core;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using ComponentModel;
    using Microsoft.Practices.Prism.Commands;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;

    internal class Dc24VoltNetworkPropertiesViewModel : InformationBaseViewModel
    {
        private string _errorStatus;
        private string _errorText;
        private Network _network;
        private string _networkName;
        private string _powerSupplyName;
        private string _requiredLoadCurrent;
        private string _requiredPeakCurrent;

        public Dc24VoltNetworkPropertiesViewModel(ConfiguratorCore configuratorCore, Network network) : base(configuratorCore, string.Empty)
        {
            _network = network;
            // This subscription is removed in the Network setter or in Reset; until then the
            // network keeps calling UpdateProperties on this instance.
            _network.ObjectChanged += _network_ObjectChanged;

            CreatePowerSupplyCommand = new DelegateCommand(OnCreatePowerSupplyExecute, OnCreatePowerSupplyCanExecute);
            UpdateProperties();
        }

        #region *** Properties ***

        public DelegateCommand CreatePowerSupplyCommand { get; }

        public string ErrorStatus
        {
            get { return _errorStatus; }
            set
            {
                // An unchanged value raises no notification.
                if (value.EqualsAllowNull(_errorStatus))
                    return;
                _errorStatus = value;
                RaisePropertyChanged(() => ErrorStatus);
            }
        }

        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                if (value.EqualsAllowNull(_errorText))
                    return;
                _errorText = value;
                RaisePropertyChanged(() => ErrorText);
            }
        }

        /// <summary>
        /// The current network must be non-null here, because its subscription is removed
        /// unconditionally. A new non-null network is subscribed and recalculated, while assigning
        /// null leaves no subscription at all.
        /// </summary>
        private Network Network
        {
            get => _network;
            set
            {
                _network.ObjectChanged -= _network_ObjectChanged;
                _network = value;
                if (_network != null)
                {
                    _network.ObjectChanged += _network_ObjectChanged;
                    UpdateProperties();
                }
            }
        }

        public string NetworkName
        {
            get { return _networkName; }

            set
            {
                // Plain string equality, so an identical text raises no notification.
                if (value == _networkName)
                    return;
                _networkName = value;
                RaisePropertyChanged(() => NetworkName);
            }
        }

        public string PowerSupplyName
        {
            get { return _powerSupplyName; }
            set
            {
                if (value == _powerSupplyName)
                    return;
                _powerSupplyName = value;
                RaisePropertyChanged(() => PowerSupplyName);
            }
        }

        public string RequiredLoadCurrent
        {
            get { return _requiredLoadCurrent; }
            set
            {
                if (value == _requiredLoadCurrent)
                    return;
                _requiredLoadCurrent = value;
                RaisePropertyChanged(() => RequiredLoadCurrent);
            }
        }

        public string RequiredPeakCurrent
        {
            get { return _requiredPeakCurrent; }
            set
            {
                if (value == _requiredPeakCurrent)
                    return;
                _requiredPeakCurrent = value;
                RaisePropertyChanged(() => RequiredPeakCurrent);
            }
        }

        #endregion

        #region *** Eventhandling ***

        /// <summary>
        /// Any change reported by the network recomputes every displayed value.
        /// </summary>
        private void _network_ObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            UpdateProperties();
        }

        #endregion

        #region *** Commands ***

        private void OnCreatePowerSupplyExecute()
        {
            Dc24VoltConfiguratorHelper.CreateConnectedPowerSupply(ConfiguratorCore, Network);
        }

        private bool OnCreatePowerSupplyCanExecute()
        {
            // Whether the command is enabled is decided by the helper from the core and the
            // network, and UpdateProperties re-evaluates it.
            return Dc24VoltConfiguratorHelper.CanCreateConnectedPowerSupply(ConfiguratorCore, Network);
        }

        #endregion

        #region *** Refresh ***

        public override void Refresh(object newObject)
        {
            base.Refresh(newObject);
            // The network is replaced only by a Network with a different Id; the same Id keeps the
            // current instance and its subscription.
            if (newObject is Network && ((Network)newObject).Id != _network.Id)
                Network = (Network)newObject;
            UpdateProperties();
        }

        /// <summary>
        /// The two checks are independent. A network with a matching Id refreshes directly, and a
        /// device connected to this network also refreshes it, so edits to that device reach the
        /// network totals.
        /// </summary>
        public override void RefreshIfSameObject(object newObject)
        {
            var network = newObject as Network;
            if (null != network && network.Id == Network.Id)
                Refresh(network);

            var device = newObject as Device;
            // Membership is tested with Contains on the connected devices that the solution graph
            // currently lists.
            if (null != device && NetworkHelper.GetConnectedDevices(ConfiguratorCore.SolutionGraph, Network).Contains(device))
                Refresh(Network);
        }

        public override void Reset()
        {
            base.Reset();
            // After unsubscribing, the network no longer reaches UpdateProperties for this
            // instance, and the field is cleared.
            _network.ObjectChanged -= _network_ObjectChanged;
            _network = null;
        }

        #endregion

        #region *** Private Methods ***

        private void UpdatePoweredProperty()
        {
            ErrorStatus = _network.GetProperty("Dc24VoltNetworkErrorStatus") as string;
            ErrorText = Dc24VoltNetworkHelper.GetDc24VoltNetworkErrorText(_network);
        }

        private void UpdateProperties()
        {
            // The network type is passed through LocaleText, so a network named "N1" whose type
            // text is "T" is shown as "N1 (T)".
            string localizedNetworkType = ConfiguratorCore.LocaleText.GetText(Network.NetworkType);
            NetworkName = Network.Name + " (" + localizedNetworkType + ")";

            // These are the network-level overloads: the peak value comes from the Max variant and
            // the load value from the plain consumption, and both are formatted with one decimal
            // place.
            var requiredPeakCurrentValue = ConfiguratorCore.Dc24VoltCalculationService.GetCurrentConsumptionMax(ConfiguratorCore.SolutionGraph, Network);
            var requiredLoadCurrentValue = ConfiguratorCore.Dc24VoltCalculationService.GetCurrentConsumption(ConfiguratorCore.SolutionGraph, Network);
            CultureInfo cultureInfo = ConfiguratorCore.LocaleAppComponent.CurrentCulture;
            RequiredLoadCurrent = string.Format(cultureInfo, "{0:F1} A", requiredLoadCurrentValue);
            RequiredPeakCurrent = string.Format(cultureInfo, "{0:F1} A", requiredPeakCurrentValue);

            var powerSupply = Dc24VoltNetworkHelper.GetPowerSupply(Network);
            // When no power supply is found the name is cleared.
            if (null != powerSupply)
                PowerSupplyName = Dc24VoltConfiguratorHelper.CreatePowerSupplyNameWithDeviceType(ConfiguratorCore, powerSupply);
            else
                PowerSupplyName = null;

            // The error fields are refreshed last. The create command is then re-evaluated,
            // because a power supply may now exist or be missing.
            UpdatePoweredProperty();
            CreatePowerSupplyCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
