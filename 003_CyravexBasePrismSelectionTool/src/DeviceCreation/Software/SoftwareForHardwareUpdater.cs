/*
 * Creates or reuses software devices in the solution graph and links them to hardware devices,
 * driven by a sequence of meta infos. The public Update resets the shared _changedElements list,
 * then hands each meta info to the private Update, which branches on the software device type.
 * Each branch takes the device already named in the meta info or builds a new one through a
 * factory or SoftwareDeviceCreationHelper. It then adds or removes connections, rewrites stored
 * user selections, or applies catalog articles chosen from option paths derived from the hardware
 * device type. Each created device and each added or removed connection that these helpers record
 * ends up in the list the public Update returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.DeviceCreation;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation.Software
{
  /// <summary>
  /// Across calls it keeps only _changedElements, which each public Update call replaces with a
  /// fresh list.
  /// </summary>
  public class SoftwareForHardwareUpdater : ISoftwareForHardwareUpdater
  {
    /// <summary>
    /// Stays null until the public Update runs, so every private helper that appends to it must
    /// only be reached from inside that call.
    /// </summary>
    List<GraphElement> _changedElements;

    public SoftwareForHardwareUpdater(ISolutionGraph solutionGraph, IProductService productService,
      Locale.ILocaleAppComponent localeAppComponent, IDeviceFactoryService deviceFactoryService)
    {
      SolutionGraph = solutionGraph;
      ProductService = productService;
      LocaleAppComponent = localeAppComponent;
      DeviceFactoryService = deviceFactoryService;
    }

    public IDeviceFactoryService DeviceFactoryService { get; set; }

    public Locale.ILocaleAppComponent LocaleAppComponent { get; set; }

    /// <summary>
    /// An iterator, so every enumeration rebuilds the single pair it yields: the F-CPU "JA" option
    /// path paired with the "NEIN" option path. It is passed to SoftwareDeviceCreationHelper both
    /// when a new device is created and when articles are added to an existing one.
    /// </summary>
    private static IEnumerable<KeyValuePair<KeyValuePair<string, IScalarTypeDictionary<string, object>>, KeyValuePair<string, IScalarTypeDictionary<string, object>>>> NotDowngradeAbleGraphPathValues
    {
      get
      {
        var step7V13AdvancedProtection = SoftwareDeviceCreationHelper.CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V14.STEP7V14.STEP7F-CPUAuswahl.F-CPUJA");
        var step7V13SingleUserProtection = SoftwareDeviceCreationHelper.CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V14.STEP7V14.STEP7F-CPUAuswahl.F-CPUNEIN");

        yield return new KeyValuePair<KeyValuePair<string, IScalarTypeDictionary<string, object>>, KeyValuePair<string, IScalarTypeDictionary<string, object>>>(step7V13AdvancedProtection, step7V13SingleUserProtection);
      }
    }

    public IProductService ProductService { get; set; }

    public ISolutionGraph SolutionGraph { get; set; }

    /// <summary>
    /// A null device returns at once. Create, Add and Connect add one new connection of the meta
    /// info's ConnectionType from the software device to the hardware device. Any other action
    /// removes the direct connections between the two devices.
    /// </summary>
    private void CreateConnectionsForSelectedDevices(SoftwareDeviceMetaInfos softwareDeviceMetaInfo, Device softwareDevice)
    {
      if (null == softwareDevice) { return; }

      // These three actions count as linking;
      // CreateConnectionsForSelectedSimaticNetSoftwareDevices and SetUserSelections use the same
      // three.
      if (softwareDeviceMetaInfo.Action == SoftwareDeviceMetaInfos.Actions.Create || softwareDeviceMetaInfo.Action == SoftwareDeviceMetaInfos.Actions.Add || softwareDeviceMetaInfo.Action == SoftwareDeviceMetaInfos.Actions.Connect)
      {
        var connection = SolutionFactory.CreateConnection();
        _changedElements.Add(connection);
        connection.ConnectionType = softwareDeviceMetaInfo.ConnectionType;
        ConnectionHelper.Add(SolutionGraph, connection, softwareDevice, softwareDeviceMetaInfo.HardwareDevice);

        return;
      }

      //it is "connect existing"
      var connectionsToRemove = ConnectionHelper.GetDirectOutgoingConnections(SolutionGraph, softwareDevice).ToList();
      // Only connections whose target is this hardware device are kept, so links from the software
      // device to other devices survive the removal.
      connectionsToRemove = connectionsToRemove.Where(conn => conn.Target == softwareDeviceMetaInfo.HardwareDevice).ToList();

      var incomingConnectionsToRemove = ConnectionHelper.GetDirectIncomingConnections(SolutionGraph, softwareDevice).ToList();
      // The mirror filter for incoming connections, so links in either direction between the two
      // devices are removed.
      incomingConnectionsToRemove = incomingConnectionsToRemove.Where(conn => conn.Source == softwareDeviceMetaInfo.HardwareDevice).ToList();

      var allConnectionsToRemove = new List<Connection>();
      allConnectionsToRemove.AddRange(connectionsToRemove);
      allConnectionsToRemove.AddRange(incomingConnectionsToRemove);

      // Recorded before removal, so the caller sees removed connections among the changed elements
      // as well.
      _changedElements.AddRange(allConnectionsToRemove);
      foreach (var connection in allConnectionsToRemove)
      { ConnectionHelper.Remove(SolutionGraph, connection); }
    }

    /// <summary>
    /// Same branching as CreateConnectionsForSelectedDevices, but linking goes through the device
    /// modifier. It uses the fixed "SimaticNetSoftwareIpc" connection type instead of the meta
    /// info's ConnectionType and then calls CreateUserSelection. Connections made this way are not
    /// added to _changedElements here; only removed ones are.
    /// </summary>
    private void CreateConnectionsForSelectedSimaticNetSoftwareDevices(SoftwareDeviceMetaInfos softwareDeviceMetaInfo, Device softwareDevice)
    {
      if (null == softwareDevice) { return; }

      if (softwareDeviceMetaInfo.Action == SoftwareDeviceMetaInfos.Actions.Create || softwareDeviceMetaInfo.Action == SoftwareDeviceMetaInfos.Actions.Add || softwareDeviceMetaInfo.Action == SoftwareDeviceMetaInfos.Actions.Connect)
      {
        var deviceModifier = DeviceFactoryService.GetDeviceModifier(SolutionGraph, softwareDevice);

        deviceModifier.CreateOutgoingConnection(softwareDeviceMetaInfo.HardwareDevice, "SimaticNetSoftwareIpc");
        deviceModifier.CreateUserSelection();

        return;
      }

      //it is "connect existing"
      var connectionsToRemove = ConnectionHelper.GetDirectOutgoingConnections(SolutionGraph, softwareDevice).ToList();
      connectionsToRemove = connectionsToRemove.Where(conn => conn.Target == softwareDeviceMetaInfo.HardwareDevice).ToList();

      var incomingConnectionsToRemove = ConnectionHelper.GetDirectIncomingConnections(SolutionGraph, softwareDevice).ToList();
      incomingConnectionsToRemove = incomingConnectionsToRemove.Where(conn => conn.Source == softwareDeviceMetaInfo.HardwareDevice).ToList();

      var allConnectionsToRemove = new List<Connection>();
      allConnectionsToRemove.AddRange(connectionsToRemove);
      allConnectionsToRemove.AddRange(incomingConnectionsToRemove);

      _changedElements.AddRange(allConnectionsToRemove);
      foreach (var connection in allConnectionsToRemove)
      { ConnectionHelper.Remove(SolutionGraph, connection); }
    }

    /// <summary>
    /// Turns the software type and its single hardware device into option paths. STEP7 V13 and V14
    /// share one builder, and so do WinCC V13 and V14. Every other listed or unknown type yields an
    /// empty sequence. Example: STEP7V14 on an S7_1200 whose Failsafe property is not
    /// StandardAndFailsafe gives Controller-1200 and F-CPUNEIN.
    /// </summary>
    private IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> CreateGraphPathValues(SoftwareDeviceMetaInfos softwareDeviceMetaInfo)
    {
      switch (softwareDeviceMetaInfo.SoftwareDeviceType)
      {
        case "STEP7V14":
        case "STEP7V13": return GetStep7SoftwareGraphPathValues(new List<Device> { softwareDeviceMetaInfo.HardwareDevice });
        case "WinCCV14":
        case "WinCCV13": return GetWinCcSoftwareGraphPathValues(new List<Device> { softwareDeviceMetaInfo.HardwareDevice });
        case "S7_1500_Software_Controller":
        case "WinCCV74":
        case "WinCCV73":
        case "WinCCV72":
        case "WinCCV70":
        case "WinCCV62":
        case "OpenDevelopmentKit":
        case "OpenDevelopmentKitTarget":
        case "OpenDevelopmentKitTargetBundle":
        case "FieldPgM5":
        case "FieldPgM4":
          return Enumerable.Empty<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();
        default: return Enumerable.Empty<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();
      }
    }

    /// <summary>
    /// The device name comes from BusinessCommandHelper using the current culture. The helper
    /// returns the new device together with the articles chosen from the option paths.
    /// </summary>
    private KeyValuePair<Device, IEnumerable<IArticle>> CreateSoftwareDevice(SoftwareDeviceMetaInfos softwareDeviceMetaInfo, ISolutionGraph solutionGraph)
    {
      var graphPathValues = CreateGraphPathValues(softwareDeviceMetaInfo).ToList();
      var project = softwareDeviceMetaInfo.Project;
      var deviceName = Base.Prism.SelectionTool.Commands.Business.BusinessCommandHelper.CreateDeviceName(ProductService, SolutionGraph, project, softwareDeviceMetaInfo.SoftwareDeviceType, LocaleAppComponent.CurrentCulture);
      return SoftwareDeviceCreationHelper.AddNewSoftwareDevice(solutionGraph, project, deviceName, softwareDeviceMetaInfo.SoftwareDeviceType, graphPathValues, NotDowngradeAbleGraphPathValues);
    }

    /// <summary>
    /// When the meta info already carries a device, that device is reused. Its articles come from
    /// GetSoftwareDevice only when softwareFromCat is true; otherwise the list is empty. Only a
    /// newly created device is recorded in _changedElements. Example: S7_1500_Software_Controller
    /// passes false, so an existing controller gets no articles, while a new one is still built
    /// through CreateSoftwareDevice, here with no option paths.
    /// </summary>
    private Tuple<Device, List<IArticle>> GetDeviceAndArticles(SoftwareDeviceMetaInfos softwareDeviceMetaInfo, bool softwareFromCat)
    {
      if (null != softwareDeviceMetaInfo.SoftwareDevice)
      { return new Tuple<Device, List<IArticle>>(softwareDeviceMetaInfo.SoftwareDevice, softwareFromCat ? GetSoftwareDevice(softwareDeviceMetaInfo, SolutionGraph).ToList() : Enumerable.Empty<IArticle>().ToList()); }

      var device = CreateSoftwareDevice(softwareDeviceMetaInfo, SolutionGraph);
      _changedElements.Add(device.Key);

      return new Tuple<Device, List<IArticle>>(device.Key, device.Value.ToList());
    }

    /// <summary>
    /// Always builds through the "FieldPgM5" factory, with the factory service resolved from
    /// ServiceLocator and not from the DeviceFactoryService property. Both branches return an empty
    /// article list, so the default article update in Update never runs for this type.
    /// </summary>
    private Tuple<Device, List<IArticle>> GetFieldPgDevice(SoftwareDeviceMetaInfos softwareDeviceMetaInfo)
    {
      if (null != softwareDeviceMetaInfo.SoftwareDevice)
      { return new Tuple<Device, List<IArticle>>(softwareDeviceMetaInfo.SoftwareDevice, new List<IArticle>()); }

      var factory = ServiceLocator.Current.GetInstance<IDeviceFactoryService>().GetFactory("FieldPgM5", SolutionGraph);
      var deviceName = Base.Prism.SelectionTool.Commands.Business.BusinessCommandHelper.CreateDeviceName(ProductService, SolutionGraph, softwareDeviceMetaInfo.Project, "FieldPgM5", LocaleAppComponent.CurrentCulture);
      var device = factory.CreateDevice(softwareDeviceMetaInfo.Project, deviceName);

      _changedElements.Add(device);
      return new Tuple<Device, List<IArticle>>(device, new List<IArticle>());
    }

    /// <summary>
    /// Unlike the FieldPg and SINEMA getters, this one uses the injected DeviceFactoryService
    /// property. As there, a reused device and a new one both come back with no articles.
    /// </summary>
    private Tuple<Device, List<IArticle>> GetSimaticNetSoftwareDevice(SoftwareDeviceMetaInfos softwareDeviceMetaInfo)
    {
      if (null != softwareDeviceMetaInfo.SoftwareDevice)
      { return new Tuple<Device, List<IArticle>>(softwareDeviceMetaInfo.SoftwareDevice, new List<IArticle>()); }

      var factory = DeviceFactoryService.GetFactory("SimaticNetSoftware", SolutionGraph);
      var deviceName = Base.Prism.SelectionTool.Commands.Business.BusinessCommandHelper.CreateDeviceName(ProductService, SolutionGraph, softwareDeviceMetaInfo.Project, "SimaticNetSoftware", LocaleAppComponent.CurrentCulture);
      var device = factory.CreateDevice(softwareDeviceMetaInfo.Project, deviceName);

      _changedElements.Add(device);
      return new Tuple<Device, List<IArticle>>(device, new List<IArticle>());
    }

    /// <summary>
    /// Returns the articles added to the meta info's existing device. If the type yields no option
    /// paths, the helper is not called and the result is empty.
    /// </summary>
    private IEnumerable<IArticle> GetSoftwareDevice(SoftwareDeviceMetaInfos softwareDeviceMetaInfo, ISolutionGraph solutionGraph)
    {
      var graphPathValues = CreateGraphPathValues(softwareDeviceMetaInfo).ToList();
      if (graphPathValues.Any())
      { return SoftwareDeviceCreationHelper.AddToExistingSoftwareDevice(solutionGraph, softwareDeviceMetaInfo.SoftwareDevice, graphPathValues, NotDowngradeAbleGraphPathValues); }

      return Enumerable.Empty<IArticle>();
    }

    /// <summary>
    /// Each hardware family present adds one CPU type option, so several families give several
    /// entries. Exactly one F-CPU option is always added: JA when any device has Failsafe equal to
    /// StandardAndFailsafe, otherwise NEIN. The result is therefore never empty. Example: one
    /// S7_1500 marked StandardAndFailsafe gives Controller-1500 and F-CPUJA.
    /// </summary>
    private static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetStep7SoftwareGraphPathValues(IEnumerable<Device> devices)
    {
      var devicesList = devices.ToList();

      var result = new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();
      var s71500Devices = devicesList.Where(device => device.DeviceTypeId == "S7_1500");
      var s71200Devices = devicesList.Where(device => device.DeviceTypeId == "S7_1200");
      var s7300Devices = devicesList.Where(device => device.DeviceTypeId == "S7_300");
      var s7400Devices = devicesList.Where(device => device.DeviceTypeId == "S7_400");
      var s71500SoftwareControllerDevices = devicesList.Where(device => device.DeviceTypeId == "S7_1500_Software_Controller");
      var srmSafeDevices = devicesList.Where(device => (string)device.Properties.GetKeyValue("Failsafe") == "StandardAndFailsafe");

      if (s71500Devices.Any())
      { result.Add(SoftwareDeviceCreationHelper.CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V13.STEP7V13.STEP7CPUTypauswahl.Controller-1500")); }
      if (s71200Devices.Any())
      { result.Add(SoftwareDeviceCreationHelper.CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V13.STEP7V13.STEP7CPUTypauswahl.Controller-1200")); }
      if (s7300Devices.Any())
      { result.Add(SoftwareDeviceCreationHelper.CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V13.STEP7V13.STEP7CPUTypauswahl.Controller-300")); }
      if (s7400Devices.Any())
      { result.Add(SoftwareDeviceCreationHelper.CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V13.STEP7V13.STEP7CPUTypauswahl.Controller-400")); }
      if (s71500SoftwareControllerDevices.Any())
      { result.Add(SoftwareDeviceCreationHelper.CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V13.STEP7CPUTypauswahl.Controller-1500SW")); }


      // TIA V14 Particular 
      if (srmSafeDevices.Any())
      { result.Add(SoftwareDeviceCreationHelper.CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V14.STEP7V14.STEP7F-CPUAuswahl.F-CPUJA")); }
      else
      { result.Add(SoftwareDeviceCreationHelper.CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V14.STEP7V14.STEP7F-CPUAuswahl.F-CPUNEIN")); }

      return result;
    }

    /// <summary>
    /// An instance method because IPC detection needs ProductService. The ES option is always
    /// appended, so the result is never empty and GetSoftwareDevice always calls the helper for
    /// WinCC types.
    /// </summary>
    private IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetWinCcSoftwareGraphPathValues(IEnumerable<Device> devices)
    {
      var devicesList = devices.ToList();

      var result = new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();
      var basicDevices = devicesList.Where(device => device.DeviceTypeId == "BasicPanel");
      var basicDevices2ndGen = devicesList.Where(device => device.DeviceTypeId == "BasicPanel2nd");
      var comfortDevices = devicesList.Where(device => device.DeviceTypeId == "ComfortPanel");
      var mobileDevices = devicesList.Where(device => device.DeviceTypeId == "MobilePanel");
      var mobileDevices2ndGen = devicesList.Where(device => device.DeviceTypeId == "MobilePanel2nd");
      // Devices are matched by asking IpcHelper with their DeviceTypeId, not by one fixed id like
      // the panel filters.
      var ipcDevices = devicesList.Where(device => IpcHelper.IsIpc(ProductService, device.DeviceTypeId));

      if (basicDevices.Any())
      { result.Add(SoftwareDeviceCreationHelper.CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCHMITypen.BasicPanels")); }

      if (basicDevices2ndGen.Any())
      { result.Add(SoftwareDeviceCreationHelper.CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCHMITypen.BasicPanels2ndGen")); }

      // Comfort and mobile panels share a single ComfortPanels entry, so having both adds it only
      // once.
      if (comfortDevices.Any() || mobileDevices.Any())
      { result.Add(SoftwareDeviceCreationHelper.CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCHMITypen.ComfortPanels")); }

      if (mobileDevices2ndGen.Any())
      { result.Add(SoftwareDeviceCreationHelper.CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCHMITypen.MobilePanels2ndGen")); }

      if (ipcDevices.Any())
      {
        // This option path sits under WinCCV13, unlike the other WinCC paths here.
        const string optionValue = "ConfigurationWizard.Software.WinCCV13.Pcscada";
        result.Add(SoftwareDeviceCreationHelper.CreateGraphPathValueForListOptionValue(optionValue));
      }

      result.Add(SoftwareDeviceCreationHelper.CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCESRTOptionen.ES"));

      return result;
    }

    /// <summary>
    /// Reads the stored selections, with an empty default when none are stored. It drops both IPC
    /// keys and adds AssociateWithIpc back as "True" or "False". ExistingIpc is added back only for
    /// linking actions, so any other action leaves it removed. Removing the keys first keeps each
    /// key present at most once in the saved string.
    /// </summary>
    private static void SetUserSelections(SoftwareDeviceMetaInfos info, Device softwareDevice)
    {
      var currentUserSelections = UserSelectionPersistenceHelper.GetUserSelections(softwareDevice, device => Enumerable.Empty<KeyValuePair<string, string>>(), "UserSelections").ToList();

      currentUserSelections = currentUserSelections.Where(item => item.Key != "SoftwareControllerConfigurator.MainPage.AssociateWithIpc").ToList();
      currentUserSelections = currentUserSelections.Where(item => item.Key != "SoftwareControllerConfigurator.MainPage.ExistingIpc").ToList();

      var associateWithIpc = info.Action == SoftwareDeviceMetaInfos.Actions.Create || info.Action == SoftwareDeviceMetaInfos.Actions.Add || info.Action == SoftwareDeviceMetaInfos.Actions.Connect ? bool.TrueString : bool.FalseString;
      currentUserSelections.Add(new KeyValuePair<string, string>("SoftwareControllerConfigurator.MainPage.AssociateWithIpc", associateWithIpc));

      if (info.Action == SoftwareDeviceMetaInfos.Actions.Create || info.Action == SoftwareDeviceMetaInfos.Actions.Add || info.Action == SoftwareDeviceMetaInfos.Actions.Connect)
      {
        // For linking actions HardwareDevice must be set, because its Id is read here.
        currentUserSelections.Add(new KeyValuePair<string, string>("SoftwareControllerConfigurator.MainPage.ExistingIpc", info.HardwareDevice.Id));
      }


      // The list is turned into one formatted value and written onto the device's user-selections
      // property, replacing what was read above.
      var formattedUserSelections = UserSelectionPersistenceHelper.GetFormattedUserSelections(currentUserSelections);

      UserSelectionPersistenceHelper.SetUserSelectionsProperty(softwareDevice, formattedUserSelections);
    }

    /// <summary>
    /// The returned sequence is the same list instance that the helpers appended to. The devices
    /// list is used only so that the device produced for a combined meta info can be fetched right
    /// after its own update.
    /// </summary>
    public IEnumerable<GraphElement> Update(IEnumerable<SoftwareDeviceMetaInfos> metaInfos)
    {
      _changedElements = new List<GraphElement>();
      var devices = new List<Device>();

      foreach (var metaInfo in metaInfos)
      {
        devices.Add(Update(metaInfo));
        // A combined meta info causes a second update. Its new meta info uses the device just
        // returned, the new hardware device type, null, the same action and the combined info's
        // connection type.
        if (metaInfo is SoftwareAndHardwareDevicesMetaInfos)
        {
          var info = (metaInfo as SoftwareAndHardwareDevicesMetaInfos);
          var createdDevice = devices.Last();

          var newMetaInfo = new SoftwareDeviceMetaInfos(info.Project, createdDevice, info.NewHardwareDeviceType, null, info.Action, info.ConnectionTypeSoftwareDeviceToNewHardwareDevice);
          devices.Add(Update(newMetaInfo));
        }
      }
      return _changedElements;
    }

    /// <summary>
    /// Special types return right after their own branch. Every other type takes the catalog path:
    /// gets or creates the device with articles, applies their MLFBs, then adjusts connections.
    /// S7_1500_Software_Controller changes no connections and only rewrites user selections.
    /// </summary>
    private Device Update(SoftwareDeviceMetaInfos softwareDeviceMetaInfo)
    {
      switch (softwareDeviceMetaInfo.SoftwareDeviceType)
      {
        case "S7_1500_Software_Controller":
          {
            var result = GetDeviceAndArticles(softwareDeviceMetaInfo, false);
            SetUserSelections(softwareDeviceMetaInfo, result.Item1);
            return result.Item1;
          }
        case "SimaticNetSoftware":
          {
            var result = GetSimaticNetSoftwareDevice(softwareDeviceMetaInfo);
            CreateConnectionsForSelectedSimaticNetSoftwareDevices(softwareDeviceMetaInfo, result.Item1);
            return result.Item1;
          }
        case "FieldPgM5":
          {
            var result = GetFieldPgDevice(softwareDeviceMetaInfo);
            CreateConnectionsForSelectedDevices(softwareDeviceMetaInfo, result.Item1);
            return result.Item1;
          }
        case "SinemaRemoteConnect":
          {
            var result = GetSinemaRemoteConnectDevice(softwareDeviceMetaInfo);
            CreateConnectionsForSelectedDevices(softwareDeviceMetaInfo, result.Item1);
            return result.Item1;
          }
      }

      var deviceAndArticles = GetDeviceAndArticles(softwareDeviceMetaInfo, true);
      var articles = deviceAndArticles.Item2;
      var device = deviceAndArticles.Item1;

      // Only the MLFB of each article is passed on. For a reused device whose type yields no
      // option paths, this is an empty sequence.
      UpdateArticlesHelper.UpdateArticles(SolutionGraph, ProductService, device, articles.Select(article => article.Mlfb));
      CreateConnectionsForSelectedDevices(softwareDeviceMetaInfo, device);

      return device;
    }

      /// <summary>
      /// Reuses the meta info's device when present. Otherwise it creates one through the
      /// "SinemaRemoteConnect" factory, resolved from ServiceLocator, and adds the meta info's Mlfb
      /// through factory.AddArticle after CreateDevice. Both branches return an empty article list.
      /// </summary>
      private Tuple<Device, List<IArticle>> GetSinemaRemoteConnectDevice(SoftwareDeviceMetaInfos softwareDeviceMetaInfo)
      {
          if (null != softwareDeviceMetaInfo.SoftwareDevice)
          {
              return new Tuple<Device, List<IArticle>>(softwareDeviceMetaInfo.SoftwareDevice, new List<IArticle>());
          }

          var factory = ServiceLocator.Current.GetInstance<IDeviceFactoryService>().GetFactory("SinemaRemoteConnect", SolutionGraph);
          var deviceName = Base.Prism.SelectionTool.Commands.Business.BusinessCommandHelper.CreateDeviceName(ProductService, SolutionGraph, softwareDeviceMetaInfo.Project, "SinemaRemoteConnect", LocaleAppComponent.CurrentCulture);
          var device = factory.CreateDevice(softwareDeviceMetaInfo.Project, deviceName);
          factory.AddArticle(softwareDeviceMetaInfo.Mlfb);

          _changedElements.Add(device);
          return new Tuple<Device, List<IArticle>>(device, new List<IArticle>());
      }
  }
}
