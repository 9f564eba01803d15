/*
 * Popup view model that rebuilds its optional-filter list from the shared module model on each
 * refresh, and resets that list before resetting itself.
 */
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels
{
    public class FilterChooserViewModel : BasePopupViewModel
    {
        private readonly ChooseModuleModel _model;

        private ListOptionBaseViewModel _optionalFilters;

        public FilterChooserViewModel(ChooseModuleModel model)
        {
            _model = model;
        }

        public ListOptionBaseViewModel OptionalFilters
        {
            get { return _optionalFilters; }
            private set
            {
                // Assigning the same instance raises no change notification.
                if(_optionalFilters == value)
                {
                    return;
                }

                _optionalFilters = value;
                RaisePropertyChanged(() => OptionalFilters);
            }
        }

        public override void Refresh()
        {
            base.Refresh();

            // A new list is built from the model's optional filter keys on every refresh, so
            // bindings are always notified.
            OptionalFilters = new ListOptionBaseViewModel(_model.OptionalFilterKeys, _model.Core);
            OptionalFilters.Refresh();
        }

        public override void Reset()
        {
            // Refresh must run before Reset, because OptionalFilters is only assigned in Refresh.
            OptionalFilters.Reset();
            base.Reset();
        }
    }
}
