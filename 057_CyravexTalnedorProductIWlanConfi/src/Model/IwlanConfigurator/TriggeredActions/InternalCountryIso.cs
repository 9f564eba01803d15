/*
 * When the Country option changes, looks up that country's ISO code through the product service
 * and writes it into the country ISO option of the model graph. Triggers names the watched
 * property, and Execute reads both options through the structure helper.
 */
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions
{
    class InternalCountryIso : IwlanTriggeredActionBase
    {
        public InternalCountryIso(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer) { }
        public override System.Collections.Generic.IEnumerable<string> Triggers
        {
            get
            {
                //this property defines with which properties the triggered actions will be triggered
                yield return "Country";
            }
        }

        public override void Execute(IGraph model, System.Collections.Generic.IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var countryOption = IwlanStructureHelper.GetCountryOption(model);
            var newCountryIsoOption = IwlanStructureHelper.GetCountryIsoOption(model);           
            // With no country value, the ISO option is left holding whatever value it had before.
            if (!countryOption.HasValue) { return; }

            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            // The ISO option is overwritten from the current country on every run; changedOptions
            // is not consulted.
            newCountryIsoOption.Value = productService.GetCountryIsoCode(countryOption.Value);
        }
    }
}
