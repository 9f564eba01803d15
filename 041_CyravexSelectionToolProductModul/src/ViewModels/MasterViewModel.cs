using Cyravex.Base.Windows.Prism;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.IPC;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.Logging;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Catalog;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups.Details;
using Cyravex.State;
using Cyravex.Transaction;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Composition;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels
{
    /// <summary>
    /// ViewModel class for the MasterView
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class MasterViewModel : ModuleViewModelBase, IObserver
    {
        #region Fields

        /// <summary>
        ///  Backing field for the <see cref="CatalogArea"/> property.
        /// </summary>
        private MasterCatalogViewModel _catalogArea;

        /// <summary>
        /// Backing field for the <see cref="ConfiguratorArea"/> property.
        /// </summary>
        private MasterConfiguratorViewModel _configuratorArea;

        /// <summary>
        ///  Backing field for the <see cref="CurrentDevice"/> property.
        /// </summary>
        private Device _currentDevice;

        /// <summary>
        /// Backing field for the <see cref="PopupManagerArea"/> property.
        /// </summary>
        private PopupManagerViewModel _popupManagerArea;

        /// <summary>
        /// Backing field for the <see cref="ControlElementsEnabled"/> property.
        /// </summary>
        private bool _controlElementsEnabled;

        /// <summary>
        /// Configurator core
        /// </summary>
        private ConfiguratorCore _core;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterViewModel" /> class.
        /// </summary>
        public MasterViewModel(string applicationName)
            : base(applicationName)
        {

        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the catalog area.
        /// </summary>
        public MasterCatalogViewModel CatalogArea
        {
            get
            {
                return this._catalogArea;
            }

            set
            {
                this._catalogArea = value;
                this.RaisePropertyChanged(() => this.CatalogArea);
            }
        }

        /// <summary>
        /// Gets or sets the configurator area.
        /// </summary>
        /// <value>The configurator area.</value>
        public MasterConfiguratorViewModel ConfiguratorArea
        {
            get
            {
                return this._configuratorArea;
            }

            set
            {
                this._configuratorArea = value;
                this.RaisePropertyChanged(() => this.ConfiguratorArea);
            }
        }

        /// <summary>
        /// Current device which is configured
        /// </summary>
        private Device CurrentDevice
        {
            get
            {
                return this._currentDevice;
            }

            set
            {
                this._currentDevice = value;
                this.RaisePropertyChanged(() => this.CurrentDevice);
                this.RaisePropertyChanged(() => this.CurrentDeviceName);
                this.RaisePropertyChanged(() => this.CurrentDeviceTypeId);
            }
        }

        /// <summary>
        /// Returns true if the controll elements can be configured in this selection tool instance
        /// </summary>
        public bool ControlElementsEnabled
        {
            get
            {
                return this._controlElementsEnabled;
            }

            private set
            {
                if (value == this._controlElementsEnabled)
                {
                    return;
                }

                this._controlElementsEnabled = value;
                this.RaisePropertyChanged(() => this.ControlElementsEnabled);
            }
        }

        /// <summary>
        /// Gets the name of the current device
        /// </summary>
        public string CurrentDeviceName
        {
            get
            {
                return this.CurrentDevice != null ? this.CurrentDevice.Name : null;
            }
        }

        /// <summary>
        /// Gets the device type id of the current device
        /// </summary>
        public string CurrentDeviceTypeId
        {
            get
            {
                return this.CurrentDevice != null ? this.CurrentDevice.DeviceTypeId : null;
            }
        }

        /// <summary>
        /// Gets or sets the popup manager area.
        /// </summary>
        /// <value>The popup manager area.</value>
        public PopupManagerViewModel PopupManagerArea
        {
            get
            {
                return this._popupManagerArea;
            }

            set
            {
                this._popupManagerArea = value;
                this.RaisePropertyChanged(() => this.PopupManagerArea);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Check if the device will be supported by all modules implied in the PC module app module list
        /// </summary>
        private static bool AllowDeviceAppModule(Device device)
        {
            if (device == null)
            {
                return false;
            }

            // The device is accepted when at least one of the two app module names below appears
            // in its module list, not when all of them do.
            var appModulesForDevice = ServiceHelper.ProductApplicationService.GetModules(device, ServiceHelper.SolutionGraph);

            var appModuleList = new List<string>() { "ModularDeviceConfigurator", "PanelControlConfigurator" };

            // Intersect compares strings by exact, case-sensitive equality, so a module name with
            // different casing does not match.
            return appModulesForDevice.Intersect(appModuleList).Any();
        }

        /// <summary>
        /// Disposes the areas.
        /// </summary>
        private void DisposeAreas()
        {
            // Each area is disposed and then set to null, which raises PropertyChanged so bound
            // views release the disposed view model.
            this.PopupManagerArea?.Dispose();
            this.PopupManagerArea = null;

            this.ConfiguratorArea?.Dispose();
            this.ConfiguratorArea = null;

            this.CatalogArea?.Dispose();
            this.CatalogArea = null;
        }

        /// <summary>
        /// Gets the selected device.
        /// </summary>
        /// <returns>Device.</returns>
        private Business.SelectionTool.Model.Device GetSelectedDevice()
        {
            var selectionState = ServiceHelper.BusinessStateMachine.GetCurrentState() as SelectionState;
            if (selectionState == null)
            {
                return null;
            }

            // A selected Device wins; otherwise the device is looked up as the parent of the first
            // selected object.
            var device = selectionState.SelectedObjects.OfType<Device>().FirstOrDefault();

            if (device == null && selectionState.SelectedObjects.Any())
            {
                // Skipped when nothing is selected; with a selection, the device is taken from
                // the parent of the first selected object.
                device = ServiceHelper.SolutionGraph.GetParent<Device>(selectionState.SelectedObjects.First());
            }

            if (device == null)
            {
                // The last fallback uses the device stored in DevicesSelectedState, which may
                // still be null, in which case null is returned.
                var deviceSelectedState = ServiceHelper.BusinessStateMachine.GetState<DevicesSelectedState>();

                if (deviceSelectedState != null)
                {
                    device = deviceSelectedState.Device;
                }
            }

            return device;
        }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            var selectedDevice = this.GetSelectedDevice();

            if (selectedDevice == null)
            {
                return;
            }

            // Refresh stops here for devices whose app modules include neither configurator,
            // leaving the areas and the current device as they were.
            if(!AllowDeviceAppModule(selectedDevice))
            {
                return;
            }

            if (this.ModuleNameId == "PanelControlConfigurator")
            {
                // Only the PanelControlConfigurator instance observes change tracking; Reset
                // detaches under the same condition, so the two checks must stay in step.
                ServiceHelper.ChangeTracking.Manager.Attach(this, this.ChangeTrackingFilter);
            }

            // A new core is built on every refresh, and the current device and module name are
            // copied into it before any area is created from it.
            _core = new ConfiguratorCore();

            this.CurrentDevice = selectedDevice;

            _core.CurrentDevice = this.CurrentDevice;
            _core.ModuleNameId = this.ModuleNameId;

            // Outside the PanelControlConfigurator both checks return true, so control elements
            // are always enabled there.
            this.ControlElementsEnabled = this.CheckControlElementsConfigurability() || CheckComfortPanelPro();

            if (!this.ControlElementsEnabled)
            {
                // The info popup opens before the areas are replaced, yet the areas are still
                // created, so the configurator opens even when control elements are disabled.
                ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.PanelControlConfigurator, PopupAreas.Center);
            }

            this.ConfiguratorArea = new MasterConfiguratorViewModel(_core);

            this.CatalogArea = new MasterCatalogViewModel(_core);

            this.PopupManagerArea = new PopupManagerViewModel(_core);

            // Usage is recorded once for each refresh that reaches this point, including the
            // refreshes triggered by ObserverSubjectUpdated.
            ServiceHelper.StatisticsService.RecordAsync(StatisticsEventIds.SelectionToolUsed);
        }

        /// <summary>
        /// Checks if the current device has a ComfortPanelPro article. Always true outside the PanelControlConfigurator.
        /// </summary>
        private bool CheckComfortPanelPro()
        {
            if (this.ModuleNameId != "PanelControlConfigurator")
            {
                return true;
            }

            // True when any article of the device maps, across all editions, to a device type with
            // the product type ComfortPanelPro.
            return ServiceHelper.SolutionGraph.GetArticles(CurrentDevice).Any(a => ServiceHelper.ProductService.GetDeviceTypesForArticle(a.Mlfb, EditionsFilterMode.All).Select(d => d.ProductType).Contains("ComfortPanelPro"));
        }

        /// <summary>
        /// Checks if the control elements can be configured in this selection tool instance
        /// </summary>
        private bool CheckControlElementsConfigurability()
        {
            if (this.ModuleNameId != "PanelControlConfigurator")
            {
                return true;
            }

            // Only the first IPC article is checked; any further IPC articles on the device are
            // ignored.
            var ipcArticle = ServiceHelper.SolutionGraph.GetArticles(CurrentDevice).FirstOrDefault(article => ServiceHelper.ProductService.IsIpc(article.Mlfb));

            // A device without an IPC article cannot take control elements.
            if (ipcArticle == default(Article))
            {
                return false;
            }

            return IpcMlfbsForControlElementsHelper.DoesIpcSupportControlElements(ipcArticle.Mlfb, CurrentDevice);
        }

        /// <summary>
        /// Filter method for the change tracking
        /// </summary>
        private IEnumerable<IEnumerable<object>> ChangeTrackingFilter(object changedObjects, object args)
        {
            // Returns null when nothing is relevant; otherwise returns only the change entries
            // whose first item is a Module with a non-empty MlfbChanged property.
            var changedObjectsStructure = changedObjects as IEnumerable<IEnumerable<object>>;

            if (changedObjectsStructure == null)
            {
                return null;
            }

            List<IEnumerable<object>> moduleMlfbChangesList = new List<IEnumerable<object>>();

            foreach (IEnumerable<object> change in changedObjectsStructure)
            {
                List<object> changeList = change.ToList();

                // Entries holding two items or fewer are skipped, so a relevant change needs at
                // least three items.
                if (changeList.Count <= 2)
                {
                    continue;
                }

                if (!(changeList[0] is Module))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(((Module)changeList[0]).Properties.GetKeyValue("MlfbChanged") as string))
                {
                    continue;
                }

                moduleMlfbChangesList.Add(changeList);
            }

            if (moduleMlfbChangesList.Count <= 0)
            {
                return null;
            }

            // The result is a List, which is the type ObserverSubjectUpdated casts to; returning
            // any other collection type would make the observer ignore the update.
            return new List<IEnumerable<object>>(moduleMlfbChangesList);
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            // The areas are disposed before the core they were constructed with.
            DisposeAreas();

            // _core is null when Refresh has never got past its early returns.
            this._core?.Dispose();
            ContextMenuHelper.Dispose();
            this.CurrentDevice = null;
            if (this.ModuleNameId == "PanelControlConfigurator")
            {
                ServiceHelper.ChangeTracking.Manager.Detach(this);
            }
        }

        /// <summary>
        /// Observer method
        /// </summary>
        public void ObserverSubjectUpdated(object changedObjects, object arg)
        {
            // Anything other than a List of change entries is ignored.
            var changedObjectsStructure = changedObjects as List<IEnumerable<object>>;

            if (changedObjectsStructure == null)
            {
                return;
            }

            // if control elements where disabled before and are enabled now, the module can be restarted
            // if controlelements were enabled before and are disabled now, the user can by the way only go to the controlelements
            // page on the left side, so a restart is not possible, because that could possibly corrupt our dll lists
            // that could only happen if the changes are coming from code, wich is only in the case of a copy paste
            // and this would corrupt our panelcontrol element lists anyway, so a refresh should not be necessary
            if (ControlElementsEnabled != CheckControlElementsConfigurability())
            {
                // A refresh happens only when the IPC check result changes; the ComfortPanelPro
                // check is not reevaluated here, although Refresh uses it too.
                this.Refresh();
            }
        }
        #endregion
    }
}
