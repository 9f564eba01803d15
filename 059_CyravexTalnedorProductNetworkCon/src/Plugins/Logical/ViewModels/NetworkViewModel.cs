using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Talnedor.Product.NetworkConfigurator2.Core;
using Cyravex.Talnedor.Product.NetworkConfigurator2.ViewModels;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Plugins.Logical.ViewModels
{
    /// <summary>
    /// Network ViewModel for logical view
    /// </summary>
    internal class NetworkViewModel : NetworkComponentViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkViewModel"/> class.
        /// </summary>
        /// <param name="plugin">The plugin.</param>
        /// <param name="component">The component.</param>
        public NetworkViewModel(INetworkConfiguratorPlugin plugin, Network component)
            : base(plugin, component)
        {
        }
    }
}
