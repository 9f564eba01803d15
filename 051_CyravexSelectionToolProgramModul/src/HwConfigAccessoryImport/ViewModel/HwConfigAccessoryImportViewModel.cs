using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Messaging;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Platform.HwConfig.Import;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Controls.PropertyGrid;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Modules.HwConfigAccessoryImport.ViewModel
{
    using System.Windows.Controls;

    using Microsoft.Win32;

    /// <summary>
    ///     The HWConfigAccessory ViewModel.
    /// </summary>
    public class HwConfigAccessoryImportViewModel : ModuleViewModelBase
    {
        #region Fields

        /// <summary>
        ///     All distinct hw config imported devices.
        /// </summary>
        private readonly IEnumerable<HwConfigImportDevice> _hwConfigImportDevices;

        /// <summary>
        ///     A shared messenger instance.
        /// </summary>
        private readonly IMessenger _messenger;

        /// <summary>
        ///     A reference to the Product-Service.
        /// </summary>
        private readonly IProductService _productService;

        /// <summary>
        ///     Signals that the configuration dialog can be closed.
        /// </summary>
        private bool _closeSignal;

        /// <summary>
        ///     All accessory choices.
        /// </summary>
        private ObservableCollection<AccessoryChoiceViewModel> _currentSettings;

        /// <summary>
        ///     Signals that no device type was found.
        /// </summary>
        private bool _noDeviceTypeFound;

        #endregion Fields

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="HwConfigAccessoryImportViewModel" /> class.
        /// </summary>
        /// <param name="messenger">A messenger service.</param>
        /// <param name="productService">A reference to the product service.</param>
        /// <param name="hwConfigImportDevices">All hw config imported devices.</param>
        public HwConfigAccessoryImportViewModel(
            IMessenger messenger,
            IProductService productService,
            IEnumerable<HwConfigImportDevice> hwConfigImportDevices)
            : base(ApplikationModuleName)

        {
            // Messenger and product service are stored without a null check; only the device list
            // is validated, because SetDatas enumerates it immediately.
            this._messenger = messenger;
            this._productService = productService;
            if (hwConfigImportDevices == null)
            {
                throw new ArgumentNullException("hwConfigImportDevices");
            }

            this._hwConfigImportDevices = hwConfigImportDevices;

            // Commands must exist before SetDatas runs, since assigning AccessoryChoices is the
            // point where the grid becomes visible and the import command can be evaluated.
            this.CreateCommands();
            this.SetDatas();
        }

        #endregion Constructors

        #region Events, delegates and static constructors

        /// <summary>
        ///     The view-model name.
        /// </summary>
        public const string ApplikationModuleName = "HwConfigAccessoryImport";

        /// <summary>
        ///     The signal that must be send from the view to close it.
        /// </summary>
        public const string CloseSignalChanged = "CloseSignal";

        #endregion Events, delegates and static constructors

        #region Public Properties

        /// <summary>
        ///     All accessory choices.
        /// </summary>
        public ObservableCollection<AccessoryChoiceViewModel> AccessoryChoices
        {
            get
            {
                // Returns null after Dispose; callers such as GetDatas enumerate it without a
                // check, so they must not run on a disposed instance.
                return this._currentSettings;
            }
            set
            {
                this._currentSettings = value;
                // Visibility follows the collection reference, not its content: an empty but
                // non-null collection still shows the grid.
                this.PropertyGridVisibility = value != null ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        ///     Gets the ButtonCloseCommand.
        /// </summary>
        public DelegateCommand ButtonCloseCommand { get; private set; }

        /// <summary>
        ///     Gets or sets a Value indicating signals for closing a window.
        /// </summary>
        public bool CloseSignal
        {
            get
            {
                return this._closeSignal;
            }

            set
            {
                this._closeSignal = value;
                // Raised on every assignment, even when the value is unchanged, so setting true
                // twice notifies the view twice.
                this.RaisePropertyChanged(() => this.CloseSignal);
            }
        }

        /// <summary>
        ///     Gets the ImportDevicesCommand.
        /// </summary>
        public DelegateCommand ImportDevicesCommand { get; private set; }

        /// <summary>
        ///     Gets the NoDeviceTypeFound.
        /// </summary>
        public bool NoDeviceTypeFound
        {
            get
            {
                return this._noDeviceTypeFound;
            }
        }

        /// <summary>
        ///     Gets or sets the PropertyGridVisibility.
        /// </summary>
        public Visibility PropertyGridVisibility { get; set; }

        #endregion Public Properties

        #region Methods

        /// <summary>
        ///     Creates the necessary commands.
        /// </summary>
        private void CreateCommands()
        {
            this.ImportDevicesCommand = new DelegateCommand(
                this.OnImportDevicesCommandExecute,
                this.OnImportDevicesCommandCanExecute);

            this.ButtonCloseCommand = new DelegateCommand(
                this.OnButtonCloseCommandExecute,
                OnButtonCloseCommandCanExecute);
        }

        /// <summary>
        ///     Dispose the instance.
        /// </summary>
        public override void Dispose()
        {
            // Commands are dropped before the choices, so any later binding lookup finds no
            // command rather than one pointing at cleared data.
            this.ImportDevicesCommand = null;
            this.ButtonCloseCommand = null;
            this.AccessoryChoices = null;

        }

        /// <summary>
        ///     Gets the current data.
        /// </summary>
        /// <returns>The data from the property grids.</returns>
        private KeyValueContainer<string, IKeyValueContainer<string, object>> GetDatas()
        {
            var container = new KeyValueContainer<string, IKeyValueContainer<string, object>>();
            // Keys are device types, which SetDatas made distinct; a duplicate type here would
            // make Add throw.
            foreach (var choice in this.AccessoryChoices)
            {
                // The cast assumes every choice's settings container is the KeyValueContainer
                // built in SetDatas.
                container.Properties.Add(
                    choice.DeviceType,
                    (IKeyValueContainer<string, object>)choice.Settings.KeyValueContainer);
            }

            return container;
        }

        /// <summary>
        ///     Called when [button close command can execute].
        /// </summary>
        /// <returns>Indicates whether command can be executed or not.</returns>
        private static bool OnButtonCloseCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        ///     Called when [button close command execute].
        /// </summary>
        private void OnButtonCloseCommandExecute()
        {
            this.CloseSignal = true;
        }

        /// <summary>
        ///     Called when [import devices command can execute].
        /// </summary>
        /// <returns>Indicates whether command can be executed or not.</returns>
        private bool OnImportDevicesCommandCanExecute()
        {
            // The import is only offered when at least one device type produced hardware
            // configuration information.
            return this.AccessoryChoices != null && this.AccessoryChoices.Any();
        }

        /// <summary>
        ///     Called when [import devices command execute].
        /// </summary>
        private void OnImportDevicesCommandExecute()
        {
            // The result carries all devices passed in, including those whose device type could
            // not be resolved; only the settings are limited to resolved types.
            this._messenger.Publish(new HwConfigAccessoryImportResultTechMessage(this, this._hwConfigImportDevices, this.GetDatas()));
            // The dialog closes only after the result was published, so subscribers see the
            // message before the view goes away.
            this.CloseSignal = true;
        }

        /// <summary>
        ///     Sets the datas for the import.
        /// </summary>
        private void SetDatas()
        {
            var accessoryChoises = new ObservableCollection<AccessoryChoiceViewModel>();
            // Device types that resolve to null or empty are dropped here, so such devices get no
            // accessory choice.
            var deviceTypes =
                this._hwConfigImportDevices.Select(
                    hwConfigImportDevice =>
                    HwConfigImportHelper.GetDeviceTypeForHwConfigImportDevice(hwConfigImportDevice, this._productService))
                    .Where(deviceType => !string.IsNullOrEmpty(deviceType)).ToList();
            // Starts as true and is set to false as soon as any distinct type is processed,
            // whether or not it yields information; with no resolvable types it stays true.
            this._noDeviceTypeFound = true;
            foreach (var deviceType in deviceTypes.Distinct())
            {
                // Always false after the filter above; kept as a guard for the loop body.
                if (deviceType == null)
                {
                    continue;
                }

                var device = new DeviceType(deviceType, this._productService.GetDeviceFamily(deviceType));
                var informations = this._productService.GetHwConfigInformations(device);
                // A type without hardware configuration information gets no property grid, but
                // still counts as a found device type.
                if (!informations.Any())
                {
                    this._noDeviceTypeFound = false;
                    continue;
                }

                var notificationObject = new PropertyGridKeyValueContainerNotificationObject();
                var propertyGridItemNotificationObjects =
                    informations.Select(PropertyGridItemNotificationObjectFactory.CreatePropertyGridItem)
                        .ToList();
                notificationObject.PropertyGridItems = propertyGridItemNotificationObjects;
                var container = new KeyValueContainer<string, object>();

                foreach (var notification in propertyGridItemNotificationObjects)
                {
                    var settingsNameId = notification.SettingName;
                    // A grid item without a setting name cannot be keyed into the container, so
                    // the whole import dialog fails for that device type.
                    if (settingsNameId == null)
                    {
                        throw new HwConfigAccessoryImportException(
                           
                                string.Format(
                                    "SelectionTypeId is unknown for {0} and {1}.",
                                    deviceType,
                                    notification.Topic));
                    }

                    var settingsDefaultValue = notification.DefaultValue;

                    // When two items share a setting name, the later default value overwrites the
                    // earlier one, because of the assignment below.
                    if (!container.Properties.Keys.Contains(settingsNameId))
                    {
                        container.Properties.Add(new KeyValuePair<string, object>(settingsNameId, settingsDefaultValue));
                    }

                    container.Properties[settingsNameId] = settingsDefaultValue;
                }

                // The container holds one entry per distinct setting name, each seeded with its
                // default; the choice writes each item's edited value into it and GetDatas hands it out.
                notificationObject.KeyValueContainer = container;

                accessoryChoises.Add(new AccessoryChoiceViewModel(deviceType, notificationObject));
                this._noDeviceTypeFound = false;
            }

            // Assigned once after the loop so the visibility update happens with the complete
            // collection.
            this.AccessoryChoices = accessoryChoises;
        }

        #endregion Methods
    }
}
