/*
 * Holds the per-configurator state of the network configurator (logical, physical or 24 V DC) and
 * answers graph queries for that view. The logger, placement service, product service and solution
 * graph are resolved from the service locator on first use and then cached. Most queries read the
 * solution graph and keep only items whose network type is in SupportedNetworkTypes, which
 * subclasses can override. The update methods pass the filtered networks, interfaces and
 * connections to ConfiguratorViewModel.UpdateRegionBy. Subclasses must supply GetConnectionStatus
 * and GetNetworkProperties, and the latter also drives the free-position search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.Helper;
using static Cyravex.Base.SelectionTool.GlobalConstants;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
  /// <summary>
  /// The constructor fixes the configurator type and placement location for the lifetime of the
  /// instance, so ImageType and the placement search always match the state that was created.
  /// </summary>
  internal abstract class ConfiguratorCoreState
  {
    #region fields

    /// <summary>
    /// These backing fields stay null until the matching lazy property below is first read; that
    /// property then fills and reuses the field.
    /// </summary>
    private ILogger _logger;
    private INetworkDevicePlacementService _networkDevicePlacementService;
    private IProductService _productService;
    private ISolutionGraph _solutionGraph;

    #endregion fields

    #region properties

    protected virtual string ArticleGraphicPropertyName => "LogicalNet";

    public ConfiguratorTypes ConfiguratorType { get; }

    /// <summary>
    ///   Typ der Placements-Location
    /// </summary>
    public PlacementLocations ConvertedConfiguratorType { get; private set; }

    public virtual string GraphicType => "LogicalNetXaml";

    /// <summary>
    ///   Typ über den die Übersetzung der Position im Grid erfolgt
    /// </summary>
    public ImageTypes ImageType
    {
      get
      {
        // Maps the configurator type to the image type used for grid position translation. Any
        // other enum value throws, so a new ConfiguratorTypes member needs a case here before
        // FindFreeDevicePosition can work, since that method passes ImageType on.
        switch (ConfiguratorType)
        {
          case ConfiguratorTypes.Logical:
            return ImageTypes.NetworkConfiguratorLogical;

          case ConfiguratorTypes.Physical:
            return ImageTypes.NetworkConfiguratorPhysical;

          case ConfiguratorTypes.Dc24Volt:
            return ImageTypes.NetworkConfiguratorDc24Volt;

          default:
            throw new NetworkConfiguratorException("ConfiguratorType not found");
        }
      }
    }

    /// <summary>
    /// This is true only while UpdateRegionForChangedPositionDevice runs its network update, so
    /// code that reads it during that update sees a drag-triggered refresh.
    /// </summary>
    public bool IsDragging { get; private set; }
    /// <summary>
    /// Resolution happens on first access, so ServiceLocator.Current must already be set up before
    /// any member that uses these properties is called.
    /// </summary>
    protected ILogger Logger => _logger ?? (_logger = ServiceLocator.Current.GetInstance<ILogger>());
    private INetworkDevicePlacementService NetworkDevicePlacementService => _networkDevicePlacementService ?? (_networkDevicePlacementService = ServiceLocator.Current.GetInstance<INetworkDevicePlacementService>());
    protected IProductService ProductService => _productService ?? (_productService = ServiceLocator.Current.GetInstance<IProductService>());
    protected ISolutionGraph SolutionGraph => _solutionGraph ?? (_solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>());
    /// <summary>
    /// Every filter method, GetPorts, GetNetworkCompatibleArticles and FindFreeDevicePosition read
    /// this value, so overriding it narrows or widens what the whole state shows.
    /// </summary>
    protected virtual IEnumerable<string> SupportedNetworkTypes => NetworkTypes.LogicalPhysicalTypes;

    /// <summary>Gets or sets the zoom factor. ( standard 1 ). Value > 0</summary>
    public double ZoomFactor { get; set; }

    #endregion properties

    #region constructors

    protected ConfiguratorCoreState(ConfiguratorTypes type, PlacementLocations convertedType)
    {
      // The zoom factor starts at 1, which means no scaling.
      ZoomFactor = 1;
      ConfiguratorType = type;
      ConvertedConfiguratorType = convertedType;
    }

    #endregion constructors

    #region methods

    /// <summary>
    /// The base version wires a logical connection by asking the receiver to connect to the sender;
    /// states for other configurator types can override this.
    /// </summary>
    public virtual void ConnectNetwork(NetworkInterfaceViewModel sender, NetworkInterfaceViewModel reciever)
    {
      reciever.ConnectLogical(sender);
    }

    public virtual InformationBaseViewModel CreateDevicePropertiesViewModel(ConfiguratorCore configuratorCore, Device device)
    {
      return new DevicePropertiesViewModel(configuratorCore, device);
    }

    public virtual InformationBaseViewModel CreateNetworkInterfacePropertiesViewModel(ConfiguratorCore configuratorCore, NetworkInterface networkInterface)
    {
      return new NetworkInterfacePropertiesViewModel(configuratorCore, networkInterface);
    }

    public virtual InformationBaseViewModel CreateNetworkPropertiesViewModel(ConfiguratorCore configuratorCore, Network network)
    {
      return new NetworkPropertiesViewModel(configuratorCore, network);
    }

    public virtual void DefineNetworkElements(ConfiguratorViewModel configuratorViewModel)
    {
      // Lade die Elemente für das Netzwerk
      configuratorViewModel.DefineLogicalElements();
    }

    /// <summary>
    /// The filter dereferences lc.Network, so each connection must have a network. The result is
    /// lazy and reads SupportedNetworkTypes again each time it is enumerated.
    /// </summary>
    private IEnumerable<LogicalConnection> FilterSupportedLogicalConnections(IEnumerable<LogicalConnection> allConnections)
    {
      return allConnections.Where(lc => SupportedNetworkTypes.Contains(lc.Network.NetworkType));
    }

    private IEnumerable<NetworkInterface> FilterSupportedNetworkInterfaces(IEnumerable<NetworkInterface> networkInterfaces)
    {
      return networkInterfaces.Where(n => SupportedNetworkTypes.Contains(n.NetworkType));
    }

    private IEnumerable<Network> FilterSupportedNetworks(IEnumerable<Network> networks)
    {
      return networks.Where(n => SupportedNetworkTypes.Contains(n.NetworkType));
    }

    /// <summary>
    /// Wraps the device in a one-item list and asks the placement service for free positions,
    /// passing the supported types, this state's GetNetworkProperties as the placement accessor,
    /// and ImageType.
    /// </summary>
    public Point FindFreeDevicePosition(Device device)
    {
      var devices = new List<Device>
      {
        device
      };

      // find free position in graph
      var placementContainerPositions = NetworkDevicePlacementService.FindFreeDevicePositions(devices, SupportedNetworkTypes, GetNetworkProperties, ImageType).ToList();
      // Exactly one result is expected for the one device; zero or several results throw.
      if (placementContainerPositions.Count != 1)
      {
        throw new Exception("placementData is not found");
      }

      var positionData = placementContainerPositions.First();

      var placementData = positionData.Item2;

      // A missing coordinate becomes 0. For example, placement X = 120 and Y = null gives
      // Point(120, 0).
      return new Point(placementData.X ?? 0, placementData.Y ?? 0);
    }

    /// <summary>
    ///   Gibt alle Identifiables der Subgraph-Darstellung zurück die sich seit dem OpenConfigurator verändert haben.
    /// </summary>
    public virtual IEnumerable<object> GetChangedIdentifiables()
    {
      // The base version returns the supported networks currently in the solution graph.
      return GetNetworks();
    }
    
    public IEnumerable<LogicalConnection> GetLogicalConnections(ConfiguratorCore configuratorCore)
    {
      // Reads from the core's SolutionGraph argument rather than the lazily resolved graph of this
      // state.
      var connections = configuratorCore.SolutionGraph.GetIdentifiableAssociations<LogicalConnection>();
      return FilterSupportedLogicalConnections(connections);
    }
    
    public virtual IEnumerable<Article> GetNetworkCompatibleArticles(Device device)
    {
      return SolutionProductHelper.GetNetworkCompatibleArticles(SolutionGraph, device, ProductService, SupportedNetworkTypes, false);
    }
    
    public IEnumerable<NetworkInterface> GetNetworkInterfaces(Article article)
    {
      // Only interfaces that are already connected are returned, and they are then narrowed to the
      // supported network types.
      var networkInterfaces = NetworkHelper.GetNetworkInterfaces(SolutionGraph, article, NetworkHelper.ConnectionMode.OnlyConnected);
      return FilterSupportedNetworkInterfaces(networkInterfaces);
    }
    
    public IEnumerable<Network> GetNetworks()
    {
      var networks = SolutionGraph.GetIdentifiables<Network>();
      return FilterSupportedNetworks(networks);
    }
    
    public IEnumerable<Network> GetNetworks(Device device)
    {
      var networks = NetworkHelper.GetNetworks(SolutionGraph, device);
      return FilterSupportedNetworks(networks);
    }
    
    public IEnumerable<Port> GetPorts(Article article)
    {
      // Each port's NetworkInterface is dereferenced, so it must be non-null.
      return ArticleHelper.GetPorts(SolutionGraph, article).Where(port => SupportedNetworkTypes.Contains(port.NetworkInterface.NetworkType));
    }

    public abstract bool GetConnectionStatus(NetworkInterfaceViewModel networkInterfaceViewModel);

    /// <summary>
    ///   Ruft die Platzierungswerte für logische Positionen ab
    /// </summary>
    /// <param name="device">Das Device von dem Sie die Platzierungswerte möchten</param>
    public abstract NetworkPlacement GetNetworkProperties(Device device);

    /// <summary>
    ///   Überschreibbare Methode zum Öffnen des Konfigurators. Diese wird aus CoreState heraus aufgerufen.
    /// </summary>
    public virtual void OpenConfigurator(ConfiguratorCore core, Device device)
    {
    }

    private void UpdateByLogicalConnections(ConfiguratorViewModel configuratorViewModel, IEnumerable<LogicalConnection> connections)
    {
      // The filtered list is materialised so that the emptiness check and the update share one
      // evaluation; an empty list skips UpdateRegionBy entirely.
      var logicalConnections = FilterSupportedLogicalConnections(connections).ToList();
      if (!logicalConnections.Any())
        return;

      configuratorViewModel.UpdateRegionBy(logicalConnections);
    }

    private void UpdateByNetworks(ConfiguratorViewModel configuratorViewModel, IEnumerable<Network> allNetworks)
    {
      // Same pattern as for connections: with no supported networks, neither the networks nor
      // their connections are updated.
      var networks = FilterSupportedNetworks(allNetworks).ToList();
      if (!networks.Any())
        return;

      configuratorViewModel.UpdateRegionBy(networks);

      // Das update für die logischen Konntektoren muss manuell ausgelöst werden. Diese sind sonst nicht sichtbar.
      var logicalConnections = networks.SelectMany(network => NetworkHelper.GetLogicalConnections(SolutionGraph, network));
      UpdateByLogicalConnections(configuratorViewModel, logicalConnections);
    }

    /// <summary>
    ///   Aktualisiert den Konfiguratior auf änderungen ( des logischen Netzwerks ). Ansonsten wird ein CollectionChange-event
    ///   erzeugt und der Network-Konfigurator reagiert entsprechend
    /// </summary>
    public virtual void UpdateRegionForChangedConnections(ConfiguratorViewModel configuratorViewModel, IEnumerable<object> firstObjects)
    {
      // The input is materialised once so that the three OfType passes do not enumerate the source
      // again. Objects of any other type are ignored, and Distinct drops duplicates within each
      // type. Unlike the private helpers, UpdateRegionBy is called three times even when a
      // sequence is empty.
      var objects = firstObjects.ToList();

      var networks = objects.OfType<Network>().Distinct();
      var networkInterfaces = objects.OfType<NetworkInterface>().Distinct();
      var logicalConnections = objects.OfType<LogicalConnection>().Distinct();

      configuratorViewModel.UpdateRegionBy(FilterSupportedNetworks(networks));
      configuratorViewModel.UpdateRegionBy(FilterSupportedNetworkInterfaces(networkInterfaces));
      configuratorViewModel.UpdateRegionBy(FilterSupportedLogicalConnections(logicalConnections));
    }

    /// <summary>
    ///   Aktualisiert den Konfiguratior auf änderungen der Positionen der Artikel im logischen Netzwerk. Ansonsten wird ein
    ///   CollectionChanged-event erzeugt und der Network-Konfigurator reagiert entsprechend
    /// </summary>
    /// <param name="article"></param>
    public virtual void UpdateRegionForChangedPositionArticle(Article article, ConfiguratorViewModel configuratorViewModel)
    {
      // Null networks are removed first because the network filter reads NetworkType from each
      // item.
      var networks = NetworkHelper.GetNetworks(SolutionGraph, article).Where(net => null != net);
      UpdateByNetworks(configuratorViewModel, networks);
    }

    /// <summary>
    ///   Aktualisiert den Konfiguratior auf änderungen der Positionen der Geräte im logischen Netzwerk. Ansonsten wird ein
    ///   CollectionChanged-event erzeugt und der Network-Konfigurator reagiert entsprechend
    /// </summary>
    /// <param name="device"></param>
    public virtual void UpdateRegionForChangedPositionDevice(Device device, ConfiguratorViewModel configuratorViewModel)
    {
      var networks = NetworkHelper.GetNetworks(SolutionGraph, device);

      // IsDragging is reset only when UpdateByNetworks returns normally.
      IsDragging = true;
      UpdateByNetworks(configuratorViewModel, networks);
      IsDragging = false;
    }
    
    /// <summary>
    ///   Aktualisiert den Konfiguratior auf änderungen der Sichtbarkeit der Geräte im logischen Netzwerk. Ansonsten wird ein
    ///   CollectionChanged-event erzeugt und der Network-Konfigurator reagiert entsprechend
    /// </summary>
    /// <param name="device"></param>
    public virtual void UpdateRegionForVisibilityChangedDevice(Device device, ConfiguratorViewModel configuratorViewModel)
    {
      // A visibility change refreshes only the device's logical connections, not its networks.
      var logicalConnections = NetworkHelper.GetLogicalConnections(SolutionGraph, device);
      UpdateByLogicalConnections(configuratorViewModel, logicalConnections);
    }

    #endregion methods
  }
}
