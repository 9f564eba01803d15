/*
 * Base for the view models of one option: it exposes the wrapped element as an Option together
 * with its name, and a command that asks the shared core to clear this option's selection.
 */
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels
{
    /// <summary>
    /// Base of the view models of one option; its command drops the user's value of the option.
    /// </summary>
    public abstract class OptionViewModelBase : ProductDefinitionElementViewModelBase
    {
        protected OptionViewModelBase(Option option, ProductDefinitionConfiguratorCore core)
            : base(option, core)
        {
            ClearSelectionCommand = new DelegateCommand(OnClearSelectionCommandExecute);
        }

        public DelegateCommand ClearSelectionCommand { get; }

        public string Name
        {
            get { return Option.Name; }
        }

        public Option Option
        {
            // The constructor only accepts an Option, so this cast of the base element holds.
            get { return (Option)ProductDefinitionElement; }
        }

        private void OnClearSelectionCommandExecute()
        {
            Core.ClearSelection(Option);
        }
    }
}
