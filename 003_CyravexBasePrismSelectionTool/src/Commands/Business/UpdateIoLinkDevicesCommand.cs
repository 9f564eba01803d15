/*
 * Synchronises the IO-Link devices hanging off a master article. ExecuteInternal first finds or
 * creates the master's IO-Link network, then the project that holds the IO-Link devices, and
 * stores both in fields that the helper methods depend on, so those helpers must not run earlier.
 * It then removes the requested articles, finds or creates a device for each added port address,
 * and prunes the devices left without a slot-0 module. Finally it drops the network and the
 * project if they ended up empty. Every device it touches is collected into _changeDevices and
 * returned as facts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoLink;
using Cyravex.Graph;
using Cyravex.Text;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class UpdateIoLinkDevicesCommand : BusinessCommand
    {
        private const string UpdateIoLinkDevices = "SGA.UpdateIoLinkDevices";
        private const string UniqueFormat = "{0}_{1}";
        /// <summary>
        /// Set by CreateOrGetIoLinkDevicesProject; new devices are created in it and IsProjectEmpty
        /// checks it.
        /// </summary>
        private Project _ioLinkDevicesProject;
        private Network _masterNetwork;

        /// <summary>
        /// The same device can be added more than once here; ExecuteInternal applies Distinct
        /// before returning the facts.
        /// </summary>
        private List<Device> _changeDevices = new List<Device>();

        protected override string CommandActionContext => UpdateIoLinkDevices;

        /// <summary>
        /// The inputs are write-only from outside; CheckExecuteParameter calls Any on both lists.
        /// </summary>
        public IEnumerable<IoLinkDevice> IoDevicesToAdd { private get; set; }
        public IEnumerable<Article> IoDevicesToRemove { private get; set; }
        public Article MasterArticle { private get; set; }
        public Project TargetProject { private get; set; }

        protected override void ActionAfterTransactionContextAction()
        {
        }

        private void AddMissingDevicesAndConnectToMaster()
        {
            foreach (var ioDevice in IoDevicesToAdd)
            {
                var deviceAndExisted = GetOrCreateDevice(ioDevice);
                var device = deviceAndExisted.Item1;
                var deviceExisted = deviceAndExisted.Item2;
                // RFID devices skip article placement and the business connection; for a new
                // reader, CreateIdentReader has already added its article and connections.
                if (device.DeviceTypeId != DeviceTypes.IdentificationSystems.RfidSystems)
                {
                    AddIoLinkArticles(device, ioDevice);
                    // Only newly created devices get a business connection, because existing ones
                    // were found through exactly such a connection.
                    if (!deviceExisted)
                        CreateBusinessConnection(device, ioDevice.Address);
                }

                // The name is recomputed for existing devices too, and is assigned only when it
                // differs ignoring case.
                var deviceName = GetProperDeviceName(ioDevice);
                if (!device.Name.Equals(deviceName, StringComparison.InvariantCultureIgnoreCase))
                    device.Name = deviceName;
                _changeDevices.Add(device);
            }
        }

        /// <summary>
        /// Adds a rack with slots if the device has none, then places each IO-Link article with its
        /// accessories.
        /// </summary>
        private void AddIoLinkArticles(Device device, IoLinkDevice ioDevice)
        {
            var deviceModifier = DeviceFactoryService.GetDeviceModifier(SolutionGraph, device);
            if (!DeviceHelper.GetRacks(SolutionGraph, device).Any())
                deviceModifier.AddRackWithSlots();
            foreach (var ioLinkArticle in ioDevice.IoLinkArticles)
            {
                var slotPositionAsString = ioLinkArticle.SlotPositionInRack.ToString(CultureInfo.InvariantCulture);
                // Non-RFID devices put the article at its stated slot position, formatted as an
                // invariant-culture string; RFID devices let the modifier pick a slot.
                var article = device.DeviceTypeId != DeviceTypes.IdentificationSystems.RfidSystems 
                    ? deviceModifier.AddArticleToSpecificSlot(ioLinkArticle.Mlfb, null, slotPositionAsString)
                    : deviceModifier.AddArticleToAnySlot(ioLinkArticle.Mlfb);

                deviceModifier.AddAccessories(article,ioLinkArticle.AccessoryMlfbs);

                // Only the article in slot 0 joins the master network, and its interface address
                // becomes "0".
                if(ioLinkArticle.SlotPositionInRack == 0)
                    ConnectArticleToMasterNetwork(article, slotPositionAsString);
            }
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Throws when there is nothing to add or remove, or no target project is set; it returns
        /// false if the master article is not in the solution graph.
        /// </summary>
        protected override bool CheckExecuteParameter()
        {
            if (!IoDevicesToAdd.Any() && !IoDevicesToRemove.Any())
                throw new CommandException("No Articles to add or remove");
            if (TargetProject == null)
                throw new CommandException("target project is not set");
            return SolutionGraph.ExistsIdentifiable(MasterArticle);
        }

        /// <summary>
        /// Uses the first IO-Link interface of the article and silently does nothing if there is
        /// none. When a slot position is given it overwrites the interface address before
        /// connecting; the master itself is connected without a slot position, so its address is
        /// left unchanged.
        /// </summary>
        private void ConnectArticleToMasterNetwork(Article article, string slotPosition = null)
        {
            var networkInterface = NetworkHelper.GetNetworkInterfaces(SolutionGraph, article)
                .FirstOrDefault(networkInterface => networkInterface.NetworkType == NetworkTypes.IoLink);
            if (networkInterface == null)
                return;
            if (slotPosition != null)
            {
                networkInterface.Address = slotPosition;
                NetworkHelper.Connect(SolutionGraph,networkInterface, _masterNetwork);
            }
            else
            {
                NetworkHelper.Connect(SolutionGraph,networkInterface, _masterNetwork);
            }
            
        }

        /// <summary>
        /// Links the master article to the device with an IoLinkDevice connection whose
        /// IoLinkPortNumber property FindDeviceFromNetwork later matches against.
        /// </summary>
        private void CreateBusinessConnection(Identifiable identifiable, int address)
        {
            var connection = SolutionFactory.CreateConnection();
            connection.ConnectionType = ConnectionTypes.IoLinkDevice;
            connection.Properties.Add("IoLinkPortNumber", address);
            Cyravex.Business.SelectionTool.Model.Helper.ConnectionHelper.Add(SolutionGraph, connection, MasterArticle, identifiable);
        }

        private string CreateDeviceName(int address)
        {
            return string.Format(TextAppComponent.GetText("IoLinkDeviceNamePort"), address);
        }

        /// <summary>
        /// The base text is the IO-Link network type text localized for the current culture,
        /// combined with the existing names through the "{0}_{1}" pattern.
        /// </summary>
        private string CreateIoLinkUniqueName(IEnumerable<string> existingNames)
        {
            return NameHelper.CreateUniqueName(ProductService.GetText(NetworkTypes.IoLink, LocaleAppComponent.CurrentCulture), UniqueFormat,
                existingNames, true);
        }

        /// <summary>
        /// The new network gets a name derived from the existing IO-Link network names and is added
        /// at solution level.
        /// </summary>
        private Network CreateMasterNetwork()
        {
            var network = SolutionFactory.CreateNetwork(NetworkTypes.IoLink);
            var existingNetworkTitles = NetworkHelper.GetNetworks(SolutionGraph, NetworkTypes.IoLink).Select(item => item.Name);
            var networkTitle = CreateIoLinkUniqueName(existingNetworkTitles);
            network.Name = networkTitle;
            SolutionHelper.AddNetwork(SolutionGraph, SolutionGraph.GetSolution(), network);
            return network;
        }

        /// <summary>
        /// If the master network already has slave interfaces, the project of the first slave's
        /// article is reused. Otherwise a new project is created under TargetProject.
        /// </summary>
        private void CreateOrGetIoLinkDevicesProject()
        {
            var articles = NetworkHelper.GetSlaveNetworkInterfaces(SolutionGraph, _masterNetwork).Select(networkInterface =>
                    NetworkHelper.GetArticleForNetworkInterface(SolutionGraph, networkInterface))
                .ToList();
            if (!articles.Any())
            {
                var existingProjectsNames = SolutionHelper.GetProjects(SolutionGraph, TargetProject)
                    .Select(item => item.Name);
                var projectTitle = CreateProjectName(existingProjectsNames);
                _ioLinkDevicesProject = SolutionFactory.CreateProject(projectTitle);
                SolutionHelper.AddProject(SolutionGraph, TargetProject, _ioLinkDevicesProject);
            }
            else
            {
                var existingArticle = articles.FirstOrDefault();

                _ioLinkDevicesProject = SolutionGraph.GetProject(existingArticle);
            }
        }

        /// <summary>
        /// The combined "network title + master device name" is shortened to 80 characters by the
        /// ellipsis helper.
        /// </summary>
        private string CreateProjectName(IEnumerable<string> existingProjectsNames)
        {
            var networkTitle = CreateIoLinkUniqueName(existingProjectsNames);
            var masterDevice = SolutionGraph.GetDevice(MasterArticle);
            return BusinessCommandHelper.AddCharacterEllipsis(networkTitle + " " + masterDevice.Name, 80);
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // An existing IO-Link network of the master is reused; only a newly created one needs
            // the master connected to it.
            var existingMasterNetwork = NetworkHelper.GetNetworks(SolutionGraph, MasterArticle).FirstOrDefault(network => network.NetworkType == NetworkTypes.IoLink);
            if (existingMasterNetwork == null)
            {
                _masterNetwork = CreateMasterNetwork();
                ConnectArticleToMasterNetwork(MasterArticle);
            }
            else
                _masterNetwork = existingMasterNetwork;

            CreateOrGetIoLinkDevicesProject();

            // Removal runs before addition, but pruning runs after it. That way a device whose
            // slot-0 article was removed and then refilled at the same address is kept by
            // RemoveDevices instead of being deleted.
            var possibleDevicesToRemove = new List<Device>();
            if (IoDevicesToRemove.Any())
                possibleDevicesToRemove = RemoveIoLinkDevices();

            if (IoDevicesToAdd.Any())
                AddMissingDevicesAndConnectToMaster();

            if (possibleDevicesToRemove.Any())
                RemoveDevices(possibleDevicesToRemove);

            // When the master has no IoLinkDevice connections left, the network is removed.
            if (OnlyMasterInNetwork())
                SolutionGraph.Remove(_masterNetwork);

            if (IsProjectEmpty())
                SolutionGraph.Remove(_ioLinkDevicesProject);

            var transactionContext = new TransactionContext(UpdateIoLinkDevices);
            return new CommandResult
            {
                TransactionContext = transactionContext,
                Facts = _changeDevices.Distinct()
            };
        }

        /// <summary>
        /// Searches the master's outgoing IoLinkDevice connections for one whose IoLinkPortNumber,
        /// converted to a string and parsed, equals the address. A stored 3 or "3" both match
        /// address 3. It returns null if there is no match or if the target is not a Device.
        /// </summary>
        private Device FindDeviceFromNetwork(int address)
        {
            return Cyravex.Business.SelectionTool.Model.Helper.ConnectionHelper
                .GetConnections(SolutionGraph, MasterArticle, false, connection => connection.ConnectionType == ConnectionTypes.IoLinkDevice)
                .FirstOrDefault(connection =>
                {
                    connection.Properties.TryGetValue("IoLinkPortNumber", out var portNumber);
                    return portNumber != null && int.TryParse(portNumber.ToString(), out var portAddress) && portAddress == address;
                })?.Target as Device;
        }

        /// <summary>
        /// Returns the device and whether it already existed. It checks in order: an existing
        /// device on that port, a new RFID reader if any article belongs to the "Reader" group, and
        /// otherwise a new generic IO-Link device.
        /// </summary>
        private Tuple<Device, bool> GetOrCreateDevice(IoLinkDevice ioLinkDevice)
        {
            var device = FindDeviceFromNetwork(ioLinkDevice.Address);
            if (device != null)
                return Tuple.Create(device, true);

            var readerIoLinkArticle = ioLinkDevice.IoLinkArticles.FirstOrDefault(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "Reader"));
            if (readerIoLinkArticle != null)
                return CreateIdentReader(ioLinkDevice, readerIoLinkArticle);
            
            var deviceFactory = DeviceFactoryService.GetFactory(DeviceTypes.IndustrialCommunication.IoLink, SolutionGraph);
            var deviceName = CreateDeviceName(ioLinkDevice.Address);

            return Tuple.Create(deviceFactory.CreateDevice(_ioLinkDevicesProject, deviceName), false);
        }

        private Tuple<Device, bool> CreateIdentReader(IoLinkDevice ioLinkDevice, IoLinkArticle identReader)
        {
            var deviceFactory = DeviceFactoryService.GetFactory(DeviceTypes.IdentificationSystems.RfidSystems, SolutionGraph);
            var deviceName = CreateDeviceName(ioLinkDevice.Address);
            var identReaderDevice = deviceFactory.CreateDevice(_ioLinkDevicesProject, deviceName);
            deviceFactory.AddArticle(identReader.Mlfb);
            deviceFactory.CreateOutgoingConnection(identReaderDevice,MasterArticle.Id);
            // The second outgoing connection takes the port address plus one as a string: address
            // 2 gives "3".
            deviceFactory.CreateOutgoingConnection(identReaderDevice, (ioLinkDevice.Address + 1).ToString());
            return Tuple.Create(identReaderDevice, false);
        }

        private string GetProperDeviceName(IoLinkDevice ioDevice)
        {
            // A device with no articles passes an empty Mlfb to the naming helper.
            var firstArticle = ioDevice.IoLinkArticles.FirstOrDefault();
            return IoLinkCommandAndRuleHelper.CreateProperDeviceName(firstArticle == null ? string.Empty : firstArticle.Mlfb,ioDevice.Address, ProductService, TextAppComponent);
        }

        private bool IsProjectEmpty()
        {
            return !SolutionGraph.GetDevices(_ioLinkDevicesProject).Any();
        }

        private bool OnlyMasterInNetwork()
        {
            var connections = Cyravex.Business.SelectionTool.Model.Helper.ConnectionHelper.GetConnections(SolutionGraph, MasterArticle)
                .Where(connection => connection.ConnectionType == ConnectionTypes.IoLinkDevice);

            return !connections.Any();
        }

        /// <summary>
        /// Keeps everything when the first module has an IoLinkAdditionalPortCount value or there
        /// is at most one slot. Otherwise it removes the modules in every slot above position 0;
        /// ToList snapshots the slots before the removals.
        /// </summary>
        private void RemoveAdditionalModules(Cyravex.Business.Model.IArticle firstModule, IReadOnlyCollection<Slot> slots)
        {
            if (!ProductService.GetArticlePropertyValue(firstModule.Mlfb, "IoLinkAdditionalPortCount").IsNull || slots.Count <= 1)
                return;
            foreach (var module in slots.Where(slot => slot.SlotPositionInRack > 0).ToList()
                .Select(additionalSlot => SolutionGraph.GetModule(additionalSlot))
                .Where(module => module != null))
                SolutionGraph.Remove(module);
        }

        /// <summary>
        /// Devices without a rack or without a slot 0 are skipped. If slot 0 holds a module again,
        /// the device stays, loses its additional modules and is reported as changed; otherwise the
        /// whole device is removed.
        /// </summary>
        private void RemoveDevices(IEnumerable<Device> possibleDevicesToRemove)
        {
            foreach (var device in possibleDevicesToRemove)
            {
                var racks = DeviceHelper.GetRacks(SolutionGraph, device).ToList();
                if(!racks.Any())
                    continue;
                var rack = racks.FirstOrDefault();
                var slots = SolutionGraph.GetSlots(rack).ToList();
                var firstSlot = slots.FirstOrDefault(slot => slot.SlotPositionInRack == 0);
                if (firstSlot == null)
                    continue;
                var masterArticle = SolutionGraph.GetModule(firstSlot);
                if (masterArticle != null)
                {
                    RemoveAdditionalModules(masterArticle, slots);
                    _changeDevices.Add(device);
                }
                else
                {
                    SolutionGraph.Remove(device);
                }
            }
        }
        /// <summary>
        /// The device is resolved and its logical and physical connections are removed before the
        /// article itself is removed. RFID devices are removed outright whatever their slot state.
        /// </summary>
        private List<Device> RemoveIoLinkDevices()
        {
            var possibleDevicesToRemove = new List<Device>();
            foreach (var ioDevices in IoDevicesToRemove)
            {
                var device = SolutionGraph.GetDevice(ioDevices);
                var logicalConnections = NetworkHelper.GetLogicalConnections(SolutionGraph, device);
                var physicalConnections = NetworkHelper.GetPhysicalConnections(SolutionGraph, device);
                SolutionGraphHelper.Remove(SolutionGraph, logicalConnections);
                SolutionGraphHelper.Remove(SolutionGraph, physicalConnections);
                SolutionGraph.Remove(ioDevices);
                // wenn das Gerät an der stelle mit der Adresse 0 nicht mehr existiert, kommt das Gerät auf die ToRemove liste.
                foreach (var rack in DeviceHelper.GetRacks(SolutionGraph, device))
                {
                    var firstSlot = RackHelper.GetSlot(SolutionGraph, rack, slot => slot.SlotPositionInRack == 0);
                    if (firstSlot == null)
                        continue;
                    var article = SolutionGraph.GetModule(firstSlot);
                    if (article != null)
                        continue;
                    possibleDevicesToRemove.Add(device);
                    break;
                }

                if (device.DeviceTypeId == DeviceTypes.IdentificationSystems.RfidSystems)
                    SolutionGraph.Remove(device);
            }

            return possibleDevicesToRemove;
        }
    }
}
