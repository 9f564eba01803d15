using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator;
using static Cyravex.Base.SelectionTool.GlobalConstants;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Model.ValueObjects;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
    /// <summary>
    /// Physical (topological) view: placements come from the device's physical network properties,
    /// and cables, wireless links and their connections are shown instead of logical networks.
    /// </summary>
    internal class PhysicalConfiguratorState : ConfiguratorCoreState
    {
        #region constructors

        public PhysicalConfiguratorState() : base(ConfiguratorTypes.Physical, PlacementLocations.PhysicalNetworks)
        {
        }

        #endregion constructors

        #region properties

        protected override string ArticleGraphicPropertyName => "PhysicalNet";

        public override string GraphicType => "PhysicalNetXaml";

        #endregion properties

        #region methods

        public override void DefineNetworkElements(ConfiguratorViewModel configuratorViewModel)
        {
            configuratorViewModel.DefinePhysicalElements();
        }

        public override bool GetConnectionStatus(NetworkInterfaceViewModel networkInterfaceViewModel)
        {
            // An interface counts as connected when a physical connection with a medium starts at
            // it.
            return null != networkInterfaceViewModel.PhysicalConnection && null != networkInterfaceViewModel.PhysicalConnection.TransmissionMedium;
        }

        public override NetworkPlacement GetNetworkProperties(Device device)
        {
            return device.PhysicalNetworkProperties;
        }

        /// <summary>
        /// Besides the interfaces, the physical view follows changed cables, wireless links and
        /// their connections.
        /// </summary>
        public override void UpdateRegionForChangedConnections(ConfiguratorViewModel configuratorViewModel, IEnumerable<object> firstObjects)
        {
            var objects = firstObjects.ToList();

            configuratorViewModel.UpdateRegionBy(objects.OfType<NetworkInterface>().Distinct());
            configuratorViewModel.UpdateRegionBy(objects.OfType<Port>().Distinct());
            configuratorViewModel.UpdateRegionBy(objects.OfType<ITransmissionMedium>().Distinct());
            configuratorViewModel.UpdateRegionBy(objects.OfType<PhysicalConnection>().Distinct());
        }

        #endregion methods
    }
}
