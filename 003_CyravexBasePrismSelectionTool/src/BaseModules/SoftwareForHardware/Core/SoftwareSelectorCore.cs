/*
 * Builds the two lists that a software-for-hardware dialog shows for one device, and turns the
 * user's changes into a single command. The constructor resolves the solution graph and text
 * services and creates both selector objects. Initialize then builds NewSoftwareList first,
 * because CreateExistingSoftware walks it to know which device types to look for, and finally
 * subscribes to every item's IsSelectedChanged. Each selection change raises
 * CreateSoftwareCommandCanExecuteChanged so a view can requery OnCreateSoftwareCommandCanExecute.
 * OnCreateSoftwareCommandExecute sends only changed items as connect or disconnect entries, and
 * UnregistEvents detaches the handlers again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Models;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Business.SelectionTool.Specific.DeviceCreation;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Text;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core
{
    public class SoftwareSelectorCore
    {
        #region private consts

        /// <summary>
        /// Text ids resolved through the text component. NotCompatible marks items the edited
        /// device does not accept. ByOtherDevice is used as a format string that receives one
        /// argument, the other device's name and type.
        /// </summary>
        private const string NotCompatible = "SoftwareForHardware.NotCompatible";
        private const string ByOtherDevice = "SoftwareForHardware.ByOtherDevice";

        #endregion

        #region readonly fields

        private readonly ISolutionGraph _solutionGraph;
        private readonly ITextAppComponent _textAppComponent;

        #endregion

        #region constructor

        /// <summary>
        /// softwareSelectorType must be a selector that SoftwareSelectorHelper switches on, or list
        /// building throws SoftwareForHardwareException. Both selector objects receive this core
        /// before Initialize runs, so while they are being constructed both lists are still null.
        /// </summary>
        public SoftwareSelectorCore(string softwareSelectorType, Device device)
        {
            SoftwareSelectorType = softwareSelectorType;
            Device = device;

            _solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            _textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();

            NewSoftwareSelector = new NewSoftwareSelector(this);
            ExistingSoftwareSelector = new ExistingSoftwareSelector(this);

            Initialize();
        }

        #endregion

        #region properties

        /// <summary>
        /// Computed on every read, like ExistingSoftwareTextId and TitleTextId. The helper maps
        /// only the engineering, automation and runtime selectors and throws for any other
        /// selector.
        /// </summary>
        public string CreateSoftwareTextId => SoftwareSelectorHelper.GetCreateSoftwareTextId(SoftwareSelectorType);

        public Device Device { get; }

        /// <summary>
        /// Holds one entry for each pair of a NewSoftwareList type and a solution device of that
        /// type. It is assigned only by CreateExistingSoftware.
        /// </summary>
        public List<ExistingSoftware> ExistingSoftwareList { get; private set; }

        public ExistingSoftwareSelector ExistingSoftwareSelector { get; }

        public string ExistingSoftwareTextId => SoftwareSelectorHelper.GetExistingSoftwareTextId(SoftwareSelectorType);

        public List<NewSoftware> NewSoftwareList { get; private set; }

        public NewSoftwareSelector NewSoftwareSelector { get; }

        public string SoftwareSelectorType { get; }

        public string TitleTextId => SoftwareSelectorHelper.GetTitleTextId(SoftwareSelectorType);

        #endregion

        #region private methods

        private void CreateExistingSoftware()
        {
            Solution solution = _solutionGraph.GetSolution();
            // The candidates are the Device children that the graph returns for the solution. They
            // are filtered per software type below.
            List<Device> devices = _solutionGraph.GetChildren<Device>(solution).ToList();
            ExistingSoftwareList = new List<ExistingSoftware>();

            foreach (NewSoftware newSoftware in NewSoftwareList)
            {
                List<Device> existingSoftwareDevices = devices.Where(d => d.DeviceTypeId == newSoftware.DeviceType)
                    .ToList();
                foreach (Device existingSoftwareDevice in existingSoftwareDevices)
                {
                    var existingSoftware = new ExistingSoftware(existingSoftwareDevice);
                    // An item starts selected when a connection of the selector's connection type
                    // already links the edited device and this software device, in either
                    // direction.
                    bool selected = SoftwareSelectorHelper.AreConnected(Device, existingSoftwareDevice, SoftwareSelectorType);
                    existingSoftware.SetInitialSelection(selected);

                    // Compatibility is judged from the software device's type against the edited
                    // device, using the same check CreateNewSoftware applies to the type itself.
                    bool enabled = SoftwareSelectorHelper.CheckDeviceRequireSoftware(SoftwareSelectorType, existingSoftwareDevice.DeviceTypeId, Device);
                    if (!enabled)
                    {
                        existingSoftware.Message = _textAppComponent.GetText(NotCompatible);
                    }
                    // For automation software, a compatible item is still disabled when its
                    // software device is connected to any other device. Example: software S is
                    // linked to the edited device and to device B, so the other-device list is
                    // [B], the item is disabled and the message names B.
                    if (enabled && (SoftwareSelectorType == "AutomationSoftware"))
                    {
                        var otherConnectedDevices = SoftwareSelectorHelper.GetOtherConnectedDevices(existingSoftwareDevice, Device, SoftwareSelectorType).ToList();

                        enabled = !otherConnectedDevices.Any();
                        if (!enabled)
                        {
                            existingSoftware.Message = GetByOtherDeviceMessage(otherConnectedDevices.First());
                        }

                    }

                    // Disabled items keep their initial selection; only IsEnabled and the message
                    // change.
                    existingSoftware.IsEnabled = enabled;
                    ExistingSoftwareList.Add(existingSoftware);
                }
            }
        }

        private void CreateNewSoftware()
        {
            // Every SoftwareInfo of the selector gives one entry. Each entry starts unselected,
            // and entries the device does not accept are disabled and carry the NotCompatible
            // text.
            NewSoftwareList = new List<NewSoftware>();

            IEnumerable<SoftwareInfo> softwareInfos = SoftwareSelectorHelper.GetSoftwareDeviceTypes(SoftwareSelectorType);

            foreach (SoftwareInfo softwareInfo in softwareInfos)
            {
                var newSoftware = new NewSoftware(softwareInfo.Software);
                newSoftware.SetInitialSelection(false);

                bool enabled = SoftwareSelectorHelper.CheckDeviceRequireSoftware(SoftwareSelectorType, softwareInfo.Software, Device);
                newSoftware.IsEnabled = enabled;
                if (!enabled)
                {
                    //invalid configuration
                    newSoftware.Message = _textAppComponent.GetText(NotCompatible);
                }

                NewSoftwareList.Add(newSoftware);
            }
        }

        /// <summary>
        /// Builds "Name (type text)", where the type text is looked up with the DeviceTypeId as a
        /// text id. Example: a device named PC1 whose type text is IPC gives "PC1 (IPC)", which is
        /// then inserted into the ByOtherDevice format.
        /// </summary>
        private string GetByOtherDeviceMessage(Device device)
        {
            return string.Format(_textAppComponent.GetText(ByOtherDevice),
                device.Name + " (" + _textAppComponent.GetText(device.DeviceTypeId) + ")");
        }

        /// <summary>
        /// The order is required: existing items are derived from NewSoftwareList, and events can
        /// only be attached once both lists exist.
        /// </summary>
        private void Initialize()
        {
            CreateNewSoftware();
            CreateExistingSoftware();
            RegistEvents();
        }

        /// <summary>
        /// True when at least one item in either list reports HasChanges. With both lists empty the
        /// result is false.
        /// </summary>
        public bool OnCreateSoftwareCommandCanExecute()
        {
            if (!NewSoftwareList.Any(software => software.HasChanges)
                && !ExistingSoftwareList.Any(software => software.HasChanges))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// All entries for one device go into a single command. The project passed with each entry
        /// is the Project parent of Device in the graph.
        /// </summary>
        public void OnCreateSoftwareCommandExecute()
        {
            var command = new CreateOrUpdateSoftwareDeviceCommand();
            var project = _solutionGraph.GetParent<Project>(Device);

            foreach (ExistingSoftware existingSoftware in ExistingSoftwareList)
            {
                if (existingSoftware.HasChanges)
                {
                    // A changed existing item becomes Connect when it is now selected and
                    // Disconnect when it is not.
                    SoftwareDeviceMetaInfos.Actions action = existingSoftware.IsSelected ? SoftwareDeviceMetaInfos.Actions.Connect : SoftwareDeviceMetaInfos.Actions.Disconnect;
                    string connectionType = SoftwareSelectorHelper.GetConnectionType(SoftwareSelectorType, existingSoftware.DeviceType);
                    var metaInfo = new SoftwareDeviceMetaInfos(project, Device, existingSoftware.DeviceType, existingSoftware.Device, action, connectionType);
                    command.SoftwareDeviceMetaInfos.Add(metaInfo);
                }
            }

            foreach (NewSoftware newSoftware in NewSoftwareList)
            {
                if (newSoftware.HasChanges)
                {
                    string connectionType = SoftwareSelectorHelper.GetConnectionType(SoftwareSelectorType, newSoftware.DeviceType);
                    // A changed new item is always a Connect, with a null existing device, so the
                    // command receives only the software type to create.
                    var metaInfo = new SoftwareDeviceMetaInfos(project, Device, newSoftware.DeviceType, null, SoftwareDeviceMetaInfos.Actions.Connect, connectionType);
                    command.SoftwareDeviceMetaInfos.Add(metaInfo);
                }
            }

            // Existing-device entries come before new-software entries in the command's list.
            command.Execute(null);
        }

        private void RaiseCreateSoftwareCommandCanExecuteChanged()
        {
            CreateSoftwareCommandCanExecuteChanged?.Invoke();
        }

        /// <summary>
        /// Attaches the same handler to every item in both lists. UnregistEvents removes exactly
        /// these subscriptions.
        /// </summary>
        private void RegistEvents()
        {
            this.NewSoftwareList.ForEach(n => n.IsSelectedChanged += RaiseCreateSoftwareCommandCanExecuteChanged);
            this.ExistingSoftwareList.ForEach(e => e.IsSelectedChanged += RaiseCreateSoftwareCommandCanExecuteChanged);
        }

        /// <summary>
        /// Both lists are assigned only during Initialize, so this detaches from the same items
        /// that RegistEvents attached to.
        /// </summary>
        public void UnregistEvents()
        {
            this.NewSoftwareList.ForEach(n => n.IsSelectedChanged -= RaiseCreateSoftwareCommandCanExecuteChanged);
            this.ExistingSoftwareList.ForEach(e => e.IsSelectedChanged -= RaiseCreateSoftwareCommandCanExecuteChanged);
        }

        #endregion

        #region actions

        /// <summary>
        /// Raised with no arguments on every selection change of any item, whether or not that
        /// change alters HasChanges.
        /// </summary>
        public event Action CreateSoftwareCommandCanExecuteChanged;

        #endregion
    }
}
