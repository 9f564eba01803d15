/*
 * Wraps an accessory group option as a view model with a Selected flag. Turning the flag on asks
 * the shared model to select this group, then notifies bound views.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels
{
    public class SelectableAccessoryGroupViewModel : AccessoryGroupViewModel
    {
        private bool _selected;

        #region Public Constructors

        public SelectableAccessoryGroupViewModel(IUserSelectionConfiguratorCore core, SiriusModel model, OptionValueViewModelBase accessoryGroup)
            : base(core, model, accessoryGroup, true)
        {
        }

        #endregion Public Constructors

        #region Public Properties

        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                // Assigning the current value returns early, so there is no model call and no
                // change notification.
                if (value == _selected)
                    return;

                _selected = value;

                // Only selection is forwarded to the model; setting false just clears the local
                // flag and notifies.
                if (value)
                    Model.SelectAccessoryGroup(this);

                RaisePropertyChanged(() => Selected);
            }
        }

        #endregion Public Properties
    }
}
