using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.Talnedor.Product.RuntimeOptions
{
    /// <summary>
    /// Prism module of the runtime options ("RuntimeOptions"). This part holds only the option
    /// engine (Core: RuntimeOptionFactory, which the plant configurator's device creator builds for
    /// each panel or controller device); it has no view model or view to register with the
    /// navigation, so Initialize registers nothing.
    /// </summary>
    public class RuntimeOptionsModule : IModule
    {
        public void Initialize()
        {
        }
    }
}
