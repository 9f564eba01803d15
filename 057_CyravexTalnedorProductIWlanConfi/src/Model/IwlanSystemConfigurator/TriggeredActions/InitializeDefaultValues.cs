/*
 * Runs on the top-level "IwlanSystemConfigurator" trigger. It fills the country selector with
 * every country from the product service and lets the base helper try to select a value. Client
 * and access point filters later need this country value before they produce a device list.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions
{
    /// <summary>
    /// Sets default values for some selectors
    /// </summary>
    internal class InitializeDefaultValues : IwlanTriggeredActionBase
    {
        public InitializeDefaultValues(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
            // nothing to do
        }

        public override IEnumerable<string> Triggers
        {
            get { yield return "IwlanSystemConfigurator"; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // set available values for IS_COUNTRY selector

            UserSelectionConfiguratorOptionalString countryOption = model.GetCountryOption();
            // Materialized so the selector receives a fixed list rather than a lazy query on the
            // service.
            List<string> countryList = ServiceWrapper.ProductService.GetCountryList().ToList();
            SetAvailableValuesAndTrySelectValue(countryOption, countryList);
        }
    }
}
