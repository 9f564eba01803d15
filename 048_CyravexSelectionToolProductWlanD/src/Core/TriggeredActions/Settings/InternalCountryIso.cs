/*
 * Keeps the country ISO option in step with the selected country. On each country change, Execute
 * asks the product service for the ISO code of the chosen country and stores it in the ISO option.
 * If no country is selected it returns early and leaves the ISO option as it was, so an earlier
 * code can remain. The service is fetched from the global service locator rather than from the
 * meta infos given to the constructor.
 */
using System.Collections.Generic;
using Cyravex.Base.Globalization;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Settings
{
    class InternalCountryIso : WlanDistanceConfiguratorTriggeredAction
    {
        public InternalCountryIso(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos) : base(wlanDistanceConfiguratorMetaInfos)
        {
        }
    
        public override IEnumerable<string> Triggers
        {
            get { yield return "Country"; }
        }
    
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var countryOption = WlanDistanceStructureHelper.GetCountryOption(model);
            var countryIsoOption = WlanDistanceStructureHelper.GetCountryIsoOption(model);
    
            if (!countryOption.HasValue)
            {
                return;
            }
    
            // Resolved anew from ServiceLocator.Current on every run, so a locator must be set up
            // before the action fires.
            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            countryIsoOption.Value = productService.GetCountryIsoCode(countryOption.Value);
        }
    }
}
