/*
 * Keeps the country ISO option in step with the selected country. When Country changes, Execute
 * reads the country option and writes the ISO code that the product service returns for it into
 * the ISO option.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions
{
    internal class InternalCountryIso : IwlanTriggeredActionBase
    {
        public InternalCountryIso(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get { yield return "Country"; }
        }

        public override void Execute(Graph.IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString accessPointOption = IwlanStructureHelper.GetCountryOption(model);
            UserSelectionConfiguratorOptionalString accessPointNeedsRealTimeOption = IwlanStructureHelper.GetCountryIsoOption(model);

            // With no country chosen, the ISO option is left untouched rather than cleared.
            if (!accessPointOption.HasValue)
            {
                return;
            }

            // The lookup uses the country option's stored value as its key and overwrites any
            // earlier ISO value.
            accessPointNeedsRealTimeOption.Value = ServiceWrapper.ProductService.GetCountryIsoCode(accessPointOption.Value);
        }
    }
}
