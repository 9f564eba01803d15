/*
 * Shows one device's 24 V DC current figures and error state, lets the user rename it, and opens
 * an infeed settings popup when detailed calculation is supported. The constructor attaches the
 * view model to the change-tracking manager, and Reset detaches it. While attached, each
 * ObserverSubjectUpdated call re-raises every bound property. Most values are not cached: each
 * read computes them again from the device, the calculation service or the solution graph, so
 * raising change notifications is what makes the view show new values. Refresh can switch to
 * another device, and RefreshIfSameObject calls OnDeleteMe once the device is no longer placed.
 */
namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{
    using DesignPatterns;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Core;
    using Dc24VoltDetails.ViewModels;
    using ComponentModel;
    using Microsoft.Practices.Prism.Commands;
    using System;
    using System.Globalization;
    using Transaction;
    using Windows.Prism;

    internal class Dc24VoltDevicePropertiesViewModel : InformationBaseViewModel, IObserver
    {
        private Device _device;

        public Dc24VoltDevicePropertiesViewModel(ConfiguratorCore configuratorCore, Device device) : base(configuratorCore, string.Empty)
        {
            _device = device;
            // Once attached, the manager keeps calling ObserverSubjectUpdated on this instance
            // until Reset detaches it.
            ConfiguratorCore.ChangeTracking.Manager.Attach(this);

            EditCommand = new DelegateCommand(OnEditCommandExecute, OnEditCommandCanExecute);
            // Raises every property once so the view reads the initial values of the device.
            UpdateProperties();
        }

        #region *** Properties ***

        public bool CanModifyCurrents => ConfiguratorCore.Dc24VoltCalculationService.AreCurrentsDefinedByUser(Device);

        public string CurrentConsumption
        {
            get
            {
                // A device that supports detailed calculation (IsEditable) shows no read-only
                // consumption text, and a missing device also gives null.
                if (null == Device || IsEditable)
                    return null;
                var consumption = ConfiguratorCore.Dc24VoltCalculationService.GetCurrentConsumption(ConfiguratorCore.SolutionGraph, Device);
                // Formats to one decimal place in the current application culture, so 1.26 is
                // shown as "1.3 A", or as "1,3 A" in a culture that uses a decimal comma.
                return string.Format(ConfiguratorCore.LocaleAppComponent.CurrentCulture, "{0:F1} A", consumption);
            }
        }

        public string CurrentConsumptionMax
        {
            get
            {
                if (null == Device || IsEditable)
                    return null;
                var consumption = ConfiguratorCore.Dc24VoltCalculationService.GetCurrentConsumptionMax(ConfiguratorCore.SolutionGraph, Device);
                return string.Format(ConfiguratorCore.LocaleAppComponent.CurrentCulture, "{0:F1} A", consumption);
            }
        }

        /// <summary>
        /// The setter ignores the reference it already holds, and it raises notifications only when
        /// the new device is non-null.
        /// </summary>
        private Device Device
        {
            get => _device;
            set
            {
                if (value == _device)
                    return;
                _device = value;
                if (null != _device)
                    UpdateProperties();
            }
        }

        public string DeviceName
        {
            get => Device.Name;
            set
            {
                // An empty or whitespace-only name is ignored and raises no notification, so the
                // device keeps its old name; otherwise the name is trimmed, so "  P1 " is stored
                // as "P1".
                if (string.IsNullOrEmpty(value))
                    return;
                var trimmedValue = value.Trim();
                if (string.IsNullOrEmpty(trimmedValue))
                    return;

                Device.Name = trimmedValue;
                RaisePropertyChanged(() => DeviceName);
            }
        }
        public string DeviceTypeId => Device.DeviceTypeId;

        public DelegateCommand EditCommand { get; }

        /// <summary>
        /// Reads the raw property stored on the device; a missing value, or one that is not a
        /// string, gives null.
        /// </summary>
        public string ErrorStatus => Device.GetProperty("Dc24VoltNetworkErrorStatus") as string;

        public string ErrorText => null == Device ? null : Dc24VoltNetworkHelper.GetDc24VoltNetworkErrorText(Device);

        public bool IsEditable => ConfiguratorCore.Dc24VoltCalculationService.SupportsDetailedCalculation(Device);

        public double? ModifiedPeakCurrent
        {
            get
            {
                // The stored value is converted with the invariant culture, so "1.5" is read as
                // 1.5 whatever the UI culture is.
                var value = Device.GetProperty("ModifiedPeakCurrent");
                if (null == value)
                    return null;
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            set
            {
                // Setting null removes the property from the device instead of storing null;
                // neither branch raises a change notification.
                if (value == null)
                    Device.RemoveProperty("ModifiedPeakCurrent");
                else
                    Device.SetProperty("ModifiedPeakCurrent", value, true);
            }
        }

        public double? ModifiedRatedCurrent
        {
            get
            {
                var value = Device.GetProperty("ModifiedRatedCurrent");
                if (null == value)
                    return null;
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            set
            {
                if (value == null)
                    Device.RemoveProperty("ModifiedRatedCurrent");
                else
                    Device.SetProperty("ModifiedRatedCurrent", value, true);
            }
        }

        #endregion

        #region *** IObserver Implementation ***

        /// <summary>
        /// Sender and argument are ignored, so every notification from the manager re-raises all
        /// properties.
        /// </summary>
        public void ObserverSubjectUpdated(object sender, object arg)
        {
            UpdateProperties();
        }

        #endregion

        #region *** Commands ***

        private bool OnEditCommandCanExecute()
        {
            return IsEditable;
        }

        private void OnEditCommandExecute()
        {
            // Repeats the can-execute check, so a direct call does nothing for a device without
            // detailed calculation.
            if (!OnEditCommandCanExecute())
                return;

            Base.Prism.SelectionTool.Helper.ConfiguratorLayoutHelper.RaiseOpenInfoPopup(new InfeedSettingsPopupViewModel(ConfiguratorCore, Device));
        }

        #endregion

        #region *** Refresh ***

        public override void Refresh(object newObject)
        {
            base.Refresh(newObject);
            // The held device is replaced only by a Device with a different Id; an object with the
            // same Id keeps the current instance.
            if (newObject is Device && ((Device) newObject).Id != Device.Id)
                Device = (Device) newObject;
            UpdateProperties();
            // IsEditable may differ for the new device, so the edit command's availability is
            // checked again.
            EditCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Accepts either a device or a network interface, and maps the interface to its device
        /// through the solution graph; objects of any other device are ignored.
        /// </summary>
        public override void RefreshIfSameObject(object newObject)
        {
            var device = newObject as Device;
            var networkInterface = newObject as NetworkInterface;
            if (null != networkInterface)
                device = NetworkHelper.GetDeviceForNetworkInterface(ConfiguratorCore.SolutionGraph, networkInterface);
            if (null == device || device.Id != Device.Id)
                return;
            // A device that is no longer placed in the 24 V DC network leads to OnDeleteMe instead
            // of a refresh.
            if (device.Dc24VoltProperties.IsPlaced)
                Refresh(device);
            else
                OnDeleteMe();
        }

        public override void Reset()
        {
            // Detaching first means the manager stops calling ObserverSubjectUpdated on an
            // instance that is being reset.
            ConfiguratorCore.ChangeTracking.Manager.Detach(this);

            base.Reset();
        }

        #endregion

        #region *** Private Methods ***

        /// <summary>
        /// The getters compute their values when read, so raising these notifications is what makes
        /// the view recompute them.
        /// </summary>
        private void UpdateProperties()
        {
            RaisePropertyChanged(() => CanModifyCurrents);
            RaisePropertyChanged(() => CurrentConsumption);
            RaisePropertyChanged(() => CurrentConsumptionMax);
            RaisePropertyChanged(() => DeviceName);
            RaisePropertyChanged(() => DeviceTypeId);
            RaisePropertyChanged(() => IsEditable);
            RaisePropertyChanged(() => ErrorStatus);
            RaisePropertyChanged(() => ErrorText);
            RaisePropertyChanged(() => ModifiedPeakCurrent);
            RaisePropertyChanged(() => ModifiedRatedCurrent);
        }

        #endregion
    }
}
