/*
 * Wraps one Network model as a configurator view-model that computes where its bus bar is drawn,
 * offers context-menu commands, and accepts network interfaces dropped onto it. The constructor
 * syncs properties before the commands exist, enables position and visibility notifications, and
 * then builds the Profinet IO system children. RefreshNetworkingProperties is the central update
 * path. It copies visibility from the model and recomputes Y and then X with position
 * notifications switched off. It then re-queries command availability and rebuilds or refreshes
 * the IO system children. Drops go through CanReceiveData, which ReceiveData checks again before
 * it issues a connect command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Helper;
using static Cyravex.Base.SelectionTool.GlobalConstants;
using Cyravex.Base.SelectionTool.Helper;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Popups;
using Cyravex.Windows.DragAndDrop;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator
{
  public class NetworkViewModel : ConfiguratorBaseViewModel, IDataReceiver
  {
    /// <summary>
    /// Set to null by Dispose; the null guards in NetworkName, NetworkType,
    /// RefreshNetworkingProperties and the confirm-position handlers rely on that.
    /// </summary>
    private Network _network;
    /// <summary>
    /// Filled only for networks whose type is "Ethernet", with one child view-model per connection
    /// of the network.
    /// </summary>
    private ObservableCollection<ProfinetIoSystemViewModel> _profinetIoSystems;
    private bool _visibility;

    /// <summary>
    /// The first refresh runs before RegistCommands, so the command properties are still null and
    /// the refresh has to null-check them. NotifyVisibilityChanged is set true only after that
    /// first refresh.
    /// </summary>
    public NetworkViewModel(Network network)
    {
      _network = network;
      RefreshNetworkingProperties();

      RegistCommands();

      NotifyPositionChanged = true;
      NotifyVisibilityChanged = true;

      RefreshProfinetIoSystems();
    }

    public DelegateCommand ConfirmPositionChangedCommand { get; private set; }
    public DelayedDelegateCommand CreateConnectedAsiSlaveCommand { get; private set; }
    public DelayedDelegateCommand CreateConnectedPowerSupplyCommand { get; private set; }

    /// <summary>
    /// A null type or any type not listed, such as "Dc24VoltRedundancy", falls to the default
    /// branch and yields an empty text id.
    /// </summary>
    public string MenuItemRemoveNetworkTextId
    {
      get
      {
        switch (NetworkType)
        {
          case "Ethernet":
            return "NetworkViewer.Properties.RemoveEthernet";
          case "Profibus":
            return "NetworkViewer.Properties.RemoveProfibus";
          case "Profinet":
            return "NetworkViewer.Properties.RemoveProfinet";
          case "AsInterface":
            return "NetworkViewer.Properties.RemoveAsInterface";
          case "Dc24Volt":
            return "NetworkViewer.Dc24Volt.RemoveDc24VoltNetwork";
          case "Wireless":
            return "NetworkViewer.Wireless.RemoveWirelessNetwork";
          default:
            return string.Empty;
        }
      }
    }

    internal Network Network { get { return _network; } }

    /// <summary>
    /// The setter ignores null or empty input, so the UI can never blank the model's name; change
    /// notification for this property comes from RefreshNetworkingProperties.
    /// </summary>
    public string NetworkName
    {
      get
      {
        return _network != null ? _network.Name : null;
      }
      set
      {
        if (_network == null)
          return;
        if (!string.IsNullOrEmpty(value))
          _network.Name = value;
      }
    }

    /// <summary>
    /// Feeds the bar-width formula of 6 per character plus 40; a 10-character name gives a width of
    /// 100, and a missing name gives 40.
    /// </summary>
    private int NetworkNameLength
    {
      get
      {
        return !string.IsNullOrEmpty(NetworkName) ? NetworkName.Length : 0;
      }
    }

    public string NetworkType
    {
      get
      {
        return _network != null ? _network.NetworkType : null;
      }
    }

    public ObservableCollection<ProfinetIoSystemViewModel> ProfinetIoSystems
    {
      get { return _profinetIoSystems; }
      set
      {
        if (Equals(value, _profinetIoSystems))
          return;

        _profinetIoSystems = value;
        RaisePropertyChanged(() => ProfinetIoSystems);
      }
    }
    
    public DelayedDelegateCommand RemoveNetworkCommand { get; private set; }
    public DelayedDelegateCommand TiaPortalOpennessExportCommand { get; private set; }

    /// <summary>
    /// Every assignment raises a notification, even when the value is unchanged; UpdateVisibility
    /// skips assignments that would not change it.
    /// </summary>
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

    /// <summary>
    /// Derives X and Width from the absolute X positions of the interfaces logically connected to
    /// this network. With no connections the default dimension is used. With one connection the bar
    /// is centred on that interface at name width. With several, redundancy bars span exactly from
    /// the leftmost to the rightmost interface. Other bars span both ends shifted by 8, or are
    /// centred at name width if that span is narrower.
    /// </summary>
    private void CalculateNetworkXDimension()
    {
      var logicalConnections = NetworkHelper.GetLogicalConnections(ConfiguratorCore.SolutionGraph, _network).ToList();

      if (!logicalConnections.Any())
      {
        SetDefaultDimension();
        return;
      }

      if (logicalConnections.Count() == 1)
      {

        var lConnection = logicalConnections.First();
        if (lConnection == null || lConnection.NetworkInterface == null)
        {
          SetDefaultDimension();
          return;
        }

        var width = 6 * NetworkNameLength + 40;
        var absoluteXPosition = ConfiguratorLayoutHelper.GetAbsoluteXPosition(lConnection.NetworkInterface);
        var positionX = absoluteXPosition - width / 2d;

        // If centring would push the bar left of 0, it is left-aligned on the interface instead;
        // for example, width 100 at interface X 30 gives -20, so X becomes 30.
        if (positionX < 0) positionX = absoluteXPosition;

        X = positionX;
        Width = width;
        return;
      }

      var minWidth = 6 * NetworkNameLength + 40;
      var positionXList = logicalConnections.Select(lConnection => ConfiguratorLayoutHelper.GetAbsoluteXPosition(lConnection.NetworkInterface)).ToList();

      // Redundancy bars ignore the name-based minimum width; X is shifted 3 right of the leftmost
      // interface while Width is the raw span.
      if (_network.NetworkType == "Dc24VoltRedundancy")
      {
        X = positionXList.Min() + 3;
        Width = positionXList.Max() - positionXList.Min();
        return;
      }

      var left = positionXList.Min() + 8;
      var right = positionXList.Max() + 8;

      // Example: interfaces at 100 and 150 with minWidth 100 give left 108 and right 158. The span
      // of 50 is not wider than 100, so the centre is 133, X is 83 and Width is 100.
      if (right - left > minWidth)
      {
        X = left;
        Width = right - left;
      }
      else
      {
        var center = (left + right) / 2;
        X = center - minWidth / 2d;
        Width = minWidth;
      }
    }

    /// <summary>
    /// A redundancy network with at least one connected device is placed 148 below the first
    /// device's absolute Y. Otherwise, including a redundancy network with no devices, the stored
    /// position is used, or 20 if none is stored.
    /// </summary>
    private void CalculateNetworkYDimension()
    {
      if (_network.NetworkType == "Dc24VoltRedundancy")
      {
        var devices = ConfiguratorCore.SolutionGraph.GetConnectedDevices(_network).ToList();
        if (devices.Any())
        {
          var height = ConfiguratorLayoutHelper.CalculatAbsolutYPosition(devices.First());
          Y = height + 148;
          return;
        }
      }
      Y = _network.NetworkingPositionY.HasValue ? _network.NetworkingPositionY.Value : 20;
    }

    public override void Dispose()
    {
      base.Dispose();
      _network = null;
      _profinetIoSystems = null;
    }

    public override object GetNetworkComponent()
    {
      return _network;
    }

    private bool OnConfirmPositionChangedCanExecute()
    {
      return _network != null;
    }

    /// <summary>
    /// Only Y is sent to the command, because X is always recomputed from the connected interfaces.
    /// </summary>
    private void OnConfirmPositionChangedExecute()
    {
      if (_network == null) return;

      var command = new NetworkingPositionChangedCommand();
      command.PositionTuples.Add(new NetworkingPositionChangedCommand.PositionTuple { NetworkComponent = Network, Y = Y });

      command.Execute(null);
    }

    private bool OnCreateConnectedAsiSlaveCommandCanExecute()
    {
      return _network.NetworkType == "AsInterface";
    }

    /// <summary>
    /// Checks the condition again, because Execute can be reached without a prior CanExecute query.
    /// </summary>
    private void OnCreateConnectedAsiSlaveCommandExecute()
    {
      if (!OnCreateConnectedAsiSlaveCommandCanExecute()) return;
      ConfiguratorLayoutHelper.RaiseOpenInfoPopup(new AsiChooserPopupViewModel(ConfiguratorCore, _network));
    }

    private bool OnCreateConnectedPowerSupplyCanExecute()
    {
      return Dc24VoltConfiguratorHelper.CanCreateConnectedPowerSupply(ConfiguratorCore, _network);
    }

    private void OnCreateConnectedPowerSupplyExecute()
    {
      Dc24VoltConfiguratorHelper.CreateConnectedPowerSupply(ConfiguratorCore, _network);
    }

    /// <summary>
    /// Hidden networks and DC 24 V redundancy networks cannot be removed from this view.
    /// </summary>
    private bool OnRemoveNetworkCommandCanExecute()
    {
      return Visibility && !Dc24VoltNetworkHelper.IsRedundancyNetwork(ConfiguratorCore.SolutionGraph, ConfiguratorCore.ProductService, Network);
    }

    private void OnRemoveNetworkCommandExecute()
    {
      var command = new RemoveNetworkComponentsCommand();
      command.Networks = new[] { _network };
      command.PlacementLocation = ConfiguratorCore.ConvertConfiguratorType();
      command.Execute(null);
    }

    /// <summary>
    /// The parameter is not used; membership in ConfiguratorCore.SelectedObjects decides the state,
    /// and true is written only when the item is not already selected.
    /// </summary>
    public override void OnSelectedObjectsChanged(IEnumerable<object> selectedObjects)
    {
      if (ConfiguratorCore.SelectedObjects.OfType<Network>().Contains(_network))
      {
        if (!IsSelected)
          IsSelected = true;
        return;
      }
      IsSelected = false;
    }

    /// <summary>
    /// Neither handler depends on this network; each call creates a fresh export command and asks
    /// it.
    /// </summary>
    private static bool OnTiaPortalOpennessExportCommandCanExecute()
    {
      var command = new TiaPortalOpennessExportCommand();
      return command.CanExecute(null);
    }

    private static void OnTiaPortalOpennessExportCommandExecute()
    {
      var command = new TiaPortalOpennessExportCommand();
      command.Execute(null);
    }

    public override void Refresh()
    {
      RefreshNetworkingProperties();
    }

    /// <summary>
    /// Visibility is synced first because geometry is computed only for visible bars. Position
    /// notifications are switched off while Y and then X are assigned, and switched on again
    /// afterwards. Each command is null-checked because it is null before RegistCommands and after
    /// UnregistCommands.
    /// </summary>
    public sealed override void RefreshNetworkingProperties()
    {
      if (_network == null) return;
      RaisePropertyChanged(() => NetworkName);

      UpdateVisibility();

      if (Visibility)
      {
        NotifyPositionChanged = false;
        CalculateNetworkYDimension();
        CalculateNetworkXDimension();
        NotifyPositionChanged = true;
      }

      if (TiaPortalOpennessExportCommand != null)
        TiaPortalOpennessExportCommand.RaiseCanExecuteChanged();


      if (ConfirmPositionChangedCommand != null)
        ConfirmPositionChangedCommand.RaiseCanExecuteChanged();

      if (RemoveNetworkCommand != null)
        RemoveNetworkCommand.RaiseCanExecuteChanged();

      if (CreateConnectedPowerSupplyCommand != null)
        CreateConnectedPowerSupplyCommand.RaiseCanExecuteChanged();


      RefreshProfinetIoSystems();
    }

    /// <summary>
    /// Skips non-Ethernet networks. During a drag, existing children are refreshed in place rather
    /// than replaced. Otherwise a new collection is built, one child per connection, and assigning
    /// it raises a change notification.
    /// </summary>
    private void RefreshProfinetIoSystems()
    {
      if (_network.NetworkType != "Ethernet") 
        return;

      if (ConfiguratorCore.IsDragging && ProfinetIoSystems != null)
      {
        ProfinetIoSystems.ForEach(p => p.Refresh());
      }
      else
      {
        var connections = ConfiguratorCore.SolutionGraph.GetConnections(_network);
        ProfinetIoSystems = new ObservableCollection<ProfinetIoSystemViewModel>(connections.Select(connection => new ProfinetIoSystemViewModel(this, connection)));
      }
    }

    public sealed override void RegistCommands()
    {
      ConfirmPositionChangedCommand = new DelegateCommand(OnConfirmPositionChangedExecute, OnConfirmPositionChangedCanExecute);
        TiaPortalOpennessExportCommand = new DelayedDelegateCommand(OnTiaPortalOpennessExportCommandExecute, OnTiaPortalOpennessExportCommandCanExecute);
        RemoveNetworkCommand = new DelayedDelegateCommand(OnRemoveNetworkCommandExecute, OnRemoveNetworkCommandCanExecute);
        CreateConnectedPowerSupplyCommand = new DelayedDelegateCommand(OnCreateConnectedPowerSupplyExecute, OnCreateConnectedPowerSupplyCanExecute);
        CreateConnectedAsiSlaveCommand = new DelayedDelegateCommand(OnCreateConnectedAsiSlaveCommandExecute, OnCreateConnectedAsiSlaveCommandCanExecute);
    }

    /// <summary>
    /// X 20 with name-based width; for a 10-character name this gives Width 100.
    /// </summary>
    public void SetDefaultDimension()
    {
      X = 20;
      Width = 6 * NetworkNameLength + 40;
    }

    /// <summary>
    /// Nulling the commands makes the refresh path skip its RaiseCanExecuteChanged calls.
    /// </summary>
    public override void UnregistCommands()
    {
      ConfirmPositionChangedCommand = null;
      TiaPortalOpennessExportCommand = null;
      RemoveNetworkCommand = null;
      CreateConnectedPowerSupplyCommand = null;
      CreateConnectedAsiSlaveCommand = null;
    }

    /// <summary>
    /// The early return makes the layout helper's VisibilityChanged callback fire only on an actual
    /// change, and only when it is registered and NotifyVisibilityChanged is set.
    /// </summary>
    private void UpdateVisibility()
    {
      if (Visibility == _network.NetworkingVisibility)
        return;

      Visibility = _network.NetworkingVisibility;

      if (ConfiguratorLayoutHelper.VisibilityChanged != null && NotifyVisibilityChanged)
        ConfiguratorLayoutHelper.VisibilityChanged(_network);
    }

    /// <summary>
    /// Only NetworkInterfaceViewModel payloads are accepted. If either side is "Dc24Volt", both
    /// sides must be, the network must not be a redundancy network, and the network and the
    /// interface must not both already have a power supply. Otherwise the types must match, or a
    /// "Profinet" interface may go onto an "Ethernet" network, but not the other way round.
    /// </summary>
    public bool CanReceiveData(object data)
    {
      var networkInterface = data as NetworkInterfaceViewModel;

      if (networkInterface == null)
        return false;

      if (NetworkType == "Dc24Volt" || networkInterface.NetworkType == "Dc24Volt")
      {
        if (NetworkType != networkInterface.NetworkType)
          return false;

        if (Dc24VoltNetworkHelper.IsRedundancyNetwork(ConfiguratorCore.SolutionGraph, ConfiguratorCore.ProductService, Network))
          return false;

        var networkHasPowerSupply = Dc24VoltConfiguratorHelper.HasPowerSupply(ConfiguratorCore, Network);
        var interfaceHasPowerSupply = Dc24VoltConfiguratorHelper.HasPowerSupply(ConfiguratorCore, networkInterface.NetworkInterface);

        return !(networkHasPowerSupply && interfaceHasPowerSupply);
      }

      return NetworkType == networkInterface.NetworkType ||
             (NetworkType == "Ethernet" && networkInterface.NetworkType == "Profinet");
    }

    public void ReceiveData(object data)
    {
      var networkInterface = data as NetworkInterfaceViewModel;
      if (networkInterface == null)
        return;

      // The check is repeated so that a direct call cannot create a connection that the drop check
      // would reject.
      if (!CanReceiveData(data))
        return;

      var cmd = new ConnectWithNetworkCommand
      {
        LeftConnection = new LogicalConnectionMetaInfo {NetworkInterface = networkInterface.NetworkInterface},
        Network = new LogicalConnectionMetaInfo {Network = Network}
      };
      cmd.Execute(null);
    }
  }
}
