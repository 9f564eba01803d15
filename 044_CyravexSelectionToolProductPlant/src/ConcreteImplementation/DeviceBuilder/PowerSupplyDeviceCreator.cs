/*
 * Adds 24 V DC power supplies to each project of the solution graph and wires them into power and
 * Profinet networks. CreateDevices first runs the rules engine over all collected devices. Then,
 * per project, it joins every 1L interface into one shared Dc24Volt network with one supply, and
 * gives each 2L interface its own network and supply. Each supply is picked from catalog data by
 * the user's product line, input phase and required current, recorded by name per project, and run
 * through the rules engine. A last pass gives the new supplies Profinet addresses on the first
 * Ethernet network and links them to the IO controller found at construction.
 */
namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Business.SelectionTool.Specific.Dc24Volt;
    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Collections;
    using Cyravex.Graph;
    using Cyravex.Net;
    using Cyravex.Rule;
    using Cyravex.SelectionTool.Base.Rules;
    using Cyravex.SelectionTool.Business.Calculation;
    using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
    using Cyravex.ServiceLocation;
    using Cyravex.Text;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
    using Cyravex.Units;

    internal class PowerSupplyDeviceCreator : DeviceCreator
    {
        #region Private Fields

        private readonly DeviceCollector _deviceCollector;
        /// <summary>
        /// Percentage read from the user's options; GetMaxPossibleCurrent divides by it over 100,
        /// so a value of 80 scales a 40 A unit to 50 A.
        /// </summary>
        private int _concurrencyFactor;
        private IDc24VoltCalculationService _dc24VoltCalcService;
        private RulesEngine _engine;
        /// <summary>
        /// Compared with the literal ids "InputTension.OnePhaseAC" and "InputTension.ThreePhaseAC"
        /// in GetPredicates; any other value lets no catalog unit pass.
        /// </summary>
        private string _phase;
        private string _productLine;
        private bool _redundancy;
        /// <summary>
        /// First collected device that can act as IO controller, or null when none can; it is
        /// handed to every addressed supply in SetIoContollerAndIoDevices.
        /// </summary>
        private Device _ioController;

        #endregion Private Fields

        #region Private Properties

        /// <summary>
        /// Names of the supplies this creator added, per project; CreateProfinetNetworkInterfaces
        /// uses it to address only those devices, matching by Name.
        /// </summary>
        private Dictionary<Project, List<string>> ProjectDeviceNameDictionary { get; set; } =
            new Dictionary<Project, List<string>>();

        #endregion Private Properties

        #region Public Constructors

        public PowerSupplyDeviceCreator(
            ResultCalculatorBase resultCalculator,
            CompositionToProjectMapping compositionToProjectMapping,
            DeviceCollector deviceCollector)
            : base(
                resultCalculator,
                compositionToProjectMapping,
                deviceCollector)
        {
            _deviceCollector = deviceCollector;
            // Services, options and the engine are set up before any creation method runs, since
            // GetPredicates reads the option fields and every assert goes through _engine.
            LoadServices();
            LoadSelectedOptions();

            InitializeRulesEngine();

            // FirstOrDefault yields null when no device qualifies, and that null is then passed on
            // as the controller.
            _ioController = _deviceCollector.Devices.FirstOrDefault(device =>
                IoControllerHelper.CanDeviceBeIoController(SolutionGraph, ServiceWrapper.ProductService, device));
        }

        #endregion Public Constructors

        #region Private Methods

        /// <summary>
        /// Filters all catalog entries with every predicate, sorts them, takes the first, and
        /// creates the device, its article and its rule-driven interfaces; when nothing passes it
        /// adds an error message and returns null.
        /// </summary>
        private Device BuildPowerSupplyDevice(
            Project project,
            IEnumerable<Predicate<PowerSupplyData>> predicates)
        {
            var filteredPowerSupplies = Dc24VoltUpdatePsPropertiesHelper.GetAllConcretePowerSupplyData()
                .ToList()
                .Where(powerSupply => predicates.All(p => p.Invoke(powerSupply)))
                .ToList();

            filteredPowerSupplies.Sort();

            // The sort places the weakest unit first, so the unit taken is the smallest one that
            // meets the required current.
            var powerSupplyData = filteredPowerSupplies.FirstOrDefault();
            if (null == powerSupplyData)
            {
                AddErrorMessage("PlantConfigurator.ErrorMessage.NoSufficientPowerSupplyFound");
                return null;
            }

            var generatedDeviceName = CreateDeviceName(project, powerSupplyData.DeviceType);
            var powerSupply = AddNewDevice(powerSupplyData.DeviceType, generatedDeviceName, project);

            // The name is kept so that the later Profinet pass can tell these supplies apart from
            // devices already in the project.
            if (ProjectDeviceNameDictionary.ContainsKey(project))
            {
                ProjectDeviceNameDictionary[project].Add(generatedDeviceName);
            }
            else
            {
                ProjectDeviceNameDictionary.Add(project, new List<string> { generatedDeviceName });
            }

            var sitopModule = SolutionProductHelper.CreateArticle(powerSupplyData.Mlfb, ServiceWrapper.ProductService, powerSupplyData.DeviceType);

            DeviceHelper.AddArticle(SolutionGraph, powerSupply, sitopModule);
            sitopModule.IsOrder = true;

            // Runs the rules engine on only the new device; ExecuteRulesEngine retracts
            // afterwards, so nothing asserted earlier is evaluated again.
            CreateNetworkInterfacesForDevices(new[] { powerSupply });

            // Stored as text holding the percentage, e.g. "80".
            powerSupply.SetProperty("Dc24VoltConcurrencyFactor", _concurrencyFactor.ToString(), true);

            return powerSupply;
        }

        private void ConnectPowerSupplyIntoPowerNetwork(Device powerSupply, Network network)
        {
            // Only networks of a Dc24Volt type are connected; for any other type the supply stays
            // unconnected, though the caller has already added it to the collector.
            if (!NetworkTypes.Dc24VoltTypes.Contains(network.NetworkType))
            {
                return;
            }

            // Every interface of the supply is joined to the network, not only the DC ones.
            foreach (var networkInterface in NetworkHelper.GetNetworkInterfaces(SolutionGraph, powerSupply))
            {
                NetworkHelper.Connect(SolutionGraph, networkInterface, network);
            }
        }

        /// <summary>
        /// Sizes, builds, registers and connects one supply for the given network; when no unit
        /// fits, the error from BuildPowerSupplyDevice stands and nothing is added.
        /// </summary>
        private void CreateAndConnectPowerSupply(Project project, Network network)
        {
            var requiredCurrent = GetRequiredOutputCurrent(network);
            var powerSupply = BuildPowerSupplyDevice(project, GetPredicates(requiredCurrent));

            if (null == powerSupply)
            {
                return;
            }

            DeviceCollector.AddDevice(powerSupply);
            ConnectPowerSupplyIntoPowerNetwork(powerSupply, network);
            // bool.ToString gives "True" or "False".
            powerSupply.SetProperty("HasAutoRedundancy", _redundancy.ToString(), true);
        }

        /// <summary>
        /// The order matters: interfaces must exist before the 1L and 2L passes look for them, the
        /// supply rule pass needs the supplies already added, and Profinet addressing needs the
        /// names that BuildPowerSupplyDevice recorded.
        /// </summary>
        public override void CreateDevices(IResultWorker worker)
        {
            CreateNetworkInterfacesForDevices(DeviceCollector.AllDevices);

            var projects = SolutionGraph.GetAllProjectsInGraph().ToList();

            projects.ForEach(project =>
            {
                CreatePowerSuppliesForProject_1L(project);
                CreatePowerSuppliesForProject_2L(project);
            });

            // Asserts every power supply in the collector, including ones that were there before
            // this creator ran.
            GetAllPowerSupplies().ToList().ForEach(d => _engine.Assert(d));
            ExecuteRulesEngine();

            projects.ForEach(CreateProfinetNetworkInterfaces);
        }
        
        private void CreateNetworkInterfacesForDevices(IEnumerable<Device> devices)
        {
            // Asserting and firing in one call keeps the engine's working memory empty between
            // batches.
            devices.ForEach(d => _engine.Assert(d));
            ExecuteRulesEngine();
        }

        private void CreatePowerSuppliesForDevice_2L(Project project, Device device)
        {
            // Passes, as a limit for the device's interfaces, the current that one permitted unit
            // can cover, scaled by the concurrency factor.
            _dc24VoltCalcService.CreateNetworkInterfaces(SolutionGraph, device, GetMaxPossibleCurrent());

            // Only interfaces typed Dc24Volt2L are served here, and each one gets its own network
            // and supply.
            var interfaces = NetworkHelper.GetAllNetworkInterfaces(SolutionGraph, device, "Dc24Volt")
                .Where(ni => ni.GetProperty("Dc24VoltInterfaceType").ToString() == "Dc24Volt2L").ToList();

            foreach (var ni in interfaces)
            {
                CreatePowerSupplyForNetworkInterface(project, ni);
            }
        }

        private void CreatePowerSuppliesForProject_1L(Project project)
        {
            var devices = DeviceCollector.AllDevices.Where((device) => (SolutionGraph.GetProject(device) == project))
                .ToList();
            if (!devices.Any())
            {
                return;
            }

            // All 1L interfaces of all devices in the project share one network, so a single
            // supply has to cover their combined load.
            var interfaces1L = devices
                .SelectMany(GetAll1LInterfacesForDevice)
                .ToList();

            // No network or supply is created when no device has a 1L interface.
            if (!interfaces1L.Any())
            {
                return;
            }

            var network = NetworkHelper.CreateNetworkInLocalGraph(SolutionGraph, "Dc24Volt", ServiceWrapper.CurrentCulture);
            foreach (var networkInterface in interfaces1L)
            {
                NetworkHelper.Connect(SolutionGraph, networkInterface, network);
            }

            CreateAndConnectPowerSupply(project, network);
        }

        private void CreatePowerSuppliesForProject_2L(Project project)
        {
            // The list is read after the 1L pass, so it can include the supply added there; device
            // type ids containing "Sitop" are skipped.
            var devices = DeviceCollector.AllDevices.Where(device => SolutionGraph.GetProject(device) == project).ToList();
            foreach (var device in devices)
            {
                if (device.DeviceTypeId.Contains("Sitop"))
                {
                    continue;
                }

                this.CreatePowerSuppliesForDevice_2L(project, device);
            }
        }

        private void CreatePowerSupplyForNetworkInterface(
            Project project,
            NetworkInterface ni)
        {
            // A fresh network per interface, so each 2L interface is sized and powered on its own.
            var network = NetworkHelper.CreateNetworkInLocalGraph(SolutionGraph, "Dc24Volt", ServiceWrapper.CurrentCulture);
            NetworkHelper.Connect(SolutionGraph, ni, network);
            CreateAndConnectPowerSupply(project, network);
        }

        private void CreateProfinetNetworkInterfaces(Project project)
        {
            var devices = ProjectHelper.GetDevices(SolutionGraph, project, false).ToList();

            if (!devices.Any())
            {
                return;
            }

            // Projects in which no supply was created are left unchanged.
            if (!ProjectDeviceNameDictionary.ContainsKey(project))
            {
                return;
            }

            var newDevices = devices.Where(d => ProjectDeviceNameDictionary[project].Contains(d.Name));

            // The first Ethernet network in the whole graph, not one per project; when it is null,
            // modules still get their interfaces and ports but no device is addressed.
            var network = NetworkHelper.GetNetworks(SolutionGraph, "Ethernet").FirstOrDefault();
            // Addressing starts at the next free address after the base option, skipping every
            // Profinet address already on the network, and each supply that gets one moves the
            // address on to the next free one.
            var firstProfinetDeviceIpAddress = GetHighestIpAddress(network);

            foreach (var device in newDevices)
            {
                foreach (var module in DeviceHelper.GetArticles<Module>(SolutionGraph, device, false))
                {
                    SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(module, SolutionGraph, ServiceWrapper.ProductService);
                }

                if (network == null)
                {
                    continue;
                }

                var networkInterface = NetworkHelper.GetFirstNetworkInterface(SolutionGraph, device, "Profinet");

                if (networkInterface == null)
                {
                    continue;
                }

                networkInterface.Address = firstProfinetDeviceIpAddress.ToString();
                // Every addressed supply gets the class C mask.
                networkInterface.SubnetMask = IpAddressHelper.SubnetMasks.ClassC.ToString();

                NetworkHelper.Connect(SolutionGraph, networkInterface, network);
                // Must follow Connect, because GetHighestIpAddress collects addresses only from
                // connected devices; computed earlier, it would hand out the same address again.
                firstProfinetDeviceIpAddress = GetHighestIpAddress(network);

                SetIoContollerAndIoDevices(device);
            }
        }

        /// <summary>
        /// Retracting after firing empties the working memory, so the next assert batch starts
        /// fresh.
        /// </summary>
        private void ExecuteRulesEngine()
        {
            _engine.FireAllRules();
            _engine.RetractAll();
        }

        /// <summary>
        /// Iterator that yields only interfaces whose Dc24VoltInterfaceType is Dc24Volt1L; it runs
        /// lazily when the caller's ToList enumerates it.
        /// </summary>
        private IEnumerable<NetworkInterface> GetAll1LInterfacesForDevice(Device device)
        {
            var networkInterfaces = NetworkHelper.GetAllNetworkInterfaces(SolutionGraph, device, "Dc24Volt");

            foreach (var networkInterface in networkInterfaces)
            {
                if (networkInterface.GetProperty("Dc24VoltInterfaceType").ToString() == "Dc24Volt1L")
                {
                    yield return networkInterface;
                }
            }
        }

        private IEnumerable<Device> GetAllPowerSupplies()
        {
            // Matches by type id against the power-supply list, so supplies that existed before
            // this creator ran are included.
            return DeviceCollector.AllDevices.Where(device =>
            {
                return DeviceTypes.PowerSupplies.GetAll().Contains(device.DeviceTypeId);
            });
        }

        private IEnumerable<PowerSupplyData> GetConformPowerSupplies(
            IEnumerable<PowerSupplyData> powerSupplies,
            IEnumerable<Predicate<PowerSupplyData>> predicates)
        {
            // Where is deferred, so the predicates run only when the result is enumerated.
            return powerSupplies.Where(ps => predicates.All(p => p.Invoke(ps)));
        }

        /// <summary>
        /// Despite the name, returns the next free address from IpAddressHelper.FindNextFreeIp,
        /// searched from the base IP option up to the broadcast address and skipping every Profinet
        /// address on devices connected to the network; returns null for a null network.
        /// </summary>
        private IPAddress GetHighestIpAddress(Network network)
        {
            if (null == network)
            {
                return null;
            }

            var networkDevices = NetworkHelper.GetConnectedDevices(SolutionGraph, network);

            var networkInterfaces = new List<IPAddress>();

            foreach (var networkDevice in networkDevices)
            {
                // Interfaces with empty addresses are skipped; IPAddress.Parse throws
                // FormatException on any other text that is not an address.
                var filteredNis = NetworkHelper.GetAllNetworkInterfaces(SolutionGraph, networkDevice, "Profinet").Where(i => !string.IsNullOrEmpty(i.Address)).ToList();
                if (filteredNis.Any())
                {
                    networkInterfaces.AddRange(filteredNis.Select(networkInterface => IPAddress.Parse(networkInterface.Address)).ToList());
                }
            }

            var baseIpAddressOption = StructureHelper.GetBaseIpAddressOption(Model);

            return IpAddressHelper.FindNextFreeIp(
                networkInterfaces,
                IPAddress.Parse(baseIpAddressOption.Value),
                IPAddress.Broadcast);
        }

        /// <summary>
        /// Highest output current of a permitted unit, divided by the concurrency percentage over
        /// 100: with 80 and a 40 A unit, 40 / 0.8 = 50 A.
        /// </summary>
        private ValueWithUnit GetMaxPossibleCurrent()
        {
            var allPowerSupplies = Dc24VoltUpdatePsPropertiesHelper.GetAllConcretePowerSupplyData().ToList();
            // A required current of zero leaves the choice to product line, article group and
            // phase.
            var predicates = GetPredicates(0);
            var conformPowerSupplies = this.GetConformPowerSupplies(allPowerSupplies, predicates);

            return GetMostPowerfulPowerSupply(conformPowerSupplies.ToList()).OutputCurrent.As(Unit.Ampere) / ((double)_concurrencyFactor / 100d);
        }

        public PowerSupplyData GetMostPowerfulPowerSupply(List<PowerSupplyData> powerSupplies)
        {
            // Sorts the caller's list in place and takes the opposite end from the one
            // BuildPowerSupplyDevice picks; Last throws InvalidOperationException when no unit
            // passed the filter.
            powerSupplies.Sort();
            return powerSupplies.Last();
        }

        /// <summary>
        /// All four must hold: the product line matches, the article is not in the Siplus group,
        /// the unit supports the chosen phase, and it is sufficient for outputCurrent.
        /// </summary>
        private IEnumerable<Predicate<PowerSupplyData>> GetPredicates(double outputCurrent)
        {
            return new List<Predicate<PowerSupplyData>>
            {
                ps => ps.DeviceType == _productLine,
                ps => !ServiceWrapper.ProductService.IsMemberOfArticleGroup(ps.Mlfb, "Siplus"),
                ps => _phase == "InputTension.OnePhaseAC" && ps.HasOnePhaseAc ||
                      _phase == "InputTension.ThreePhaseAC" && ps.HasThreePhaseAc,
                ps => Dc24VoltUpdatePsPropertiesHelper.IsPowerSupplySufficient(ps, outputCurrent)
            };
        }

        private double GetRequiredOutputCurrent(Network network)
        {
            var service = ServiceLocator.Current
                .GetInstance<CalculationServiceLocator>()
                .GetDc24VoltCalculationService(ServiceWrapper.ProductService);

            var currentConsumption = service.GetCurrentConsumption(SolutionGraph, network);
            var currentConsumptionMax = service.GetCurrentConsumptionMax(SolutionGraph, network);
            var currentConsumptionInfo = new CurrentConsumptionInfo(currentConsumption, true, currentConsumptionMax, true);
            // The larger of normal and maximum consumption is used, e.g. 3 A and 5 A give 5 A,
            // which is then adjusted for the concurrency factor with a zero first argument.
            var currentMax = Math.Max(currentConsumptionInfo.CurrentConsumption, currentConsumptionInfo.CurrentConsumptionMax);
            return Dc24VoltUpdatePsPropertiesHelper.GetRequiredCurrent(0, currentMax, _concurrencyFactor);
        }

        /// <summary>
        /// Registers the graph and the product, locale, logging, text, placement, calculation,
        /// group and change-tracking services as engine globals, then loads the rules.
        /// </summary>
        private void InitializeRulesEngine()
        {
            _engine = new RulesEngine();

            _engine.AddGlobal(SolutionGraph);
            _engine.AddGlobal(ServiceWrapper.ProductService);
            _engine.AddGlobal(ServiceWrapper.LocaleAppComponent);
            _engine.AddGlobal(ServiceWrapper.Logger);
            _engine.AddGlobal(ServiceLocator.Current.GetInstance<ITextProvider<string>>());
            _engine.AddGlobal(Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<INetworkDevicePlacementService>());
            _engine.AddGlobal(Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<ICalculationServiceLocator>());
            _engine.AddGlobal(ServiceWrapper.GroupService);
            _engine.AddGlobal(ServiceWrapper.ChangeTrackingService);

            RulesLoader.Load(_engine);
        }

        private void LoadSelectedOptions()
        {
            // The product line text id is converted to a device type so that it can be compared
            // with PowerSupplyData.DeviceType.
            var selectedProductLine = UserSelectionStructureHelper.GetStringOnPage(Model, "PowerSupply", "ProductLine").Value;
            _productLine = Dc24VoltUpdatePsPropertiesHelper.ConvertFromTextIdToDeviceType(selectedProductLine);

            _redundancy = UserSelectionStructureHelper.GetBoolOnPage(Model, "PowerSupply", "Redundancy").Value;
            _phase = UserSelectionStructureHelper.GetStringOnPage(Model, "PowerSupply", "InputVoltage").Value;

            var selectedConcurrencyFactor = UserSelectionStructureHelper.GetStringOnPage(Model, "PowerSupply", "ConcurrencyFactor").Value;
            // The text option is converted to the integer percentage used in sizing.
            _concurrencyFactor = Dc24VoltUpdatePsPropertiesHelper.ConcurrencyStringToInt(selectedConcurrencyFactor);
        }

        private void LoadServices()
        {
            _dc24VoltCalcService = ServiceLocator.Current
                .GetInstance<CalculationServiceLocator>()
                .GetDc24VoltCalculationService(ServiceWrapper.ProductService);
        }

        /// <summary>
        /// Marks the device as an IO device and, if that took effect, assigns the controller found
        /// in the constructor, which can be null.
        /// </summary>
        private void SetIoContollerAndIoDevices(Device device)
        {
            IoControllerHelper.SetIoDevice(SolutionGraph, ServiceWrapper.ProductService, device, true);

            if (IoControllerHelper.IsDeviceIoDevice(SolutionGraph, ServiceWrapper.ProductService, device))
            {
                IoControllerHelper.SetIoController(SolutionGraph, ServiceWrapper.ProductService, device, _ioController);
            }
        }

        #endregion Private Methods
    }
}
