/*
 * Wraps one accessory group option for the configurator view, showing its text and id and holding
 * a command that asks the shared SiriusModel to add an accessory from that group. The core, model
 * and group are fixed at construction and passed to the model on every run of the command.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels
{
    public class AccessoryGroupViewModel : ViewModelBase
    {
        private readonly OptionValueViewModelBase _accessoryGroup;
        private readonly IUserSelectionConfiguratorCore _core;

        public AccessoryGroupViewModel(IUserSelectionConfiguratorCore core, SiriusModel model,
            OptionValueViewModelBase accessoryGroup, bool isEnabled)
        {
            Model = model;
            IsEnabled = isEnabled;
            _core = core;
            _accessoryGroup = accessoryGroup;
            // The command is built with only an execute delegate, so it has no can-execute check
            // of its own and does not consult IsEnabled.
            AddAccessoryFromGroupCommand = new DelegateCommand(OnAddAccessoryFromGroupCommandExecute);
        }

        public string AccessoryGroupId { get { return _accessoryGroup.OptionValue.Id; } }

        public DelegateCommand AddAccessoryFromGroupCommand { get; private set; }

        /// <summary>
        /// Set once in the constructor with a private setter and no change notification, so a
        /// binding sees only the value the view model was created with.
        /// </summary>
        public bool IsEnabled { get; private set; }
        protected SiriusModel Model { get; private set; }

        public string Text { get { return _accessoryGroup.Text; } }

        private void OnAddAccessoryFromGroupCommandExecute()
        {
            // Passes this view model itself, so the model reads the group from it, for example
            // through AccessoryGroupId.
            Model.AddAccessoryFromGroup(_core, this);
        }
    }
}
