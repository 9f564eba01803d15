using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Windows.Prism;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.Business.SelectionTool.Model;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Popups
{
    /// <summary>
    ///     Provides logic for the PowerSupplyPopup View.
    /// </summary>
    public class PowerSupplyPopupViewModel : BasePopupViewModel
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="PowerSupplyPopupViewModel" /> class.
        /// </summary>
        /// <param name="configuratorCore">Provides access to the Configurator-API.</param>
        /// <param name="device">The device.</param>
        public PowerSupplyPopupViewModel(ConfiguratorCore configuratorCore, Device device)
            : base("NetworkViewer.PowerSupplyPopup.Name")
        {
            // Apply stays disabled until a power supply is selected; OnContentPropertyChanged
            // re-queries this on every content change.
            ApplyChangesCommand = new DelegateCommand(OnApplyChangesCommandExecute, OnApplyChangesCommandCanExecute);

            PopupContent = new PowerSupplyPopupContentViewModel(configuratorCore, device);
            // Any property change in the content re-evaluates Apply, because the selection can
            // change without this view model being told directly.
            PopupContent.PropertyChanged += OnContentPropertyChanged;

            // A subscription to a static event keeps this instance alive until Dispose removes it
            // again.
            ConfiguratorLayoutHelper.RefreshPopup += RefreshPopupContent;
        }

        /// <summary>
        ///     Gets the apply changes command.
        /// </summary>
        public DelegateCommand ApplyChangesCommand { get; }

        /// <summary>
        ///     Gets the PopupContentViewmodel.
        /// </summary>
        public PowerSupplyPopupContentViewModel PopupContent { get; }

        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Unsubscribing from the static event is needed so a closed popup is no longer
            // refreshed or kept alive.
            ConfiguratorLayoutHelper.RefreshPopup -= RefreshPopupContent;

            PopupContent?.Dispose();
        }

        /// <summary>
        ///     Defines whether given command is executable
        /// </summary>
        private bool OnApplyChangesCommandCanExecute()
        {
            return PopupContent.SelectedPowerSupply != null;
        }

        /// <summary>
        ///     Called when the apply changes command is executed.
        /// </summary>
        private void OnApplyChangesCommandExecute()
        {
            ReplacePowerSupply();
            // Blocks until the popup has closed, so the replacement is fully issued before the
            // popup goes away.
            ClosePopupCommand.Execute(null).Wait();
        }

        /// <summary>
        ///     Called when a property of the popup content changed.
        /// </summary>
        private void OnContentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ApplyChangesCommand.RaiseCanExecuteChanged();
        }

        private void RefreshPopupContent()
        {
            PopupContent?.Refresh();
        }

        /// <summary>
        ///     Registers the events.
        /// </summary>
        public override void RegistEvents()
        {
        }

        /// <summary>
        ///     Replaces the power supply.
        /// </summary>
        private void ReplacePowerSupply()
        {
            var replacePowerSupplyCommand = new ReplacePowerSupplyCommand();
            replacePowerSupplyCommand.Device = PopupContent.Device;
            replacePowerSupplyCommand.DeviceName = PopupContent.DeviceName;
            // SelectedPowerSupply is not null here because Apply can only execute when the
            // can-execute check holds.
            replacePowerSupplyCommand.DeviceTypeId = PopupContent.SelectedPowerSupply.DeviceType;
            replacePowerSupplyCommand.Mlfb = PopupContent.SelectedPowerSupply.Mlfb;
            // Numbers and booleans are written with the invariant culture so the stored text does
            // not depend on the user's locale; a missing selection is sent as an empty string,
            // never as null.
            replacePowerSupplyCommand.Properties = new[]
            {
                new KeyValuePair<string, string>("DeviceType", PopupContent.SelectedDeviceType ?? string.Empty),
                new KeyValuePair<string, string>("Dc24VoltConcurrencyFactor", PopupContent.ConcurrencyFactor.ToString(CultureInfo.InvariantCulture)),
                new KeyValuePair<string, string>("HasAutoRedundancy", PopupContent.HasAutoRedundancy.ToString(CultureInfo.InvariantCulture)),
                new KeyValuePair<string, string>("InputVoltageType", PopupContent.SelectedInputVoltageType ?? string.Empty),
                new KeyValuePair<string, string>("LoadCurrentReserve", PopupContent.LoadCurrentReserve.ToString(CultureInfo.InvariantCulture))
            };

            replacePowerSupplyCommand.Execute(null);
        }

        /// <summary>
        ///     Unregists the events.
        /// </summary>
        public override void UnregistEvents()
        {
        }
    }
}
