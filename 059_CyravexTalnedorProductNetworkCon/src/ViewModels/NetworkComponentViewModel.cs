using Cyravex.Graph;
using Cyravex.Talnedor.Product.NetworkConfigurator2.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.ViewModels
{
    /// <summary>
    /// Maps one business object of the network view to its visualization; position and colour
    /// come from the plugin that handles the object.
    /// </summary>
    public class NetworkComponentViewModel : ViewModelBase
    {
        private readonly INetworkConfiguratorPlugin _plugin;

        public NetworkComponentViewModel(INetworkConfiguratorPlugin plugin, GraphElement component)
        {
            _plugin = plugin;
            Component = component;
        }

        public GraphElement Component { get; }

        public double X => _plugin.GetX(Component);

        public double Y => _plugin.GetY(Component);

        public double Z => _plugin.GetZ(Component);

        public string Color => _plugin.GetColor(Component);
    }
}
