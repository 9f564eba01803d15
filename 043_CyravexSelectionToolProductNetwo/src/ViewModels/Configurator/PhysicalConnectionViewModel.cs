/*
 * Shows one physical connection, cable or wireless, as a vertical line between a device port and
 * the bar of its transmission medium. The constructor resolves the first-level port (only for
 * IConnector sources) and the network type once, then computes visibility and geometry before it
 * registers the remove command. RefreshNetworkingProperties hides the line when the medium, the
 * source, the parent device or the port is missing or hidden, and otherwise sets Y, Height and X.
 * The line counts as selected when the connection, its medium, its source interface or its
 * first-level port is selected.
 */
using Cyravex.Base.Prism.SelectionTool.Commands;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using static Cyravex.Base.SelectionTool.GlobalConstants;
using Cyravex.Business.SelectionTool.Model.Helper;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator
{
  public class PhysicalConnectionViewModel : ConfiguratorBaseViewModel
  {
    /// <summary>
    /// Stays null when the source is not an IConnector; the selection check tests for null before
    /// using it.
    /// </summary>
    private Port _firstLevelPort;
    private PhysicalConnection _physicalConnection;
    private bool _visibility;

    /// <summary>
    /// Refresh runs before RegistCommands, so the remove command is still null then and the refresh
    /// null-checks it.
    /// </summary>
    public PhysicalConnectionViewModel(PhysicalConnection physicalConnection)
    {
      _physicalConnection = physicalConnection;
      if (physicalConnection.Source is IConnector)
        _firstLevelPort = NetworkHelper.GetFirstLevelPort(ConfiguratorCore.SolutionGraph, (IConnector)physicalConnection.Source);

      GetNetworkType();
      RefreshNetworkingProperties();

      RegistCommands();
    }

    public bool IsWireless
    {
      get
      {
        return _physicalConnection.TransmissionMedium is WirelessLan;
      }
    }

    public string MenuItemUnplugFromNetworkTextId
    {
      get
      {
        return IsWireless ? "NetworkConfigurator.Remove.Wireless" : "NetworkConfigurator.Remove.CablePlug";
      }
    }

    /// <summary>
    /// Stays null when no network interface is found for the connection.
    /// </summary>
    public string NetworkType { get; private set; }

    public DelegateCommand RemoveConnectionCommand { get; private set; }

    public override bool Visibility
    {
      get
      {
        return _visibility;
      }
      protected internal set
      {
        _visibility = value;
        RaisePropertyChanged(() => Visibility);
      }
    }

    public override void Dispose()
    {
      base.Dispose();
      _physicalConnection = null;
      _firstLevelPort = null;
      NetworkType = null;
    }

    public override object GetNetworkComponent()
    {
      return _physicalConnection;
    }

    private void GetNetworkType()
    {
      var networkInterface = NetworkHelper.GetNetworkInterface(ConfiguratorCore.SolutionGraph, _physicalConnection);
      if (networkInterface != null)
      {
        NetworkType = networkInterface.NetworkType;
      }
    }

    /// <summary>
    /// Removes the whole transmission medium, not just this connection entry.
    /// </summary>
    private void OnRemoveConnectionCommand()
    {
      var command = new RemoveNetworkComponentsCommand();
      command.TransmissionMediums = new[] { _physicalConnection.TransmissionMedium };
      command.PlacementLocation = ConfiguratorCore.ConvertConfiguratorType();
      command.Execute(null);
    }

    /// <summary>
    /// The checks run in order, and the first match selects the line; only when none match is it
    /// deselected.
    /// </summary>
    public override void OnSelectedObjectsChanged(IEnumerable<object> selectedObjects)
    {
      if (ConfiguratorCore.SelectedObjects.OfType<PhysicalConnection>().Contains(_physicalConnection))
      {
        if (!IsSelected)
          IsSelected = true;
        return;
      }

      if (ConfiguratorCore.SelectedObjects.OfType<ITransmissionMedium>().Contains(_physicalConnection.TransmissionMedium))
      {
        if (!IsSelected)
          IsSelected = true;
        return;
      }
      if (ConfiguratorCore.SelectedObjects.OfType<NetworkInterface>().Contains(_physicalConnection.Source))
      {
        if (!IsSelected)
          IsSelected = true;
        return;
      }

      if (_firstLevelPort != null && ConfiguratorCore.SelectedObjects.OfType<Port>().Contains(_firstLevelPort))
      {
        if (!IsSelected)
          IsSelected = true;
        return;
      }

      IsSelected = false;
    }

    public override void Refresh()
    {
      RefreshNetworkingProperties();
    }

    /// <summary>
    /// Each failed precondition sets Visibility to false and returns before any geometry or command
    /// update.
    /// </summary>
    public sealed override void RefreshNetworkingProperties()
    {
      if (_physicalConnection.TransmissionMedium == null || _physicalConnection.TransmissionMedium.NetworkingVisibility == false)
      {
        Visibility = false;
        return;
      }
      var source = _physicalConnection.Source;
      if (source == null)
      {
        Visibility = false;
        return;
      }

      var device = ConfiguratorCore.SolutionGraph.GetParent<Device>(source);
      // Convert.ToBoolean turns a null visibility value into false, so a device without a set
      // value hides the line.
      if (device == null || Convert.ToBoolean(device.PhysicalNetworkProperties.Visibility) == false)
      {
        Visibility = false;
        return;
      }

      // The port is looked up again here rather than taken from the cached first-level port.
      var firstLevelPort = NetworkHelper.GetPort(ConfiguratorCore.SolutionGraph, _physicalConnection);
      if (firstLevelPort == null)
      {
        Visibility = false;
        return;
      }

      Visibility = true;

      // Re-queried only after the line becomes visible, because the command's CanExecute returns
      // Visibility.
      if (RemoveConnectionCommand != null)
        RemoveConnectionCommand.RaiseCanExecuteChanged();

      var portPositionY = ConfiguratorLayoutHelper.GetAbsoluteYPosition(firstLevelPort);
      var portHeight = ConfiguratorLayoutHelper.GetHeight(firstLevelPort);

      var medium = _physicalConnection.TransmissionMedium;
      var wanAbsoluteYPosition = ConfiguratorLayoutHelper.GetAbsoluteYPosition(medium);
      var portBottomYPositon = portPositionY + portHeight;

      // If the medium lies within the port's height, the line has zero length at the medium's Y.
      // If the medium is below the port, the line runs from the port's bottom. Otherwise it runs
      // from the medium down to 2 below the port's top. The +6 reaches into the medium bar; for
      // example, a port bottom of 100 and a medium at 150 give a height of 56.
      if (wanAbsoluteYPosition > portPositionY && wanAbsoluteYPosition < portBottomYPositon)
      {
        Y = wanAbsoluteYPosition;
        Height = 0;
      }
      else if (wanAbsoluteYPosition >= portBottomYPositon)
      {
        Y = portBottomYPositon;
        Height = wanAbsoluteYPosition - Y + 6;
      }
      else
      {
        Y = wanAbsoluteYPosition;
        Height = portPositionY + 2 - Y;
      }
      // X comes from the layout helper's position for the connection source and does not depend on
      // which Y branch was taken.
      X = ConfiguratorLayoutHelper.GetXPositionForConnectionSource(ConfiguratorCore.SolutionGraph, _physicalConnection);
    }

    public sealed override void RegistCommands()
    {
      // Removal is allowed only while the line is visible.
      RemoveConnectionCommand = new DelegateCommand(OnRemoveConnectionCommand, () => { return Visibility; });
    }

    public override void UnregistCommands()
    {
      RemoveConnectionCommand = null;
    }
  }
}
