using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.Talnedor.Product.SiriusConfigurator
{
    /// <summary>
    /// Prism module of the Sirius overview ("SiriusOverview"), which the configurator's main page
    /// selects with its go-to-overview command. No part holds a view model or view of the overview
    /// to register with the navigation, so Initialize registers nothing.
    /// </summary>
    public class SiriusOverviewModule : IModule
    {
        public void Initialize()
        {
        }
    }
}
