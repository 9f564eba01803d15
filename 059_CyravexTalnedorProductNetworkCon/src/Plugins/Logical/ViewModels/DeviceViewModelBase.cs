/*
 * Base of the device view models of the logical plugin. The constructor takes a Device rather than
 * any graph element and passes it with the plugin to NetworkComponentViewModel; each subclass
 * provides the Graphic.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Product.NetworkConfigurator2.Core;
using Cyravex.Talnedor.Product.NetworkConfigurator2.ViewModels;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Plugins.Logical.ViewModels
{
    /// <summary>
    /// A device of the network view, shown with its graphic.
    /// </summary>
    internal abstract class DeviceViewModelBase : NetworkComponentViewModel
    {
        protected DeviceViewModelBase(INetworkConfiguratorPlugin plugin, Device component)
            : base(plugin, component)
        {
        }

        public abstract IGraphicPresenterArea Graphic { get; }
    }
}
