/*
 * Wraps an option list value for binding and adds its text Value to the name and selection the
 * base exposes. When the owning option changes, Value change is raised after the base has raised
 * Selected.
 */
using Cyravex.ComponentModel;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels
{
    public class OptionListValueViewModel : OptionValueViewModelBase
    {
        public OptionListValueViewModel(Business.ProductDefinition.Model.Structure.OptionListValue optionValue, ProductDefinitionConfiguratorCore core)
            : base(optionValue, core)
        {
        }


        public string Value
        {
            // The cast cannot fail for elements passed through this constructor, whose parameter
            // is typed OptionListValue.
            get { return ((Business.ProductDefinition.Model.Structure.OptionListValue) ProductDefinitionElement).Value; }
        }

        #region Overrides of OptionValueViewModelBase

        protected override void OnOptionChanged(object sender, ObjectChangedEventArgs e)
        {
            base.OnOptionChanged(sender, e);
            // Value may change with the option, so bound views are told to re-read it.
            RaisePropertyChanged(() => Value);
        }

        #endregion
    }
}
