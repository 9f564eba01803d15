/*
 * Edits the IO-Link devices attached to the ports of an IO-Link master module. Refresh takes a
 * Slot, finds the master article and builds one list view model per master port. It fills each
 * list from the master's existing IO-Link connections, or with one empty item per port when there
 * are none. Selecting an item opens a chooser popup in PopupArea; closing that popup writes the
 * choice back and pushes the remaining address space to every port. Pending changes are the
 * difference between the lists and _devicesPorts, and they are saved on apply, on close after a
 * Yes, or silently on Dispose unless ClosedNormally is set.
 */
namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.Helper;
    using Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.ValueObjects;
    using Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.ViewModels;
    using Base.Prism.SelectionTool.Commands.Applications;
    using Base.Prism.SelectionTool.Commands.Business;
    using Base.Prism.SelectionTool.Commands.Business.ValueObjects;
    using Base.Windows.Prism;
    using Business.SelectionTool.Model;
    using Business.SelectionTool.Model.Helper;
    using Business.SelectionTool.Model.Network;
    using Business.SelectionTool.Specific.IoLink;
    using Collections;
    using Core;
    using Microsoft.Practices.Prism.Commands;
    using Units;
    using Windows.Prism;

    public class IoLinkEditorViewModel : BasePopupViewModel {
        public IoLinkEditorViewModel(ConfiguratorCore core)
            : base(core, PopupTypes.IoLinkEditor) {
            // Any close of this popup counts as normal, so Dispose will not apply pending changes
            // afterwards.
            PopupClosed += OnSelfClosed;
        }

        public DelegateCommand AbortCommand { get; set; }

        public DelegateCommand ApplyChangesCommand { get; set; }

        /// <summary>
        /// Set by abort, apply, save and the self-close handler; Dispose applies pending changes
        /// only while this is still false.
        /// </summary>
        public bool ClosedNormally { get; private set; }

        /// <summary>
        /// Entry i belongs to master port i + 1, matching the one-based IoLinkListPort used in
        /// GetCatalogFilter; it is null after Dispose.
        /// </summary>
        public ObservableCollection<IoLinkListViewModel> IoLinkListDevices {
            get { return _ioLinkListDevices; }
            set {
                if (Equals(value, _ioLinkListDevices)) {
                    return;
                }

                _ioLinkListDevices = value;
                RaisePropertyChanged(() => IoLinkListDevices);
            }
        }

        /// <summary>
        /// Hosts the nested chooser popup while one is open and is cleared again in OnPopupClosed.
        /// </summary>
        public Cyravex.Base.Windows.Prism.BasePopupViewModel PopupArea {
            get { return _popupArea; }
            set {
                if (Equals(value, _popupArea)) {
                    return;
                }

                _popupArea = value;
                RaisePropertyChanged(() => PopupArea);
            }
        }

        /// <summary>
        /// Used when the master has no IO-Link network or no device connections: each port gets one
        /// empty item at item position 1, e.g. list index 0 gets IoLinkPortInfos(_mainPort, 1, 1).
        /// </summary>
        private void AddBasicIoDeviceItemsInList() {
            for (var index = 0; index < IoLinkListDevices.Count; index++) {
                var ioLinkPortInfos = new IoLinkPortInfos(_mainPort, index + 1, 1);
                IoLinkListDevices[index].AddIoLinkItemDevices(ioLinkPortInfos, null);
            }

            UpdateAddressSpace();
        }

        /// <summary>
        /// A port without a device gets a single empty item; otherwise it gets one item per slot
        /// module, with one-based item positions, so three slot entries give item ports 1, 2 and 3,
        /// and a null module yields an empty item.
        /// </summary>
        private void AddIoLinkDevices() {
            for (var index = 0; index < IoLinkListDevices.Count; index++) {
                var devicePort = IoLinkBusinessHelper.GetDevicePort(index, _devicesPorts);
                var ioLinkListViewModel = IoLinkListDevices[index];
                if (devicePort == null) {
                    var ioLinkPortInfos = new IoLinkPortInfos(_mainPort, index + 1, 1);
                    ioLinkListViewModel.AddIoLinkItemDevices(ioLinkPortInfos, null);
                } else {
                    var modulesInSlots = IoLinkBusinessHelper.GetModulesInSlots(devicePort.Item1, ServiceHelper.SolutionGraph);
                    for (var innerIndex = 1; innerIndex <= modulesInSlots.Count; innerIndex++) {
                        var module = modulesInSlots[innerIndex - 1];
                        var ioLinkPortInfos = new IoLinkPortInfos(_mainPort, index + 1, innerIndex);
                        if (module == null) {
                            ioLinkListViewModel.AddIoLinkItemDevices(ioLinkPortInfos, null);
                        } else {
                            ioLinkListViewModel.AddIoLinkItemDevices(ioLinkPortInfos, module);
                        }
                    }
                }
            }

            UpdateAddressSpace();
        }

        /// <summary>
        /// The port count comes from the master's Mlfb; the handlers subscribed here are removed
        /// again in Dispose.
        /// </summary>
        private void AddIoLinkListItems() {
            var numberOfPorts = IoLinkBusinessHelper.GetPortCount(ServiceHelper.ProductService, _masterArticle.Mlfb);
            IoLinkListDevices = new ObservableCollection<IoLinkListViewModel>();
            for (var index = 1; index <= numberOfPorts; index++) {
                IoLinkListDevices.Add(new IoLinkListViewModel(ServiceHelper.Logger, ServiceHelper.ProductService));
            }

            IoLinkListDevices.ForEach(item => item.ItemSelected += OnItemSelected);
            IoLinkListDevices.ForEach(item => item.ItemRemoved += OnItemRemoved);
        }

        /// <summary>
        /// Any device to add or any article to remove counts as a change.
        /// </summary>
        private static bool AreIoLinkItemsChanged(IEnumerable<IoLinkDevice> newIoLinkDevices, IEnumerable<Article> ioDevicesToRemove) {
            return newIoLinkDevices.Any() || ioDevicesToRemove.Any();
        }

        /// <summary>
        /// When the popup is torn down without a normal close, pending changes are applied without
        /// asking the user.
        /// </summary>
        public override void Dispose() {
            if (!ClosedNormally) {
                if (OnApplyChangesCanExecute()) {
                    OnApplyChangesCommandExecute();
                }
            }

            // The list is set to null at the end, so a second call stops here.
            if (IoLinkListDevices == null) {
                return;
            }

            IoLinkListDevices.ForEach(item => item.ItemSelected -= OnItemSelected);
            IoLinkListDevices.ForEach(item => item.ItemRemoved -= OnItemRemoved);
            IoLinkListDevices.ForEach(item => item.Dispose());
            IoLinkListDevices = null;
            base.Dispose();
        }

        /// <summary>
        /// True when no item after the first has a chosen Mlfb; for chosen items [A, "", null] the
        /// count is 0, so the result is true.
        /// </summary>
        private static bool FollowingIoLinkListDevicesAreNotSet(IoLinkListViewModel ioLinkListDevice) {
            return ioLinkListDevice.IoLinkDevices.Skip(1).Count(ioLinkDevice => !string.IsNullOrEmpty(ioLinkDevice.ChosenItem)) < 1;
        }

        /// <summary>
        /// Collects every chosen Mlfb over all ports; the helper derives the space left on the
        /// master from them.
        /// </summary>
        private ValueWithUnit GetAvailableAddressSpace() {
            var chosenItems = IoLinkListDevices.SelectMany(i => i.IoLinkDevices).Where(d => d.ChosenItem != null).Select(d => d.ChosenItem);
            return IoLinkBusinessHelper.GetAvailableAddressSpace(ServiceHelper.ProductService, _masterArticle, chosenItems);
        }

        /// <summary>
        /// Items on the port being edited are excluded, so that port's own choices do not constrain
        /// its choice.
        /// </summary>
        private IoLinkDeviceCatalogFilter GetCatalogFilter(IoLinkPortInfos ioLinkPortInfos) {
            var chosenItems =
                IoLinkListDevices.SelectMany(i => i.IoLinkDevices).Where(
                    d => d.PortInfos.IoLinkListPort != ioLinkPortInfos.IoLinkListPort && d.ChosenItem != null).Select(d => d.ChosenItem);
            if (IoLinkListDevices.Count <= 0) {
                return new IoLinkDeviceCatalogFilter(ServiceHelper.ProductService, _masterArticle, chosenItems);
            }

            if (ioLinkPortInfos.IoLinkListPort < 1) {
                return new IoLinkDeviceCatalogFilter(ServiceHelper.ProductService, _masterArticle, chosenItems);
            }

            // The filter is narrowed to the port's first Mlfb only when the port has additional
            // ports and the edited item is not a first item with no chosen items after it. For
            // example, editing item 1 of a port whose later items are empty gives an unrestricted
            // filter; editing item 2 restricts it.
            var ioLinkListView = IoLinkListDevices[ioLinkPortInfos.IoLinkListPort - 1];
            if (IsIoLinkItemFirst(ioLinkPortInfos) && FollowingIoLinkListDevicesAreNotSet(ioLinkListView)) {
                return new IoLinkDeviceCatalogFilter(ServiceHelper.ProductService, _masterArticle, chosenItems);
            }

            if (!ioLinkListView.HasAdditionalPorts) {
                return new IoLinkDeviceCatalogFilter(ServiceHelper.ProductService, _masterArticle, chosenItems);
            }

            return new IoLinkDeviceCatalogFilter(ServiceHelper.ProductService, _masterArticle, chosenItems, ioLinkListView.FirstItemMlfb);
        }

        private static bool IsIoLinkItemFirst(IoLinkPortInfos ioLinkPortInfos) {
            return ioLinkPortInfos.IoLinkItemPort == 1;
        }

        /// <summary>
        /// Closes without saving; setting ClosedNormally first keeps Dispose from applying the
        /// changes.
        /// </summary>
        private async void OnAbortCommandExecute() {
            ClosedNormally = true;
            var closeTask = ClosePopupCommand?.Execute(null);
            if (closeTask != null) {
                await closeTask;
            }
        }

        /// <summary>
        /// Recomputes the change set on every query by converting the lists and comparing them with
        /// _devicesPorts in the solution graph.
        /// </summary>
        private bool OnApplyChangesCanExecute() {
            var changes = IoLinkCalculator.GetAddRemoveIoDevices(
                IoLinkCalculator.ConvertTo(IoLinkListDevices), _devicesPorts, ServiceHelper.SolutionGraph);

            return AreIoLinkItemsChanged(changes.DevicesToAdd, changes.ArticlesToRemove);
        }

        /// <summary>
        /// Saves the computed changes, then closes the popup.
        /// </summary>
        private async void OnApplyChangesCommandExecute() {
            ClosedNormally = true;
            var changes = IoLinkCalculator.GetAddRemoveIoDevices(
                IoLinkCalculator.ConvertTo(IoLinkListDevices), _devicesPorts, ServiceHelper.SolutionGraph);

            SaveIoLinkDevicesChanges(changes.DevicesToAdd, changes.ArticlesToRemove);
            var closeTask = ClosePopupCommand?.Execute(null);
            if (closeTask != null) {
                await closeTask;
            }
        }

        /// <summary>
        /// With pending changes the user is asked whether to save; No discards them. The popup
        /// closes in either case.
        /// </summary>
        internal override void OnClosePopupCommandExecute(object obj) {
            var changes = IoLinkCalculator.GetAddRemoveIoDevices(
                IoLinkCalculator.ConvertTo(IoLinkListDevices), _devicesPorts, ServiceHelper.SolutionGraph);

            if (AreIoLinkItemsChanged(changes.DevicesToAdd, changes.ArticlesToRemove)) {
                var msg = ServiceHelper.LocaleText.GetText(SaveChangesMessage);
                var title = ServiceHelper.LocaleText.GetText(SaveChangesTitle);
                var result = ServiceHelper.DialogService.ShowMessageBox(this, msg, title, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes) {
                    SaveIoLinkDevicesChanges(changes.DevicesToAdd, changes.ArticlesToRemove);
                }
            }

            base.OnClosePopupCommandExecute(obj);
        }

        /// <summary>
        /// A removal can create or cancel a pending change, so apply availability and the address
        /// space are re-evaluated.
        /// </summary>
        private void OnItemRemoved() {
            ApplyChangesCommand?.RaiseCanExecuteChanged();
            UpdateAddressSpace();
        }

        /// <summary>
        /// The filter is built from the current choices before the chooser opens, and an existing
        /// choice is preselected.
        /// </summary>
        private void OnItemSelected(IoLinkItemViewModel selectedItem) {
            var catalogFilter = GetCatalogFilter(selectedItem.PortInfos);
            var ioLinkPopup = new IoLinkChooserPopupViewModel(
                ServiceHelper.ProductService, ServiceHelper.CultureService, ServiceHelper.AccessoryTypeService, ServiceHelper.ConfigurationWizardService,
                ServiceHelper.Logger, ServiceHelper.MlfbSearchService, catalogFilter);
            if (!string.IsNullOrEmpty(selectedItem.ChosenItem)) {
                ioLinkPopup.Content.SelectMainArticle(selectedItem.ChosenItem);
            }

            // The item is remembered so that OnPopupClosed can write the result into it; that
            // handler also removes the subscription made below.
            _selectedItem = selectedItem;
            PopupArea = ioLinkPopup;
            PopupArea.PopupClosed += OnPopupClosed;
        }

        private void OnPopupClosed(PopupCloseStates popupCloseState, object additionalInfos) {
            // Only Saved or Ok with a non-null main Mlfb changes the item; any other close state
            // leaves it as it was.
            if (popupCloseState == PopupCloseStates.Saved || popupCloseState == PopupCloseStates.Ok) {
                var ioLinkPopup = PopupArea as IoLinkChooserPopupViewModel;
                var chosenMlfb = ioLinkPopup?.Result.MainArticleMlfb;
                if (chosenMlfb != null) {
                    _selectedItem.ChosenItem = chosenMlfb;
                    _selectedItem.Accessories = ioLinkPopup.Result.AccessoryMlfbs;
                    ApplyChangesCommand?.RaiseCanExecuteChanged();
                }
            }

            // The address space is refreshed for every close state.
            UpdateAddressSpace();
            if (PopupArea == null) {
                return;
            }

            PopupArea.PopupClosed -= OnPopupClosed;
            PopupArea = null;
        }

        private void OnSelfClosed(PopupTypes popupType, object additionalInfos) {
            ClosedNormally = true;
        }

        /// <summary>
        /// Expects a Slot; without one, without an IoLinkMaster article or without a rack, it
        /// returns before the lists are rebuilt.
        /// </summary>
        public override void Refresh(object additionalInfos) {
            base.Refresh(additionalInfos);

            var slot = additionalInfos as Slot;
            if (null == slot) {
                return;
            }

            _currentProject = ServiceHelper.SolutionGraph.GetProject(slot);

            _masterArticle =
                SlotHelper.GetArticles(
                    ServiceHelper.SolutionGraph, slot, article => ServiceHelper.GroupService.IsMemberOfGroup(article.Mlfb, "IoLinkMaster")).
                    FirstOrDefault();
            if (null == _masterArticle) {
                return;
            }

            var currentRack = SlotHelper.GetRack(ServiceHelper.SolutionGraph, slot);
            if (currentRack == null) {
                return;
            }

            // _mainPort must be set before the fill methods run, because every IoLinkPortInfos
            // they create carries it.
            _mainPort = IoLinkBusinessHelper.GetCurrentMasterPositionInRack(currentRack, _masterArticle, ServiceHelper.SolutionGraph, ServiceHelper.ProductService);
            AddIoLinkListItems();
            // Reset so that change detection compares against no existing devices when the master
            // has no connections.
            _devicesPorts = new List<Tuple<Device, int>>();

            _ioLinkNetwork = NetworkHelper.GetNetworks(ServiceHelper.SolutionGraph, _masterArticle).FirstOrDefault(
                network => network.NetworkType == "IoLink");
            if (null == _ioLinkNetwork) {
                AddBasicIoDeviceItemsInList();
                return;
            }

            var connectionsToIoLinkDevices =
                ConnectionHelper.GetConnections(ServiceHelper.SolutionGraph, _masterArticle, false, c => c.ConnectionType == "IoLinkDevice").ToList();
            if (!connectionsToIoLinkDevices.Any()) {
                AddBasicIoDeviceItemsInList();
                return;
            }

            // Select is deferred, so CreateDevicePort runs again each time _devicesPorts is
            // enumerated.
            var devicesPorts = connectionsToIoLinkDevices.Select(IoLinkBusinessHelper.CreateDevicePort);
            _devicesPorts = devicesPorts;
            if (_devicesPorts.Any()) {
                AddIoLinkDevices();
            }
        }

        internal override void RegistCommands() {
            base.RegistCommands();
            // Apply is enabled only while there are pending changes; RaiseCanExecuteChanged is
            // called after selections and removals.
            ApplyChangesCommand = new DelegateCommand(OnApplyChangesCommandExecute, OnApplyChangesCanExecute);
            AbortCommand = new DelegateCommand(OnAbortCommandExecute, () => true);
        }

        /// <summary>
        /// Applies the additions and removals to the project, then reconfigures the device that
        /// contains the master, if one exists.
        /// </summary>
        private void SaveIoLinkDevicesChanges(IEnumerable<IoLinkDevice> newIoLinkDevices, IEnumerable<Article> ioDevicesToRemove) {
            ClosedNormally = true;
            new UpdateIoLinkDevicesCommand {
                TargetProject = _currentProject,
                MasterArticle = _masterArticle,
                IoDevicesToAdd = newIoLinkDevices,
                IoDevicesToRemove = ioDevicesToRemove
            }.Execute(null);

            var ioDevice = ServiceHelper.SolutionGraph.GetParent<Device>(_masterArticle);
            if (null == ioDevice) {
                return;
            }

            new ConfigureDeviceCommand {
                Device = ioDevice
            }.Execute(null);
        }

        internal override void UnregistCommands() {
            base.UnregistCommands();
            AbortCommand = null;
            ApplyChangesCommand = null;
        }

        /// <summary>
        /// The same remaining address space is pushed to every port list.
        /// </summary>
        private void UpdateAddressSpace() {
            var addressSpace = GetAvailableAddressSpace();
            IoLinkListDevices.ForEach(item => item.SetAvailableAddressSpace(addressSpace));
        }

        private ObservableCollection<IoLinkListViewModel> _ioLinkListDevices;
        private Project _currentProject;
        private Network _ioLinkNetwork;
        private int _mainPort;
        private Article _masterArticle;
        private Cyravex.Base.Windows.Prism.BasePopupViewModel _popupArea;
        /// <summary>
        /// Device and port pairs from the existing connections; it starts empty so change detection
        /// works before Refresh finds any.
        /// </summary>
        private IEnumerable<Tuple<Device, int>> _devicesPorts = new List<Tuple<Device, int>>();
        private IoLinkItemViewModel _selectedItem;

        #region Meldungen

        /// <summary>
        /// Localization keys for the save-changes confirmation shown on close.
        /// </summary>
        private const string SaveChangesMessage = "MDC.Popup.IoLinkEditor.SaveChanges.Message";
        private const string SaveChangesTitle = "MDC.Popup.IoLinkEditor.SaveChanges.Title";

        #endregion
    }
}
