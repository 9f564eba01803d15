/*
 * Base view model for a single value of a list option, exposing its name and selected state to
 * bindings. Reads come straight from the wrapped OptionValue. Writes to Selected are routed
 * through the configurator core rather than set on the value itself. Option change events trigger
 * a Selected notification.
 */
using System.Linq;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.ComponentModel;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels
{
    public abstract class OptionValueViewModelBase : ProductDefinitionElementViewModelBase
    {
        protected OptionValueViewModelBase(OptionValue optionValue, ProductDefinitionConfiguratorCore core)
            : base(optionValue, core)
        {
        }

        public OptionValue OptionValue
        {
            get { return (OptionValue) ProductDefinitionElement; }
        }

        /// <summary>
        /// The value's name; for an article that is its order number.
        /// </summary>
        public string Name
        {
            get { return OptionValue.Name; }
        }

        public bool Selected
        {
            get { return OptionValue.Selected; }
            set
            {
                // The owning option is the first ListOptionBase among the sources of this value's
                // edges; First throws if no edge has one.
                var option = OptionValue.Edges.Select(e => e.Source).OfType<ListOptionBase>().First();
                // On a single-selection option, a request to deselect (false) is dropped, so
                // clicking the chosen value again leaves it chosen; multi-selection options pass
                // both true and false.
                if (!option.IsSingleSelection() || value)
                    Core.SetOptionValueSelection(option, OptionValue, value);
            }
        }

        #region Overrides of ProductDefinitionElementViewModelBase

        protected override void OnOptionChanged(object sender, ObjectChangedEventArgs e)
        {
            base.OnOptionChanged(sender, e);
            RaisePropertyChanged(() => Selected);
        }

        #endregion
    }
}
