using Cyravex.Base.Services;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.ComponentModel;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels
{
    /// <summary>
    /// Base of the view models of one element of the product definition graph. While refreshed it
    /// follows the element's changes through OnOptionChanged.
    /// </summary>
    public abstract class ProductDefinitionElementViewModelBase : ViewModelBase
    {
        protected ProductDefinitionElementViewModelBase(ProductDefinitionElement productDefinitionElement, ProductDefinitionConfiguratorCore core)
        {
            ProductDefinitionElement = productDefinitionElement;
            Core = core;
        }

        public ProductDefinitionConfiguratorCore Core { get; }

        public ProductDefinitionElement ProductDefinitionElement { get; }

        public string Text
        {
            get { return Core.GetText(ProductDefinitionElement, TextTypes.Name); }
        }

        public bool Visible
        {
            get { return ProductDefinitionElement.Visible; }
        }

        protected virtual void OnOptionChanged(object sender, ObjectChangedEventArgs e)
        {
            RaisePropertyChanged(() => Visible);
        }

        /// <summary>
        /// Unsubscribing before subscribing keeps one handler, however often Refresh runs.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            ProductDefinitionElement.ObjectChanged -= OnOptionChanged;
            ProductDefinitionElement.ObjectChanged += OnOptionChanged;
        }

        public override void Reset()
        {
            ProductDefinitionElement.ObjectChanged -= OnOptionChanged;
            base.Reset();
        }
    }
}
