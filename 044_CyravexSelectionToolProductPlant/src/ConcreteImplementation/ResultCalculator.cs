/*
 * Builds a plant configuration as a solution graph from the user selections in the model, either
 * in the background through a worker or synchronously, and reports it as a
 * PlantConfiguratorResult. CreateAllDevices runs a fixed sequence of stages: control system,
 * periphery inside, periphery outside, AS-Interface, networking group ids, the bus network,
 * software devices and their connections, panel connection boxes, and power supply. The worker's
 * cancellation flag is checked between stages. OnDoWork wraps this sequence and turns the
 * collected error message ids into a successful or failed result. StartAsync, Cancel and
 * OnRunWorkerCompleted share the current worker and a restart flag, so that a new request made
 * during a run is deferred until that run ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using Cyravex.Base.Globalization;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Net;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using static Cyravex.Base.Prism.SelectionTool.Helper.NetworkingGroupHelper;
using IResultWorker = Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects.IResultWorker;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation
{
    /// <summary>
    ///     A class for result pane calculation.
    /// </summary>
    public class ResultCalculator : ResultCalculatorBase
    {
        #region Fields

        /// <summary>
        /// Host whose composition-to-project mapping is cleared at the start of every calculation
        /// and then filled by the device creators.
        /// </summary>
        private readonly AsiConfiguratorHost _host;
        private readonly ILogger _logger;
        /// <summary>
        /// Set by OnDoWork after the devices are built and read only by CreateSuccessfulResult, so
        /// both belong to the most recent run.
        /// </summary>
        private IEnumerable<OverviewRow> _overviewRows;
        /// <summary>
        /// Holds the lazy sequence from CreatePreviewDevices, which is only walked when
        /// CreateSuccessfulResult calls ToList on it, still inside OnDoWork's try block.
        /// </summary>
        private IEnumerable<PreviewDevice> _previewDevices;
        /// <summary>
        /// Worker of the most recent Start or StartAsync call; every call replaces it with a new
        /// instance.
        /// </summary>
        private IResultWorker _worker;
        /// <summary>
        /// Set when StartAsync is called while a run is busy, consumed in OnRunWorkerCompleted, and
        /// cleared by Cancel so that a cancelled run does not start again.
        /// </summary>
        private bool _restartPending;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ResultCalculator" /> class.
        /// </summary>
        public ResultCalculator(ServiceWrapper serviceWrapper, IGraph model, AsiConfiguratorHost host)
            : base(serviceWrapper, model)
        {
            _host = host;
            _logger = serviceWrapper.Logger;
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Raised from OnRunWorkerCompleted only for async runs that are not followed by a deferred
        /// restart; Start returns its result directly and does not raise it.
        /// </summary>
        public event EventHandler<ResultCalculatedEventArgs> Completed;

        #endregion

        #region Public Methods and Operators

        public void Cancel()
        {
            // The flag is cleared before cancelling, so that OnRunWorkerCompleted reports the
            // cancellation instead of starting a new run.
            _restartPending = false;
            _worker?.CancelAsync();
        }

        private void CreateAllDevices(IResultWorker worker)
        {
            // Errors from earlier runs are dropped here, because OnDoWork decides between success
            // and failure by whether this list is empty.
            ErrorMessages.Clear();

            string rootProjectName = ServiceWrapper.GetProgramText("PlantConfigurator.RootProjectNameId");
            // Every run starts on a fresh graph; the first project created here is the one that
            // GetSubGraphRoots later reads.
            SolutionGraph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", rootProjectName);

            _host.CompositionToProjectMapping.Clear();

            // The collector gathers the devices of all stages in creation order, and later steps
            // depend on that order.
            var deviceCollector = new DeviceCollector();

            // An early return leaves a partly built graph; OnDoWork notices the pending
            // cancellation and marks the run as cancelled instead of building a result.
            if (worker.CancellationPending)
            {
                return;
            }

            //// Firstly create the first system
            //// Devices should be created in the respective order!
            CreateSystemDevices(_host.CompositionToProjectMapping, worker, deviceCollector);
            // Closing the group after each stage keeps the system, inside and outside devices in
            // separate networking groups.
            deviceCollector.StartNewNetworkingGroup();

            if (worker.CancellationPending)
            {
                return;
            }

            //// Then create other inside systems
            CreatePeripheryInsideDevices(_host.CompositionToProjectMapping, worker, deviceCollector);
            deviceCollector.StartNewNetworkingGroup();

            if (worker.CancellationPending)
            {
                return;
            }

            //// Then create outside systems
            CreatePeripheryOutsideDevices(_host.CompositionToProjectMapping, worker, deviceCollector);
            deviceCollector.StartNewNetworkingGroup();

            if (worker.CancellationPending)
            {
                return;
            }

            //// Then create ASi systems
            Device asInterfaceDevice = CreateAsiDevicesAndNetworks();
            if (worker.CancellationPending)
            {
                return;
            }

            //// Create all networking group ids, which were not created by AS-Interface devices
            CreateNetworkingGroupIds(deviceCollector);

            //// The list of ordered devices from system devices
            List<Device> orderedDevices = deviceCollector.AllDevices.ToList();
            //// And add the AS-Interface master device at the end
            if (null != asInterfaceDevice)
            {
                // Appending the master last gives it the last bus address in CreateNetwork and
                // keeps the collected devices ahead of it for controller and master selection.
                orderedDevices.Add(asInterfaceDevice);
            }
            CreateNetwork(orderedDevices);
            if (worker.CancellationPending)
            {
                return;
            }

            //// Then create software devices
            List<DeviceCreator> softwareDevicesCreators =
                CreateSoftwareDevices(_host.CompositionToProjectMapping, worker, deviceCollector).ToList();
            if (worker.CancellationPending)
            {
                return;
            }

            //// Now connect all software devices with all controllers and panels
            IEnumerable<Device> allPanels = GetAllPanelsForSoftwareConnection(deviceCollector);
            // The controller side is the first collected device only, which is a system device
            // when the control system stage produced one, because that stage runs first.
            IEnumerable<Device> allControllers = GetAllControllerDevicesForSoftwareConnection(deviceCollector);
            CreateSoftwareDevicesConnections(allControllers, softwareDevicesCreators, dc => dc.Step7SoftwareDevice);
            CreateSoftwareDevicesConnections(allPanels, softwareDevicesCreators, dc => dc.WinCcSoftwareDevice);

            //// Create connection boxes for panels
            var connectionBoxes = deviceCollector.ConnectionBoxesDevices;
            // Runs after the software connections, and only changes the stored user selections of
            // panels that have a connection box.
            CreatePanelsConnectionBoxesUserSelections(connectionBoxes);
            if (worker.CancellationPending)
            {
                return;
            }

            //// Finally, create power supply devices
            if (StructureHelper.ShouldCreatePowerSupply(Model))
            {
                // Power supply comes last so that its creator runs after all other devices have
                // been added to the collector.
                CreatePowerSupplyDevices(_host.CompositionToProjectMapping, worker, deviceCollector);
            }
        }

        private Device CreateAsiDevicesAndNetworks()
        {
            // AS-Interface devices are built only when the option is visible and set to true;
            // otherwise no master exists and null is returned.
            UserSelectionConfiguratorOptionalBool asiOption = StructureHelper.GetAsInterfaceOption(Model);
            if (!asiOption.Visible || !asiOption.ValueIsEqualTo(true))
            {
                return null;
            }

            //// Use the core functionality 
            var asiCalculator = new AsiResultCalculator(ServiceWrapper.ProductService, ServiceWrapper.LocaleAppComponent, ServiceWrapper.DeviceFactoryService);
            // The AS-Interface calculator writes its devices and networks straight into the
            // current solution graph and uses the host's mapping.
            asiCalculator.CreateDevicesAndNetworks(Model, _host, SolutionGraph);

            return asiCalculator.MasterDevice;
        }

        private static PlantConfiguratorResult CreateFailedResult(IEnumerable<string> errorMessages)
        {
            // A failed result has empty sequences and no graph, so consumers can enumerate it
            // without null checks; the error ids are copied into a list.
            return new PlantConfiguratorResult
            {
                SubGraphRoots = Enumerable.Empty<Identifiable>(),
                Successful = false,
                ErrorMessages = errorMessages.ToList(),
                ResultGraph = null,
                OverviewRows = Enumerable.Empty<OverviewRow>(),
                PreviewDevices = Enumerable.Empty<PreviewDevice>()
            };
        }

        private void CreateNetwork(IEnumerable<Device> orderedDevices)
        {
            List<Device> devices = orderedDevices.ToList();
            string selectedNetworkType = StructureHelper.GetSelectedNetworkType(Model);

            UserSelectionConfiguratorOptionalString baseIpAddressOption = StructureHelper.GetBaseIpAddressOption(Model);
            UserSelectionConfiguratorOptionalInt baseProfibusAddressOption =
                StructureHelper.GetBaseProfibusAddressOption(Model);

            // A network is built only when the selected type's address option is both visible and
            // set; any other network type makes both flags false.
            bool willBeProfinet = selectedNetworkType == "Profinet"
                                  && baseIpAddressOption.Visible
                                  && baseIpAddressOption.HasValue;

            bool willBeProfibus = selectedNetworkType == "Profibus"
                                  && baseProfibusAddressOption.Visible
                                  && baseProfibusAddressOption.HasValue;

            if (!willBeProfinet
                && !willBeProfibus)
            {
                // Without a usable network type and base address, no network is created and the
                // devices stay unconnected.
                return;
            }

            Network network = NetworkHelper.CreateNetworkInLocalGraph(SolutionGraph, selectedNetworkType,
                ServiceWrapper.CurrentCulture);

            // A malformed address string makes Parse throw, and OnDoWork's catch turns that into a
            // calculation error result.
            IPAddress profinetIpAddress = willBeProfinet ? IPAddress.Parse(baseIpAddressOption.Value) : null;
            int profibusAddress = willBeProfibus ? baseProfibusAddressOption.Value : 0;

            bool hasController = false;
            // Devices get consecutive addresses in list order, starting from the base address.
            foreach (Device device in devices)
            {
                NetworkInterface networkInterface = NetworkHelper.GetFirstNetworkInterface(SolutionGraph, device,
                    selectedNetworkType);

                //// If device has no network interface, no connection can be established!
                if (null == networkInterface)
                {
                    // A device without an interface for this network type is skipped and does not
                    // use up an address.
                    continue;
                }

                NetworkHelper.Connect(SolutionGraph, networkInterface, network);

                //// Checks if profinet address is correct and breaks if not
                if (willBeProfinet
                    && !IsValidProfinetAddress(profinetIpAddress))
                {
                    ErrorMessages.Add("PlantConfigurator.ErrorMessage.InvalidProfinetAddress");
                    return;
                }

                networkInterface.Address = willBeProfinet
                    ? profinetIpAddress.ToString()
                    : InvariantCultureConverter.IntToString(profibusAddress);

                // The class C mask is set for both network types.
                networkInterface.SubnetMask = IpAddressHelper.SubnetMasks.ClassC.ToString();

                if (willBeProfinet)
                {
                    profinetIpAddress = IpAddressHelper.IncrementAddress(profinetIpAddress);
                }

                if (willBeProfibus)
                {
                    // Profibus addresses wrap inside the option's range; see
                    // GetIncrementedProfibusAddress.
                    profibusAddress = GetIncrementedProfibusAddress(profibusAddress, baseProfibusAddressOption);
                }

                //// There should be only one controller! 
                if (selectedNetworkType != "Profinet")
                {
                    // For non-Profinet networks the first device whose interface can be master
                    // becomes master, and hasController then makes every later device a slave.
                    SetRunningMode(SolutionGraph, device, hasController, networkInterface);
                }
                // For Profinet this still reads whatever running mode the interface already has,
                // because SetRunningMode is not called for it.
                if (networkInterface.RunningMode == RunningModes.GetMaster(networkInterface.NetworkType))
                {
                    hasController = true;
                }
            }

            if (selectedNetworkType == "Profinet")
            {
                // Profinet roles are not set through running modes; they are assigned after
                // addressing as one IO controller and IO devices.
                SetIoContollerAndIoDevices(devices);
            }
        }

        /// <summary>
        ///     Creates the networking group ids for all panels
        /// </summary>
        /// <param name="collector">The collector.</param>
        private void CreateNetworkingGroupIds(DeviceCollector collector)
        {
            // Placement info is read from every collected device to find the highest group and
            // sort ids already used.
            List<DevicePlacementInfo> deviceInfosCollection =
                collector.AllDevices.Select(NetworkingGroupHelper.GetPlacementInfo).ToList();

            //// Determine the maximal group id currently in use
            int groupCounter = deviceInfosCollection.Max(info => info.Group);

            //// Determine the maximal device sort id currently in use
            int deviceSortCounter = deviceInfosCollection.Max(info => info.DeviceSort);

            //// Go through all devices
            foreach (Device device in collector.AllDevices)
            {
                DevicePlacementInfo parentDeviceInfo = NetworkingGroupHelper.GetPlacementInfo(device);

                //// Go through all AS-Interface networks
                foreach (Network network in NetworkHelper.GetNetworks(SolutionGraph, device,
                    new List<string> {"AsInterface"}))
                {
                    ////increase group counter for this AS-Interface network
                    groupCounter++;

                    //// go through all connected devices
                    foreach (Device childDevice in NetworkHelper.GetConnectedDevices(SolutionGraph, network).Distinct())
                    {
                        //// For the parent in the network, we don't have to do anything
                        if (childDevice == device)
                        {
                            // The device that owns the network keeps its own placement info.
                            continue;
                        }

                        //// All other devices become childs of this devices AS-Interface network

                        //// For all children inside one AS-Interface network, we increase the device sorting id for all childs
                        deviceSortCounter++;

                        //// Create its own placement info 
                        var childDeviceInfo = new DevicePlacementInfo(parentDeviceInfo.Group, groupCounter,
                            deviceSortCounter, ChildrenGroupsOrientation.Vertical);

                        //// And store it in the device
                        NetworkingGroupHelper.SetPlacementInfo(childDevice, childDeviceInfo);
                    }
                }
            }
        }

        private void CreatePanelsConnectionBoxesUserSelections(
            IEnumerable<KeyValuePair<Device, Device>> panelsWithConnectionBox)
        {
            foreach (var item in panelsWithConnectionBox)
            {
                Device panel = item.Key;
                Device connectionBox = item.Value;

                if (null == panel || null == connectionBox)
                {
                    // An entry missing either the panel or its connection box is skipped.
                    continue;
                }

                //// Get current user selections on both devices
                var currentSelection =
                    UserSelectionPersistenceHelper.GetUserSelections(panel,
                        (Device d) => Enumerable.Empty<KeyValuePair<string, string>>(), "UserSelections").ToList();

                //// Add own user selection and add it again for panel
                currentSelection.Add(new KeyValuePair<string, string>(
                    "MobilePanel2ndConfigurator.MainPage.ExistingConnectionBoxDevices", connectionBox.Id));

                string formattedUserSelections =
                    UserSelectionPersistenceHelper.GetFormattedUserSelections(currentSelection);

                // The panel's persisted selections are overwritten with the merged and formatted
                // list.
                UserSelectionPersistenceHelper.SetUserSelectionsProperty(panel, formattedUserSelections);
            }
        }

        private void CreatePeripheryInsideDevices(CompositionToProjectMapping compositionToProjectMapping,
            IResultWorker worker, DeviceCollector deviceCollector)
        {
            // Nothing is created when the model has no inside periphery type.
            if (!StructureHelper.HasPeripheryInsideDeviceType(Model))
            {
                return;
            }

            //// Check for defaults of Im
            if (
                StructureHelper.GetUnitImPairsInside(Model)
                    .ToList()
                    .Any(pair => !StructureHelper.GetImMlfbOption(Model, pair.Im).HasValue))
            {
                ErrorMessages.Add("PlantConfigurator.ErrorMessage.NoImAvailable");
                return;
            }

            // The creator is chosen by the selected device type name and adds its devices to the
            // shared collector and mapping.
            DeviceCreator deviceCreator = DeviceCreator.Create(
                StructureHelper.GetSelectedPeripheryInsideDeviceType(Model),
                this,
                compositionToProjectMapping,
                deviceCollector);

            deviceCreator.CreateDevices(worker);
        }

        private void CreatePeripheryOutsideDevices(CompositionToProjectMapping compositionToProjectMapping,
            IResultWorker worker, DeviceCollector deviceCollector)
        {
            // Outside periphery needs no IM check; it only needs a selected type.
            if (!StructureHelper.HasPeripheryOutsideDeviceType(Model))
            {
                return;
            }

            DeviceCreator deviceCreator = DeviceCreator.Create(
                StructureHelper.GetSelectedPeripheryOutsideDeviceType(Model),
                this,
                compositionToProjectMapping,
                deviceCollector);

            deviceCreator.CreateDevices(worker);
        }

        private void CreatePowerSupplyDevices(CompositionToProjectMapping compositionToProjectMapping,
            IResultWorker worker, DeviceCollector deviceCollector)
        {
            // Power supplies always use the fixed SitopModular creator.
            DeviceCreator deviceCreator = DeviceCreator.Create(
                "SitopModular",
                this,
                compositionToProjectMapping,
                deviceCollector);

            deviceCreator.CreateDevices(worker);
        }

        private IEnumerable<PreviewDevice> CreatePreviewDevices()
        {
            // Iterator: each device is turned into a preview only when the sequence is enumerated,
            // so it reads the graph as it is at that moment.
            foreach (Device device in GetDevices())
            {
                // Only ordered articles count, grouped by article number with their quantity; for
                // example two ordered articles with the same number give one entry with count 2.
                IEnumerable<PreviewArticle> articles = DeviceHelper
                    .GetArticles<Article>(SolutionGraph, device, false)
                    .Where(article => article.IsOrder)
                    .GroupBy(article => article.Mlfb)
                    .Select(grouping => new PreviewArticle(grouping.Key, grouping.Count()));

                // The hardware type name is the name of the project that holds the device.
                string hardwareTypeName = SolutionGraph.GetParent<Project>(device).Name;

                yield return new PreviewDevice(device.DeviceTypeId, device.Name, articles, hardwareTypeName);
            }
        }

        private static void CreateSoftwareConnection(ISolutionGraph solutionGraph, Identifiable source,
            Identifiable target)
        {
            // The connection goes from the software device (source) to the hardware device
            // (target).
            Connection connection = SolutionFactory.CreateConnection();
            connection.ConnectionType = "EngineeringSoftware";
            ConnectionHelper.Add(solutionGraph, connection, source, target);
        }

        private IEnumerable<DeviceCreator> CreateSoftwareDevices(
            CompositionToProjectMapping compositionToProjectMapping, IResultWorker worker, DeviceCollector deviceCollector)
        {
            var result = new List<DeviceCreator>();
            if (!StructureHelper.IsChooseSoftwareSelected(Model))
            {
                // Without the software choice, no software devices are created and no software
                // connections are made later.
                return Enumerable.Empty<DeviceCreator>();
            }

            //// Step7 V14
            DeviceCreator step7Creator = DeviceCreator.Create(
                "STEP7V14",
                this,
                compositionToProjectMapping,
                deviceCollector);

            step7Creator.CreateDevices(worker);
            result.Add(step7Creator);

            if (worker.CancellationPending)
            {
                // Cancelling between the two creators returns nothing, so no software connections
                // are made for a partial set.
                return Enumerable.Empty<DeviceCreator>();
            }

            //// WinCC V14
            DeviceCreator winCcCreator = DeviceCreator.Create(
                "WinCCV14",
                this,
                compositionToProjectMapping,
                deviceCollector);

            winCcCreator.CreateDevices(worker);
            result.Add(winCcCreator);
            return result;
        }

        private void CreateSoftwareDevicesConnections(IEnumerable<Device> devices,
            IEnumerable<DeviceCreator> softwareCreators, Func<DeviceCreator, Device> deviceSelector)
        {
            //// At the moment we can have only one software for all panels or for controllers. 
            //// So we pick only one software device that can relate to a panel or controller
            Device softwareDevice = softwareCreators.Select(deviceSelector).FirstOrDefault(d => null != d);

            if (null == softwareDevice)
            {
                // No connection is made when no creator produced the selected kind of device.
                return;
            }

            //// Connect all devices with the software
            foreach (Device device in devices)
            {
                CreateSoftwareConnection(SolutionGraph, softwareDevice, device);
            }
        }

        private PlantConfiguratorResult CreateSuccessfulResult()
        {
            return new PlantConfiguratorResult
            {
                SubGraphRoots = GetSubGraphRoots(),
                ResultGraph = SolutionGraph,
                Successful = true,
                PreviewDevices = _previewDevices.ToList(),
                OverviewRows = _overviewRows.ToList(),
                ErrorMessages = Enumerable.Empty<string>()
            };
        }

        private void CreateSystemDevices(CompositionToProjectMapping compositionToProjectMapping, IResultWorker worker,
            DeviceCollector deviceCollector)
        {
            if (!StructureHelper.HasControlDeviceType(Model))
            {
                return;
            }

            //// Check for valid cpu mlfb
            UserSelectionConfiguratorOptionalString cpuMlfbOption = StructureHelper.GetCpuMlfbOption(Model);
            UserSelectionConfiguratorOptionalString softwareControllerMlfbOption =
                StructureHelper.GetSoftwareControllerMlfbOption(Model);
            if (!cpuMlfbOption.HasValue && !softwareControllerMlfbOption.HasValue)
            {
                ErrorMessages.Add("PlantConfigurator.ErrorMessage.NoCpuAvailable");
                return;
            }

            DeviceCreator deviceCreator = DeviceCreator.Create(
                StructureHelper.GetSelectedControlDeviceType(Model),
                this,
                compositionToProjectMapping,
                deviceCollector);

            deviceCreator.CreateDevices(worker);
        }

        private static IEnumerable<Device> GetAllControllerDevicesForSoftwareConnection(
            DeviceCollector deviceCollector)
        {
            // Only the first collected device is connected to the controller software.
            return deviceCollector.AllDevices.Take(1);
        }

        private static IEnumerable<Device> GetAllPanelsForSoftwareConnection(DeviceCollector deviceCollector)
        {
            return deviceCollector.Panels;
        }

        private IEnumerable<Device> GetDevices()
        {
            // Only devices directly under the solution are listed, as defined by the false
            // argument.
            return SolutionGraph.GetChildren<Device>(SolutionGraph.GetSolution(), false);
        }

        private static int GetIncrementedProfibusAddress(int profibusAddress,
            UserSelectionConfiguratorOptionalInt baseProfibusAddressOption)
        {
            // Wraps to the option's minimum once the maximum is passed; for example, with a
            // maximum of 125 and a minimum of 1, address 125 is followed by 1.
            return profibusAddress + 1 > baseProfibusAddressOption.MaxValue
                ? baseProfibusAddressOption.MinValue
                : profibusAddress + 1;
        }

        private IEnumerable<Identifiable> GetSubGraphRoots()
        {
            Solution solution = SolutionGraph.GetSolution();
            // The first project is the root project created at the start of CreateAllDevices.
            Project project = SolutionGraph.GetProjects(solution).First();

            //// Then different all children from project are the subgraph roots
            foreach (Identifiable identifiable in SolutionGraph.GetDirectChildren<Identifiable>(project, false))
            {
                yield return identifiable;
            }

            //// Finally all networks from solution are the subgraph roots
            foreach (Network network in SolutionHelper.GetNetworks(SolutionGraph, solution))
            {
                yield return network;
            }
        }

        private static bool IsValidProfinetAddress(IPAddress profinetAddress)
        {
            // Accepts only IPv4 addresses that lie in the class C network range.
            return IpAddressHelper.IsIpV4(profinetAddress)
                   && IpAddressHelper.NetworkRanges.ClassC.IsInRange(profinetAddress);
        }

        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            // Start calls this method directly with its own worker, and StartAsync attaches it as
            // the worker's DoWork handler.
            var worker = (IResultWorker) sender;

            //// Unhook own event handler
            worker.DoWork -= OnDoWork;

            try
            {
                CreateAllDevices(worker);

                if (worker.CancellationPending)
                {
                    // A cancelled run sets no result; OnRunWorkerCompleted then reports it as a
                    // calculation error or starts a deferred run.
                    e.Cancel = true;
                    return;
                }

                _previewDevices = CreatePreviewDevices();
                // Overview data is built from the devices under the solution once all stages have
                // run.
                _overviewRows = OverviewRowHelper.GetOverviewData(ServiceWrapper, SolutionGraph, Model, GetDevices());

                //// If there are error messages in the list, an error occurred. Then no result will be calculated.
                //// Otherwise calculate result
                e.Result = !ErrorMessages.Any()
                    ? CreateSuccessfulResult()
                    : CreateFailedResult(ErrorMessages);
            }
            catch (Exception ex)
            {
                // Any exception from the stages is logged and turned into a failed result that
                // also carries the errors collected so far.
                _logger.Error(ex, this);

                ErrorMessages.Add("PlantConfigurator.ErrorMessage.CalculationError");

                e.Result = CreateFailedResult(ErrorMessages);
            }
        }

        private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PlantConfiguratorResult result;

            // A run requested while this one was busy starts only now that this one has ended.
            if (_restartPending)
            {
                // The finished run's result is dropped and Completed is not raised for it; only
                // the restarted run reports.
                _restartPending = false;
                StartAsync();
                return;
            }

            if (!e.Cancelled)
            {
                // Result is read only when the run was not cancelled, because
                // RunWorkerCompletedEventArgs throws when Result is accessed on a cancelled run.
                result = e.Result as PlantConfiguratorResult;
            }
            else
            {
                // A cancelled run is reported as a failed result with the generic calculation
                // error.
                result = CreateFailedResult(new[] {"PlantConfigurator.ErrorMessage.CalculationError"});
            }

            Completed?.Invoke(this, new ResultCalculatedEventArgs(result));
        }

        private void SetIoContollerAndIoDevices(List<Device> devices)
        {
            //// Find the ioController and set it
            Device ioController = devices.FirstOrDefault(
                device => IoControllerHelper.CanDeviceBeIoController(SolutionGraph, ServiceWrapper.ProductService,
                    device));

            //// Set all other devices as ioDevice
            List<Device> listWithPossibleIoDevices = devices.Where(device => device != ioController).ToList();
            foreach (Device ioDevice in listWithPossibleIoDevices)
            {
                // Every other device is asked to become an IO device, and the check below keeps
                // only those that actually did.
                IoControllerHelper.SetIoDevice(SolutionGraph, ServiceWrapper.ProductService, ioDevice, true);
            }

            //// Connect them all with ioController
            listWithPossibleIoDevices = listWithPossibleIoDevices.Where(
                ioDevice =>
                    IoControllerHelper.IsDeviceIoDevice(
                        SolutionGraph, ServiceWrapper.ProductService, ioDevice)).ToList();
            foreach (Device listWithPossibleIoDevice in listWithPossibleIoDevices)
            {
                // Only devices confirmed as IO devices are assigned to the chosen controller.
                IoControllerHelper.SetIoController(
                    SolutionGraph, ServiceWrapper.ProductService, listWithPossibleIoDevice, ioController);
            }
        }

        private void
            SetRunningMode(ISolutionGraph solutionGraph, Device device, bool hasController,
                NetworkInterface networkInterface)
        {
            Article article = NetworkHelper.GetArticleForNetworkInterface(solutionGraph, networkInterface);
            NetworkInterfaceProperties properties = ServiceWrapper.ProductService.GetNetworkInterfaceProperties(
                article.Mlfb, networkInterface, device.DeviceTypeId);

            // A device becomes master only if no master has been set yet on this network and its
            // article's interface properties allow master mode; a missing value counts as false.
            var deviceBecomesMaster = !hasController && properties.RunningModeMaster.GetValueOrDefault();

            networkInterface.RunningMode = deviceBecomesMaster
                ? RunningModes.GetMaster(networkInterface.NetworkType)
                : RunningModes.GetSlave(networkInterface.NetworkType);
        }

        public PlantConfiguratorResult Start()
        {
            // Runs synchronously on the calling thread; a busy async worker is only asked to
            // cancel before it is replaced.
            if (_worker != null
                && _worker.IsBusy)
            {
                _worker.CancelAsync();
            }

            _worker = new DefaultResultWorker();
            var eventArgs = new DoWorkEventArgs(default(object));

            try
            {
                // OnDoWork is called directly, so the calculation, including its own exception
                // handling, runs before Start returns.
                OnDoWork(_worker, eventArgs);

                var result = eventArgs.Result;

                if (result is PlantConfiguratorResult)
                {
                    return result as PlantConfiguratorResult;
                }

                // A missing or wrongly typed result is thrown here and handled by the catch below
                // like any other failure.
                throw new Exception($"No result or invalid type of calculation (TYPE:{result?.GetType()})");
            }
            catch (Exception e)
            {
                _logger.Error(e, this);
                ErrorMessages.Add("PlantConfigurator.ErrorMessage.CalculationError");
                // On failure the caller gets null, and the error id is appended to ErrorMessages.
                return default(PlantConfiguratorResult);
            }
            finally
            {
                // The synchronous worker is disposed once the call ends, whether it succeeded or
                // not.
                _worker?.Dispose();
            }
        }

        public void StartAsync()
        {
            if (_worker != null
                && _worker.IsBusy)
            {
                // A busy run is cancelled and the new request is deferred; OnRunWorkerCompleted
                // starts it when the old run ends.
                _worker.CancelAsync();
                _restartPending = true;
                return;
            }

            // Each run gets a new worker with cancellation enabled, which Cancel and the restart
            // logic need.
            _worker = new ResultWorker {WorkerSupportsCancellation = true};

            _worker.DoWork += OnDoWork;
            _worker.RunWorkerCompleted += OnRunWorkerCompleted;
            _worker.RunWorkerAsync();
        }

        #endregion
    }
}
