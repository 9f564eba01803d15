using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cyravex.Windows.Prism;
using Cyravex.Messaging;
using Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.ServiceLocation;
using Cyravex.Business.Messages;
using Cyravex.DesignPatterns;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview.ViewModel
{
    /// <summary>
    /// Gets and sets the device overview view model.
    /// </summary>
    public class DeviceOverviewViewModel : ViewModelBase, IDeviceOverviewPresenter
    {
        #region Fields

        /// <summary>
        /// Flag, if the <see cref="DeviceOverviewItem" />
        /// have to arrange by the name of it product part.
        /// </summary>
        private readonly bool _deviceDescriptionIsDeviceTypeId;

        /// <summary>
        /// The graphical content of device overview item.
        /// </summary>
        private readonly Dictionary<string, string> _graphics;

        /// <summary>
        /// The messenger class.
        /// </summary>
        private readonly IMessenger _messenger;

        /// <summary>
        /// The current <see cref="SolutionGraph" />
        /// </summary>
        private readonly ISolutionGraph _solutionGraph;

        /// <summary>
        /// The machine that calls a method at a certain point in time.
        /// </summary>
        private readonly IStateMachineClientBusiness _stateMachineClientBusiness;

        /// <summary>
        /// The current active <see cref="Project" />
        /// </summary>
        private Project _currentProject;

        /// <summary>
        /// List of <see cref="DeviceOverviewItemViewModel" />
        /// </summary>
        private IList<DeviceOverviewItemViewModel> _deviceAreas;

        /// <summary>
        /// Selected device item
        /// </summary>
        private DeviceOverviewItemViewModel _selectedDeviceItem;

        #endregion

        #region Ctor

        /// <summary>
        /// Init <see cref="DeviceOverviewViewModel" />
        /// </summary>
        /// <param name="metaInfos">Metainfos for the device overview view.</param>
        public DeviceOverviewViewModel(DeviceOverviewMetaInfos metaInfos)
        {
            // The constructor only copies references from the meta infos; commands, message
            // subscriptions and device items are built later, by Refresh.
            if (metaInfos == null)
            {
                throw new ArgumentNullException("metaInfos");
            }

            // These services are read from the meta infos without a null check, so a meta infos
            // object missing the state machine, solution graph or messenger fails later, in
            // Refresh or on selection.
            _stateMachineClientBusiness = metaInfos.StateMachineClientBusiness;
            _solutionGraph = metaInfos.SolutionGraph;
            _graphics = metaInfos.Graphics;
            _messenger = metaInfos.Messenger;
            _deviceDescriptionIsDeviceTypeId = metaInfos.DeviceDescriptionIsDeviceTypeId;

            OverviewMetaInfos = metaInfos;
        }

        #endregion

        #region IDeviceOverviewPresenter Members

        /// <summary>
        /// Gets if navigation is allowed.
        /// </summary>
        public bool CanNavigate
        {
            get
            {
                return OverviewMetaInfos.CanNavigate;
            }
        }

        /// <summary>
        /// Gets or sets the list of device areas.
        /// </summary>
        public IList<DeviceOverviewItemViewModel> DeviceAreas
        {
            get
            {
                return _deviceAreas;
            }
            set
            {
                _deviceAreas = value;
                RaisePropertyChanged(() => DeviceAreas);
            }
        }

        /// <summary>
        /// Gets the visibility of migration.
        /// </summary>
        public bool IsMigrationVisible
        {
            get
            {
                // Migration is offered only when an item is selected and that item allows it, and
                // only if the meta infos also allow it.
                var canMigrate = (SelectedDeviceItem != null) && SelectedDeviceItem.IsMigratable;
                var isMigrationVisible = OverviewMetaInfos.IsMigrationVisible && canMigrate;
                return isMigrationVisible;
            }
        }

        /// <summary>
        /// Gets whether any devices exist or not.
        /// </summary>
        public bool NoDeviceExist
        {
            get
            {
                // A null list and an empty list both count as no devices, so the view can ask
                // before the first Refresh.
                return (DeviceAreas == null) || (DeviceAreas.Count <= 0);
            }
        }

        /// <summary>
        /// Gets the metainfos for the device overview view.
        /// </summary>
        public DeviceOverviewMetaInfos OverviewMetaInfos { get; private set; }

        /// <summary>
        /// Gets the command which is executed by doubleclick.
        /// </summary>
        public ICommand SelectDoubleDeviceCommand { get; private set; }

        /// <summary>
        /// Gets or sets the selected device item.
        /// </summary>
        public DeviceOverviewItemViewModel SelectedDeviceItem
        {
            get
            {
                return _selectedDeviceItem;
            }
            set
            {
                // A null value is ignored, so the list control clearing its selection never clears
                // the selected device here.
                if (value == null)
                {
                    return;
                }

                // CanUpdateFromOutside is false while this setter pushes the selection into the
                // state machine, and is set back to true at the end. If Process throws, the flag
                // stays false.
                OverviewMetaInfos.CanUpdateFromOutside = false;

                _selectedDeviceItem = value;
                var deviceState = _stateMachineClientBusiness.GetCurrentState() as DevicesSelectedState;

                // A DevicesSelectedMessage is sent only when the current state is not already a
                // DevicesSelectedState for the same device id. This stops selecting the already
                // selected tile from sending the message again.
                if ((null == deviceState) || (deviceState.Device.Id != _selectedDeviceItem.Device.Id))
                {
                    _stateMachineClientBusiness.Process(new DevicesSelectedMessage(this, _selectedDeviceItem.Device));
                }

                RaisePropertyChanged(() => SelectedDeviceItem);
                RaisePropertyChanged(() => IsMigrationVisible);

                OverviewMetaInfos.CanUpdateFromOutside = true;
            }
        }

        /// <summary>
        /// Gets flag wether to show the DC 24V Configurator or not.
        /// </summary>
        public bool ShowDc24VNetworkConfigurator
        {
            get
            {
                return !ServiceLocator.Current.GetInstance<Business.SelectionTool.Services.Editions.IEditionsService>().IsAppModuleHidden("SolutionNavigation.Dc24VConfigurator");
            }
        }

        /// <summary>
        /// Gets the command which is executed by clicking on the Configuration Button.
        /// </summary>
        public DelegateCommand StartConfigurationViewCommand { get; private set; }

        /// <summary>
        /// Gets the command which is executed by clicking on the Properties Button.
        /// </summary>
        public DelegateCommand StartPropertiesViewCommand { get; private set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the commands.
        /// </summary>
        private void CreateCommands()
        {
            StartPropertiesViewCommand = new DelegateCommand(OnStartPropertiesViewCommandExecute, () => true);
            StartConfigurationViewCommand = new DelegateCommand(OnStartConfigurationViewCommandExecute, () => true);
            SelectDoubleDeviceCommand = new DelegateCommand(OnSelectDoubleDeviceCommandExecute, OnSelectDoubleDeviceCommandCanExecute);
        }

        /// <summary>
        /// Creates the device overview item and adds them to the list
        /// </summary>
        private void CreateDeviceOverviewItems()
        {
            // Without a project the list becomes empty rather than null, so code that counts
            // DeviceAreas after this point does not need a null check.
            _currentProject = GetProject();

            if (null == _currentProject)
            {
                DeviceAreas = new List<DeviceOverviewItemViewModel>();
            }
            else
            {
                // All devices of the solution graph are listed. The current project only decides
                // whether the list is filled at all.
                var devices = _solutionGraph.GetDevices();

                DeviceAreas = devices.Select(device =>
                                new DeviceOverviewItemViewModel(device,
                                                                _graphics,
                                                                _deviceDescriptionIsDeviceTypeId,
                                                                OverviewMetaInfos)).ToList();
            }

            RaisePropertyChanged(() => NoDeviceExist);
        }

        /// <summary>
        /// Gets the device of the selected item.
        /// </summary>
        /// <returns> The selected device or null </returns>
        public Device GetCurrentDevice()
        {
            return SelectedDeviceItem?.Device;
        }

        /// <summary>
        /// Returns the selected or the default project.
        /// </summary>
        /// <returns>Instance of <see cref="Project"/></returns>
        private Project GetProject()
        {
            // A missing ProjectsSelectedState is treated as an error and throws. A state without
            // projects falls back to the default project of the solution graph.
            var state = _stateMachineClientBusiness.GetState<ProjectsSelectedState>();

            if (null == state)
            {
                throw new DeviceOverviewException("No ProjectsSelectedState");
            }

            if ((state.Projects != null) && (null != state.Project))
            {
                return state.Project;
            }

            return SolutionHelper.GetDefaultProject(_solutionGraph);
        }

        /// <summary>
        /// Handles the <see cref="DevicesRemovedMessage" />
        /// </summary>
        /// <param name="message"></param>
        private void OnDeviceRemoved(IdentifiableMessage message)
        {
            // These handlers reopen outside updates before rebuilding, so a paste or a removal
            // always leads to a full Refresh.
            OverviewMetaInfos.CanUpdateFromOutside = true;
            Refresh();
        }

        /// <summary>
        /// Handles the <see cref="ItemPastedMessage" />
        /// </summary>
        /// <param name="message"></param>
        private void OnItemPasted(ItemPastedMessage message)
        {
            OverviewMetaInfos.CanUpdateFromOutside = true;
            Refresh();
        }

        /// <summary>
        /// The can execute action of the command <see cref="SelectDoubleDeviceCommand"/>.
        /// </summary>
        /// <returns>Always true.</returns>
        private bool OnSelectDoubleDeviceCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// The execute action of the command <see cref="SelectDoubleDeviceCommand" />.
        /// </summary>
        private void OnSelectDoubleDeviceCommandExecute()
        {
            ShowPropertiesView?.Invoke();
        }

        /// <summary>
        /// The execute action of the command <see cref="StartConfigurationViewCommand" />.
        /// </summary>
        private void OnStartConfigurationViewCommandExecute()
        {
            ShowConfigurationView?.Invoke();
        }

        /// <summary>
        /// The execute action of the command <see cref="StartPropertiesViewCommand" />.
        /// </summary>
        private void OnStartPropertiesViewCommandExecute()
        {
            ShowPropertiesView?.Invoke();
        }

        /// <summary>
        /// Refreshes the view data.
        /// </summary>
        public override void Refresh()
        {
            // The order matters. Reset tears down the subscriptions, commands and items, and the
            // rest rebuilds them. The selection is applied last because it needs the new
            // DeviceAreas.
            Reset();
            RegistMessages();
            CreateCommands();
            CreateDeviceOverviewItems();
            SelectDeviceOverview();
        }

        /// <summary>
        /// Registers messages.
        /// </summary>
        private void RegistMessages()
        {
            // Every message of these types is accepted by the filter. Each subscription has to
            // match an Unsubscribe in UnRegistMessages, so that repeated Refresh calls do not
            // stack handlers.
            _messenger.Subscribe<ItemPastedMessage>(OnItemPasted, message => true);
            _messenger.Subscribe<DevicesRemovedMessage>(OnDeviceRemoved, message => true);
            _messenger.Subscribe<IdentifiableMessage>(OnDeviceRemoved, message => true);
        }

        /// <summary>
        /// Removes all device overview items.
        /// </summary>
        private void RemoveAllDeviceOverviewItems()
        {
            // Each item is disposed before the list is dropped, so items do not outlive a Refresh.
            if (_deviceAreas != null)
            {
                foreach (var deviceOverviewItem in DeviceAreas)
                {
                    deviceOverviewItem.Dispose();
                }

                _deviceAreas.Clear();
            }

            _deviceAreas = null;
        }

        /// <summary>
        /// Resets the view to the state before refresh.
        /// </summary>
        public override void Reset()
        {
            Dispose();
            SelectDoubleDeviceCommand = null;
            RemoveAllDeviceOverviewItems();
            UnRegistMessages();
            UnregistCommands();
        }

        /// <summary>
        /// Selects the device overview.
        /// </summary>
        private void SelectDeviceOverview()
        {
            // The device to select is looked up in this order: the current selection state, then
            // the device of a DevicesSelectedState that has devices, then the first direct device
            // of the selected project.
            var deviceState = _stateMachineClientBusiness.GetCurrentState() as SelectionState;

            if (deviceState == null)
            {
                return;
            }

            var currentDevice = deviceState.SelectedObjects.OfType<Device>().FirstOrDefault();

            if (null == currentDevice)
            {
                var devicesSelectedState = _stateMachineClientBusiness.GetState<DevicesSelectedState>();

                if ((devicesSelectedState?.Devices != null) && devicesSelectedState.Devices.Any())
                {
                    currentDevice = devicesSelectedState.Device;
                }
                else
                {
                    var projectsSelecdState = _stateMachineClientBusiness.GetState<ProjectsSelectedState>();

                    if (null != projectsSelecdState)
                    {
                        currentDevice = _solutionGraph.GetDirectDevices(projectsSelecdState.Project, true).FirstOrDefault();
                    }
                }
            }

            // If no device was found, the first tile is selected when there is one. This relies on
            // DeviceAreas having been set by CreateDeviceOverviewItems.
            if (null == currentDevice)
            {
                if (DeviceAreas.Count > 0)
                {
                    SelectedDeviceItem = DeviceAreas[0];
                }

                return;
            }

            if (DeviceAreas == null)
            {
                return;
            }

            // Items are matched by device id, not by reference, because the items are rebuilt on
            // each Refresh. Only the first match is selected.
            foreach (var selectedDeviceObject in DeviceAreas.Where(deviceArea => deviceArea.Device.Id == currentDevice.Id))
            {
                SelectedDeviceItem = selectedDeviceObject;
                break;
            }
        }

        /// <summary>
        /// Unregisters the commands.
        /// </summary>
        private void UnregistCommands()
        {
            StartPropertiesViewCommand = null;
            StartConfigurationViewCommand = null;
            SelectDoubleDeviceCommand = null;
        }

        /// <summary>
        /// Unregisters the messages.
        /// </summary>
        private void UnRegistMessages()
        {
            _messenger.Unsubscribe<ItemPastedMessage>(OnItemPasted);
            _messenger.Unsubscribe<DevicesRemovedMessage>(OnDeviceRemoved);
            _messenger.Unsubscribe<IdentifiableMessage>(OnDeviceRemoved);
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the configuration view should be displayed.
        /// </summary>
        public event Action ShowConfigurationView;

        /// <summary>
        /// Event if the properties view should be shown.
        /// </summary>
        public event Action ShowPropertiesView;

        #endregion
    }
}
