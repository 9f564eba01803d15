/*
 * Collects the devices built for a plant into role-specific lists (plain devices, IPCs, panels,
 * and panel/connection-box pairs) plus one combined AllDevices list, and stores three software
 * devices on their own. Each Add method first stamps the device with placement info through
 * NetworkingGroupHelper, using the current networking group id and a running sort counter. Callers
 * therefore call StartNewNetworkingGroup before adding the devices of the next group.
 */
using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    internal class DeviceCollector
    {
        public IEnumerable<Device> AllDevices
        {
            get { return _allDevices; }
        }

        /// <summary>
        /// Each pair keeps the panel as key and its connection box as value; AddConnectionBox puts
        /// only the box into AllDevices.
        /// </summary>
        public IEnumerable<KeyValuePair<Device, Device>> ConnectionBoxesDevices
        {
            get { return _connectionBoxDevices; }
        }

        public IEnumerable<Device> Devices
        {
            get { return _devices; }
        }

        public IEnumerable<Device> Ipcs
        {
            get { return _ipcs; }
        }

        public IEnumerable<Device> Panels
        {
            get { return _panels; }
        }

        /// <summary>
        /// The three software devices are only stored: they get no placement info and do not enter
        /// AllDevices.
        /// </summary>
        public Device SoftwareControllerDevice { get; private set; }
        public Device Step7SoftwareDevice { get; private set; }
        public Device WinCcSoftwareDevice { get; private set; }

        public void AddConnectionBox(Device panel, Device connectionBox)
        {
            SetNetworkingGroupId(connectionBox);
            _connectionBoxDevices.Add(new KeyValuePair<Device, Device>(panel, connectionBox));
            _allDevices.Add(connectionBox);
        }

        public void AddDevice(Device device)
        {
            SetNetworkingGroupId(device);
            _devices.Add(device);
            _allDevices.Add(device);
        }

        public void AddIpc(Device ipc)
        {
            SetNetworkingGroupId(ipc);
            _ipcs.Add(ipc);
            _allDevices.Add(ipc);
        }

        public void AddPanel(Device panel)
        {
            SetNetworkingGroupId(panel);
            _panels.Add(panel);
            _allDevices.Add(panel);
        }

        /// <summary>
        /// Group 0 gets horizontal child orientation and any later group gets vertical. _sorting
        /// counts every added device and is never reset. For example, device A added, then
        /// StartNewNetworkingGroup, then device B gives A (group 0, sort 0, horizontal) and B
        /// (group 1, sort 1, vertical).
        /// </summary>
        private void SetNetworkingGroupId(Device device)
        {
            var detailDataId = 0;
            var childrenGroupsOrientation = _currentNetworkingGroupId == 0
                ? NetworkingGroupHelper.ChildrenGroupsOrientation.Horizontal
                : NetworkingGroupHelper.ChildrenGroupsOrientation.Vertical;
            var info = new NetworkingGroupHelper.DevicePlacementInfo(detailDataId, _currentNetworkingGroupId,
                _sorting, childrenGroupsOrientation);
            NetworkingGroupHelper.SetPlacementInfo(device, info);
            _sorting++;
        }

        public void SetSoftwareController(Device device)
        {
            SoftwareControllerDevice = device;
        }

        public void SetStep7Software(Device device)
        {
            Step7SoftwareDevice = device;
        }

        public void SetWinCcSoftware(Device device)
        {
            WinCcSoftwareDevice = device;
        }

        public void StartNewNetworkingGroup()
        {
            _currentNetworkingGroupId++;
        }

        private readonly IList<Device> _allDevices = new List<Device>();
        private readonly IList<KeyValuePair<Device, Device>> _connectionBoxDevices = new List<KeyValuePair<Device, Device>>();
        private readonly IList<Device> _devices = new List<Device>();
        private readonly IList<Device> _ipcs = new List<Device>();
        private readonly IList<Device> _panels = new List<Device>();

        private int _currentNetworkingGroupId;
        private int _sorting;
    }
}
