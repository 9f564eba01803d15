/*
 * Logical-view state that keeps the base defaults and supplies the logical placement data and the
 * logical connection check.
 */
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator;
using static Cyravex.Base.SelectionTool.GlobalConstants;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
  internal class LogicalConfiguratorState : ConfiguratorCoreState
  {
    #region constructors

    public LogicalConfiguratorState() : base(ConfiguratorTypes.Logical, PlacementLocations.Logical)
    {
    }

    #endregion constructors

    #region methods

    public override bool GetConnectionStatus(NetworkInterfaceViewModel networkInterfaceViewModel)
    {
      // Connected only when a logical connection exists and it belongs to a network; either being
      // null gives false.
      return null != networkInterfaceViewModel.LogicalConnection && null != networkInterfaceViewModel.LogicalConnection.Network;
    }

    public override NetworkPlacement GetNetworkProperties(Device device)
    {
      // Returns the device's logical placement, which the base free-position search uses.
      return device.LogicalNetworkProperties;
    }

    #endregion methods
  }
}
