/*
 * Copies the selection held in the result calculator's current configuration model into newly
 * created IWLAN devices of the result solution graph, then joins those devices in one Ethernet
 * network. CreateObligatoryDevices is the entry point. It caches the country and R-coax options
 * from the current model, creates the numbered access points and clients through CreateDevice and
 * an optional controller through CreateController, and adds the network last. Each device gets its
 * own configurator core from CreateDeviceAndGetCore, and that core's model receives the copied
 * option values and the computed accessories. CreateAntennas adds antenna elements to it, matched
 * by tree id. Services are resolved from the service locator once, at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator
{
    internal class DeviceCreator
    {
        #region Fields und Properties

        /// <summary>
        /// Supplies the current model, the main project and the result solution graph; every device
        /// created here is added to that result graph.
        /// </summary>
        private readonly ResultCalculatorBase _resultCalculator;

        private IChangeTrackingService _changeTrackingService;
        private ICommercialService _commercialService;
        /// <summary>
        /// Read from the current model at the start of CreateObligatoryDevices and null before that
        /// call; CreateDevice and CreateController copy its value into each new device's export
        /// country.
        /// </summary>
        private UserSelectionConfiguratorOptionalString _countryOption;
        private IDialogService _dialogService;
        private ILocaleAppComponent _localeAppComponent;
        private ILogger _logger;
        /// <summary>
        /// Cached together with the country option, but CreateDevice copies it only into access
        /// points.
        /// </summary>
        private UserSelectionConfiguratorOptionalBool _needRcoaxOption;
        private IProductService _productService;
        private ITextAppComponent _textAppComponent;
        private IInfoWaitingPopUpService _waitingPopUpService;

        #endregion

        #region Constructor

        public DeviceCreator(ResultCalculatorBase resultCalculator)
        {
            _resultCalculator = resultCalculator;

            // Services are resolved here, so the service locator must be configured before a
            // DeviceCreator is constructed.
            DefineServices();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Erzeugt die Antennen der Geräte
        /// </summary>
        /// <param name="newCore"></param>
        /// <param name="actualModel"></param>
        /// <param name="actualDeviceOption"></param>
        /// <param name="newModel"></param>
        /// <param name="newDeviceOption"></param>
        private void CreateAntennas(IUserSelectionConfiguratorCore newCore, IGraph actualModel,
            UserSelectionConfiguratorOptionalString actualDeviceOption, IGraph newModel,
            UserSelectionConfiguratorOptionalString newDeviceOption)
        {
            // New antenna elements are later matched to the current ones by tree id through
            // GetNewAntennaElement, not by list position.
            List<UserSelectionConfiguratorComposition> actualAntennaElements =
                IwlanStructureHelper.GetAntennaElements(actualModel, actualDeviceOption).ToList();

            List<UserSelectionConfiguratorComposition> newAntennaElements =
                IwlanStructureHelper.GetAntennaElements(newModel, newDeviceOption).ToList();

            for (int i = 0; i < actualAntennaElements.Count; i++)
            {
                var actualAntenna = actualAntennaElements[i];

                //Auswahl holen
                var actualAntennaOption = IwlanStructureHelper.GetAntennaOption(actualModel, actualAntenna);

                // An antenna without a selection is skipped, so no new element is filled for it.
                if (actualAntennaOption.HasValue)
                {
                    //Zubehörberechnung
                    var antennaCalculation = new AccessoryCalculator(actualModel, actualDeviceOption,
                        actualAntennaOption);

                    // StartCalculation computes the accessories for this antenna selection;
                    // CreateDevice uses the device-only variant instead.
                    antennaCalculation.StartCalculation();

                    // The article-to-count dictionary becomes a tuple list, and the same list is
                    // applied to every new copy of this antenna.
                    var actualAccessories =
                        antennaCalculation.AccessoryList.Select(dicElement =>
                            new Tuple<string, int>(dicElement.Key, dicElement.Value)).ToList();

                    //Anzahl Geräte
                    var actualAntennaCount = IwlanStructureHelper.GetDeviceOrAntennaCountOption(actualModel,
                        actualAntennaOption);

                    // Creates one new element per unit of the current count; for example, a count
                    // of 3 fills new elements with index 0, 1 and 2, each with count 1.
                    for (int n = 0; n < actualAntennaCount.Value; n++)
                    {
                        var newAntennaElement = GetNewAntennaElement(newAntennaElements, actualAntenna, n);

                        // If no new element exists for index n, that copy is skipped and the
                        // remaining indexes are still tried.
                        if (null == newAntennaElement)
                        {
                            continue;
                        }

                        //Option des Gerätes holen
                        var newAntennaOption = IwlanStructureHelper.GetAntennaOption(newModel, newAntennaElement);

                        //Auswahl setzen
                        newAntennaOption.Value = actualAntennaOption.Value;

                        //Antennenanzahl
                        var newAntennaCount = IwlanStructureHelper.GetDeviceOrAntennaCountOption(newModel,
                            newAntennaOption);
                        // The base quantity unit of the selected article decides whether the count
                        // is a length or a number of pieces.
                        var antennaUnit =
                            _productService.GetArticlePropertyValue(newAntennaOption.Value, "BaseQuantityUnit")
                                .AsString();

                        // Einheit Meter
                        if (antennaUnit == "M")
                        {
                            // For a meter-based article the whole count goes onto the first
                            // matched element, and the break stops further copies. For example, 25
                            // goes onto index 0 only, and SetAntennaAccessoryValues is not called
                            // on this path.
                            newAntennaCount.Value = actualAntennaCount.Value;
                            IwlanStructureHelper.SetAccessories(newCore, newModel, newAntennaElement,
                                actualAccessories);
                            break;
                        }

                        //Unabhängig von der MLFB: Anzahl der Antennen auf 1 setzen und Zubehör neu anlegen
                        newAntennaCount.Value = 1;
                        // Piece-based antennas get count 1 per element, and each element receives
                        // the full accessory list calculated above.
                        IwlanStructureHelper.SetAccessories(newCore, newModel, newAntennaElement, actualAccessories);

                        IwlanStructureHelper.SetAntennaAccessoryValues(newModel, newAntennaElement,
                            actualModel, actualAntenna);
                    }
                }
            }
        }

        /// <summary>
        /// A controller receives only the export country and its article number; unlike
        /// CreateDevice, it gets no accessories, antennas or R-coax option.
        /// </summary>
        private void CreateController(string mlfb, string name)
        {
            // An empty article number creates no device at all.
            if (string.IsNullOrEmpty(mlfb))
            {
                return;
            }

            var newCore = CreateDeviceAndGetCore(_resultCalculator.ResultSolutionGraph,
                _resultCalculator.MainProject, name);
            var newModel = newCore.Model;

            //Exportland
            var newCountryOption = IwlanStructureHelper.GetCountryOption(newModel);

            //DevicePage
            var newDevicePage = IwlanStructureHelper.GetDevicePage(newModel);

            //DeviceComposition
            var newDeviceComposition = IwlanStructureHelper.GetDeviceComposition(newModel, newDevicePage);

            //Gerät
            var newDeviceOption = IwlanStructureHelper.GetDeviceOption(newModel, newDeviceComposition);

            // The country is copied only when the current model has one; otherwise the new option
            // is left untouched.
            if (_countryOption.HasValue)
            {
                newCountryOption.Value = _countryOption.Value;
            }

            newDeviceOption.Value = mlfb;
        }

        /// <summary>
        /// Rebuilds one device from the current model in a new device. The order of steps is:
        /// create the core, copy the options, compute the accessories and then the antennas. The
        /// R-coax stripping tool is added for the first access point only.
        /// </summary>
        private void CreateDevice(UserSelectionConfiguratorComposition actualDeviceComposition,
            string name, bool isFirstAccesspoint = false)
        {
            //Auswahl des Gerätes
            var actualDeviceOption = IwlanStructureHelper.GetDeviceOption(_resultCalculator.ActualModel,
                actualDeviceComposition);

            // If nothing is selected for this composition, no device is added to the project.
            if (!actualDeviceOption.HasValue)
            {
                return;
            }

            var newCore = CreateDeviceAndGetCore(_resultCalculator.ResultSolutionGraph,
                _resultCalculator.MainProject, name);
            var newModel = newCore.Model;

            //Optionen auslesen

            //Exportland
            var newCountryOption = IwlanStructureHelper.GetCountryOption(newModel);

            //Rcoax benötigt
            var newNeedRcoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(newModel);

            //DevicePage
            var newDevicePage = IwlanStructureHelper.GetDevicePage(newModel);

            //DeviceComposition
            var newDeviceComposition = IwlanStructureHelper.GetDeviceComposition(newModel, newDevicePage);

            //Gerät
            var newDeviceOption = IwlanStructureHelper.GetDeviceOption(newModel, newDeviceComposition);

            //Zuweisungen
            if (_countryOption.HasValue)
            {
                newCountryOption.Value = _countryOption.Value;
            }

            // The device type is judged on the current model, and the result is also passed on to
            // SetDeviceAccessoryValues.
            var isAccessPoint = IwlanCalculationHelper.IsAccessPoint(_resultCalculator.ActualModel, actualDeviceOption);

            // Clients never receive the cached R-coax need; only access points get the copied
            // value.
            if (_needRcoaxOption.HasValue && isAccessPoint)
            {
                newNeedRcoaxOption.Value = _needRcoaxOption.Value;
            }

            //Wert des Gerätes aus dem alten in das neue Modell übernehmen, Submodule bzw. Zubehör mit berechnen
            newDeviceOption.Value = actualDeviceOption.Value;

            //Zubehörberechnung
            var calculationDevice = new AccessoryCalculator(_resultCalculator.ActualModel, actualDeviceOption,
                null);

            //Nur Zubehör des Gerätes rechnen
            calculationDevice.StartCalculationDeviceAccessories();

            // Only the device's own accessories are collected here; antenna accessories are
            // calculated per antenna in CreateAntennas.
            var accessoriesWithCount =
                calculationDevice.AccessoryList.Select(dicElement =>
                    new Tuple<string, int>(dicElement.Key, dicElement.Value)).ToList();

            IwlanStructureHelper.SetAccessories(newCore, newModel, newDeviceComposition, accessoriesWithCount);
            IwlanStructureHelper.SetDeviceAccessoryValues(newModel, _resultCalculator.ActualModel, isAccessPoint);

            //Antennen
            CreateAntennas(newCore, _resultCalculator.ActualModel, actualDeviceOption,
                newModel, newDeviceOption);

            //R-Coax-Abisolierwerkzeug (falls Antenne gewählt ist)
            var rcoaxNeeded = IwlanStructureHelper.GetNeedRcoaxOption(newModel);
            // The option is read back from the new model after the copy above, and the tool is
            // added only for the device created with i == 0.
            if (
                isFirstAccesspoint &&
                rcoaxNeeded.HasValue &&
                rcoaxNeeded.Value
            )
            {
                var actualAntennaElements =
                    IwlanStructureHelper.GetAntennaElements(_resultCalculator.ActualModel, actualDeviceOption)
                        .ToList();
                var newAntennaElements =
                    IwlanStructureHelper.GetAntennaElements(newModel, newDeviceOption).ToList();

                // Only the first antenna of the first access point receives the stripping tool.
                // When the selected device has no antenna elements, no stripping tool is added.
                if (actualAntennaElements.Count == 0)
                {
                    // Returning here skips only the stripping tool, because nothing else follows
                    // in the method.
                    return;
                }

                UserSelectionConfiguratorComposition actualAntenna = actualAntennaElements[0];

                // Index 0 selects the first new copy of the first antenna.
                UserSelectionConfiguratorComposition newAntenna = GetNewAntennaElement(newAntennaElements,
                    actualAntenna, 0);

                var actualCountToolRCoax =
                    IwlanStructureHelper.GetRCoaxStrippingToolsCountOption(_resultCalculator.ActualModel);

                // The tool count comes from the current model; when it has no value, no tool is
                // added.
                if (actualCountToolRCoax.HasValue)
                {
                    // Pairs a fixed article number with the current tool count.
                    var accessoryToolRCoax =
                    new Tuple<string, int>("6GK1901-1PH00", actualCountToolRCoax.Value);

                    IwlanStructureHelper.AddAccessories(newCore, newModel, newAntenna,
                        new List<Tuple<string, int>>
                        {
                            accessoryToolRCoax
                        });
                }
            }
            
        }

        /// <summary>
        /// Creates an ordered IWLAN device in the project and returns a configurator core bound to
        /// it. Callers fill that core's Model to configure the device.
        /// </summary>
        private IUserSelectionConfiguratorCore CreateDeviceAndGetCore(ISolutionGraph graph, Project project, string name)
        {
            //Neues Gerät
            var newDevice = SolutionFactory.CreateDevice(name, "IWLAN");
            // The device is attached to the project first, then flagged as ordered.
            ProjectHelper.AddDevice(graph, project, newDevice);
            newDevice.IsOrder = true;

            // The selection service, and through it the core, works on the result solution graph
            // and the new device, so the returned model belongs to this device.
            LocalGraphUserSelectionService userSelectionService = new LocalGraphUserSelectionService(
                _resultCalculator.ResultSolutionGraph, _productService, newDevice);
            var configuratorFactory = new IwlanConfiguratorFactory(new ServiceWrapper(_localeAppComponent,
                _resultCalculator.ResultSolutionGraph, _productService, _logger, _textAppComponent));

            var persistenceManager = new IwlanPersistenceManagerWithActions(_logger,
                newDevice, userSelectionService);

            // The core combines the persistence manager for the new device with the shared
            // services cached in the fields.
            return new UserSelectionConfiguratorCore(
                persistenceManager,
                _changeTrackingService, configuratorFactory, configuratorFactory.ModelInitializer,
                _textAppComponent, _commercialService, _waitingPopUpService,
                _localeAppComponent, _dialogService, userSelectionService
            );
        }

        /// <summary>
        /// Adds one Ethernet network to the graph's solution. It places every Device node found
        /// there and connects each to the network through its Ethernet or Profinet interface.
        /// </summary>
        private void CreateNetworkInLocalGraph(ISolutionGraph localGraph)
        {
            var network = SolutionFactory.CreateNetwork("Ethernet");
            // The network name is generated against the graph from the service locator, not the
            // local graph, using the current culture.
            var globalGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            network.Name = SolutionProductHelper.CreateNetworkName(globalGraph, 
                _productService, "Ethernet", _localeAppComponent.CurrentCulture);

            // The network is added before the cast check, so it remains even when the later steps
            // are skipped.
            SolutionHelper.AddNetwork(localGraph, localGraph.GetSolution(), network);

            var graph = localGraph as IGraph;

            // Without an IGraph view, no device is placed or connected.
            if (graph == null)
            {
                return;
            }

            // All Device nodes in the graph are included, not only those created by
            // CreateObligatoryDevices.
            var devices = graph.Nodes.OfType<Device>().ToList();

            int sortingIndex = 0;

            foreach (var device in devices)
            {
                // Sorting indexes follow node order; for example, three devices get 0, 1 and 2,
                // all with position 0,0 and the default orientation.
                var placementInfo =
                    new NetworkingGroupHelper.DevicePlacementInfo(0, 0, sortingIndex++,
                        default(NetworkingGroupHelper.ChildrenGroupsOrientation));

                NetworkingGroupHelper.SetPlacementInfo(device, placementInfo);

                var networkInterface = GetNetworkInterface(localGraph, device);

                // A device with neither interface type is still placed but stays unconnected.
                if (networkInterface != null)
                {
                    NetworkHelper.Connect(localGraph, networkInterface, network);
                }
            }
        }
        
        /// <summary>
        /// Prefers an Ethernet interface and falls back to Profinet; returns null when the device
        /// has neither.
        /// </summary>
        private static NetworkInterface GetNetworkInterface(ISolutionGraph localGraph, Device device)
        {
            var networkInterfaces = NetworkHelper.GetNetworkInterfaces(localGraph, device).ToList();

            var networkInterface = networkInterfaces.FirstOrDefault(ni => ni.NetworkType == "Ethernet");

            if (networkInterface == null)
            {
                networkInterface = networkInterfaces.FirstOrDefault(ni => ni.NetworkType == "Profinet");
            }

            return networkInterface;
        }

        /// <summary>
        /// Builds a search key from the current antenna's tree id and the copy index. For example,
        /// "a.b.c.d.e.f" with index 2 drops the first three parts and the last part, giving "d.e",
        /// and then appends the index to form "d.e.2".
        /// </summary>
        private static UserSelectionConfiguratorComposition GetNewAntennaElement(
            List<UserSelectionConfiguratorComposition> newAntennaElements,
            UserSelectionConfiguratorComposition actualAntennaElement,
            int antennaId)
        {
            //TreeId auf die Struktur ergänzen (Antennensystem: Anzahl)
            var newAntennaTreeIdParts = actualAntennaElement.TreeId.Split('.');
            // For a tree id with fewer than five parts, Skip and Take leave nothing, and the key
            // is just the index.
            var newAntennaTreeIdPartsCut =
                newAntennaTreeIdParts
                    .Skip(3)
                    .Take(newAntennaTreeIdParts.Length - 4)
                    .ToList()
                ;

            // Invariant culture keeps the index digits independent of the current culture.
            newAntennaTreeIdPartsCut.Add(antennaId.ToString(CultureInfo.InvariantCulture));

            var treeIdToSearch = string.Join(".", newAntennaTreeIdPartsCut);

            // This is a substring match: the first element in list order whose TreeId contains the
            // key is returned, or null if none matches.
            return newAntennaElements.FirstOrDefault(element =>
                element.TreeId.Contains(treeIdToSearch));
        }

        #endregion

        #region Service-Definition

        /// <summary>
        /// Holt die benötigten Services über den ServiceLocator
        /// </summary>
        private void DefineServices()
        {
            // Each service is resolved once and reused for every device this instance creates.
            _localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            _changeTrackingService = ServiceLocator.Current.GetInstance<IChangeTrackingService>();
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
            _logger = ServiceLocator.Current.GetInstance<ILogger>();
            _textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
            _commercialService = ServiceLocator.Current.GetInstance<ICommercialService>();
            _waitingPopUpService = ServiceLocator.Current.GetInstance<IInfoWaitingPopUpService>();
            _dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
        }

        #endregion

        #region Erstellung der notwendigen Geräte

        /// <summary>
        /// Erstellt die Pflicht-Geräte im neuen Projekt
        /// </summary>
        /// <param name="worker"></param>
        public void CreateObligatoryDevices(BackgroundWorker worker)
        {
            // Cancellation is checked only on entry; once started, all devices are created.
            if (worker != null && worker.CancellationPending)
            {
                return;
            }

            //Aktuelle Optionen holen
            _countryOption = IwlanStructureHelper.GetCountryOption(_resultCalculator.ActualModel);
            // Both options must be cached before any CreateDevice or CreateController call,
            // because those methods read the fields.
            _needRcoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(_resultCalculator.ActualModel);

            //ACCESSPOINT
            UserSelectionConfiguratorComposition accessPointComposition =
                IwlanStructureHelper.GetAccessPointComposition(_resultCalculator.ActualModel);

            // Without an access point composition nothing is created: no clients, no controller
            // and no network.
            if (null == accessPointComposition)
            {
                return;
            }

            var accessPointCountOption = IwlanStructureHelper.GetAccessPointCountOption(_resultCalculator.ActualModel);

            // Wenn Anz. = 0, dann muss 1 ausgewählt werden.
            if (accessPointCountOption.Value == 0)
            {
                // The count is raised to 1 in the current model itself, so at least one access
                // point is requested.
                accessPointCountOption.Value = 1;
            }

            if (null != accessPointComposition && null != accessPointCountOption &&
                accessPointCountOption.HasValue)
            {
                string accessPointName =
                    _textAppComponent.GetText("IwlanConfigurator.DeviceNames.AccessPoint");


                // Names get a space and a 1-based number; the number is zero-padded to two digits
                // only when the count is 10 or more. For example, a count of 12 gives " 01" to "
                // 12", and a count of 5 gives " 1" to " 5".
                for (int i = 0; i < accessPointCountOption.Value; i++)
                {
                    int indexPlusOne = i + 1;

                    string numberString = " ";

                    if (accessPointCountOption.Value >= 10 && indexPlusOne < 10)
                    {
                        numberString += "0";
                    }

                    numberString += indexPlusOne;

                    // Only the first access point is flagged, so only it can receive the R-coax
                    // stripping tool.
                    CreateDevice(accessPointComposition,
                        accessPointName + numberString, (0 == i));
                }
            }


            //Auswahl
            UserSelectionConfiguratorComposition clientSelectionComposition =
                IwlanStructureHelper.GetClientSelectionComposition(_resultCalculator.ActualModel);

            //CLIENT
            UserSelectionConfiguratorComposition clientComposition =
                IwlanStructureHelper.GetClientComposition(_resultCalculator.ActualModel);
            UserSelectionConfiguratorOptionalInt clientCountOption =
                IwlanStructureHelper.GetClientCount(_resultCalculator.ActualModel);

            // The loop requires the client selection composition and a client count; the devices
            // themselves are built from the client composition.
            if (null != clientSelectionComposition && null != clientCountOption &&
                clientCountOption.HasValue)
            {
                string clientName = _textAppComponent.GetText("IwlanConfigurator.DeviceNames.Client");

                for (int i = 0; i < clientCountOption.Value; i++)
                {
                    int indexPlusOne = i + 1;

                    string numberString = " ";

                    // Uses the same padding rule as the access points.
                    if (clientCountOption.Value >= 10 && indexPlusOne < 10)
                    {
                        numberString += "0";
                    }

                    numberString += indexPlusOne;

                    CreateDevice(clientComposition,
                        clientName + numberString);
                }
            }

            // The controller comes after the clients, and the network is added last so that it
            // places and connects every device created above.
            var controllerMlfbOption = IwlanStructureHelper.GetControllerMlfbOption(_resultCalculator.ActualModel);

            // CreateController also returns without creating anything when the stored article
            // number is empty.
            if (controllerMlfbOption.HasValue)
            {
                string controllerName =
                    _textAppComponent.GetText("IwlanConfigurator.DeviceNames.Controller");

                CreateController(controllerMlfbOption.Value, controllerName);
            }
            //Netzwerk hinzufügen
            CreateNetworkInLocalGraph(_resultCalculator.ResultSolutionGraph);
        }

        #endregion
    }
}
