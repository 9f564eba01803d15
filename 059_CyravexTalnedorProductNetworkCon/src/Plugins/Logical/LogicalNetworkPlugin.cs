/*
 * Turns graph elements of the logical network view into view models. Networks get a
 * NetworkViewModel and devices get a DeviceViewModel, while the base class supplies components,
 * colours, layout and selection.
 */
using Cyravex.Base.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.NetworkConfigurator2.Core;
using Cyravex.Talnedor.Product.NetworkConfigurator2.Plugins.Logical.ViewModels;
using Cyravex.Talnedor.Product.NetworkConfigurator2.ViewModels;
using Network = Cyravex.Business.SelectionTool.Model.Network.Network;
using NetworkViewModel = Cyravex.Talnedor.Product.NetworkConfigurator2.Plugins.Logical.ViewModels.NetworkViewModel;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Plugins.Logical
{
    /// <summary>
    /// <see cref="INetworkConfiguratorPlugin" /> implementations showing the logical connections.
    /// </summary>
    internal class LogicalNetworkPlugin : LogicalNetworkPluginBase
    {
        private readonly Services _services;

        /// <summary>
        /// The graph from services goes to the base for component queries, and the whole services
        /// object is kept because device view models need it.
        /// </summary>
        public LogicalNetworkPlugin(Services services)
            : base(services.Graph)
        {
            _services = services;
        }

        public override NetworkComponentViewModel CreateViewModel(GraphElement component)
        {
            if (component is Network) { return new NetworkViewModel(this, (Network)component); }
            if (component is Device) { return new DeviceViewModel(_services, this, (Device)component); }

            // Elements that are neither a Network nor a Device get no view model, so callers
            // receive null.
            return null;
        }
    }
}
