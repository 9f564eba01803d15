using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.Talnedor.Product.SitopConfigurator
{
    /// <summary>
    /// Prism module of the SITOP configurator ("SitopConfigurator"). This part holds only the
    /// article row view model (SitopArticleViewModel) and the browser behaviour; it has no
    /// configurator view model or view to register with the navigation, so Initialize registers
    /// nothing.
    /// </summary>
    public class SitopConfiguratorModule : IModule
    {
        public void Initialize()
        {
        }
    }
}
