using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.Windows.Prism;
using Cyravex.Talnedor.Product.NetworkConfigurator2.Core;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.ViewModels
{
    /// <summary>
    /// The module's screen: the components of its plugin, each mapped to its view model.
    /// </summary>
    public class NetworkConfiguratorViewModel : ModuleViewModelBase
    {
        private readonly INetworkConfiguratorPlugin _plugin;

        public NetworkConfiguratorViewModel(INetworkConfiguratorPlugin plugin)
            : base(ModuleNames.LogicalNetworkConfigurator2)
        {
            _plugin = plugin;
        }

        /// <summary>
        /// Read from the plugin each time the view shows the module; components the plugin maps to no view model are left out.
        /// </summary>
        public IEnumerable<NetworkComponentViewModel> Components => _plugin.GetComponents().Select(_plugin.CreateViewModel).Where(c => c != null).ToList();
    }
}
