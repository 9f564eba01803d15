/*
 * Exposes the name and Mlfb of the result selected in the shared assistant model, and whether the
 * additional information panel is open. Both values are read from the model on every get. The
 * model's selection-changed notification re-raises them so bindings read them again. CloseCommand
 * only closes the panel.
 */
using System.ComponentModel;
using Cyravex.Product.ConfigurationWizardAssistent.Core;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Product.ConfigurationWizardAssistent.ViewModels.Assistent
{
    /// <summary>
    /// Additional information panel with the properties of the selected result.
    /// </summary>
    public class PropertiesViewModel : ViewModelBase
    {
        private readonly ConfigurationWizardAssistentModel _configurationWizardAssistentModel;
        private bool _isAdditionalInfoOpen;

        public PropertiesViewModel(ConfigurationWizardAssistentModel configurationWizardAssistentModel)
        {
            _configurationWizardAssistentModel = configurationWizardAssistentModel;
            _configurationWizardAssistentModel.PropertyChanged += OnConfigurationWizardAssistentModelPropertyChanged;
            // Closing goes through the property setter, so the change is raised to bindings.
            CloseCommand = new DelegateCommand(() => IsAdditionalInfoOpen = false);
        }

        public DelegateCommand CloseCommand { get; private set; }

        /// <summary>
        /// Name of the selected device type or CPU configuration; null when nothing is selected.
        /// </summary>
        public string DeviceName
        {
            // The as cast makes any selection that is not an AssistentResultItemViewModel read as
            // null.
            get { return (_configurationWizardAssistentModel.SelectedDeviceType as AssistentResultItemViewModel)?.Name; }
        }

        public bool IsAdditionalInfoOpen
        {
            get { return _isAdditionalInfoOpen; }
            set
            {
                _isAdditionalInfoOpen = value;
                RaisePropertyChanged(() => IsAdditionalInfoOpen);
            }
        }

        /// <summary>
        /// Order number of the selected CPU configuration; null for a device type.
        /// </summary>
        public string Mlfb
        {
            get { return (_configurationWizardAssistentModel.SelectedDeviceType as AssistentResultItemViewModel)?.Mlfb; }
        }

        public override void Dispose()
        {
            // Unhooked so the model's event no longer holds this view model.
            _configurationWizardAssistentModel.PropertyChanged -= OnConfigurationWizardAssistentModelPropertyChanged;
            base.Dispose();
        }

        private void OnConfigurationWizardAssistentModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Compared with the model's SelectedDeviceTypeChanged constant rather than a nameof
            // property name; all other changes are ignored.
            if (e.PropertyName == ConfigurationWizardAssistentModel.SelectedDeviceTypeChanged)
            {
                RaisePropertyChanged(() => DeviceName);
                RaisePropertyChanged(() => Mlfb);
            }
        }
    }
}
