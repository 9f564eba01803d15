using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cyravex.SelectionTool.Program.Modules.ExistingDeviceSelector.ViewModel
{
    using Windows.Controls.PropertyGrid;

    using Microsoft.Win32;

    /// <summary>
    ///     The ExistingDeviceSelectorVM represents the ViewModel for a dialog which shows existing devices. With the ViewModel
    ///     you can select an existing device or create a new one.
    /// </summary>
    internal class ExistingDeviceSelectorViewModel : DialogViewModelBase
    {
        #region Fields

        /// <summary>
        ///     Flag indicating if a new device is to be created.
        /// </summary>
        private bool _createNewDevice;

        /// <summary>
        ///     This field stores the device name.
        /// </summary>
        private string _deviceName;

        /// <summary>
        ///     This field stores the selected existing device.
        /// </summary>
        private Device _selectedDevice;

        /// <summary>
        /// Flag indicating if an existing device is to be used. 
        /// </summary>
        private bool _addIntoExistingDevice;

        #endregion Fields

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ExistingDeviceSelectorViewModel" /> class.
        /// </summary>
        /// <param name="suggestedDeviceName">Suggested device name based on the product selected.</param>
        /// <param name="existingDevices">A list of existing devices, independent of the device family.</param>
        public ExistingDeviceSelectorViewModel(string suggestedDeviceName, IEnumerable<Device> existingDevices)
            : base(ApplikationModuleName)
        {
            // A null device list becomes an empty collection, so HasExistingDevices and
            // FirstOrDefault never see null.
            this.ExistingDevices = new ObservableCollection<Device>(
                existingDevices ?? new List<Device>());
            
            // Preselects the first existing device, or null when there are none.
            this.SelectedDevice = this.ExistingDevices.FirstOrDefault();
            
            this.DeviceName = suggestedDeviceName;
           
            // New-device creation is the default; using an existing device stays off until the
            // user chooses it.
            this.CreateNewDevice = true;
        }

        #endregion Constructors

        #region Events, delegates and static constructors

        /// <summary>
        ///     The view-model name.
        /// </summary>
        public const string ApplikationModuleName = "ExistingDeviceSelector";

        #endregion Events, delegates and static constructors

        #region Public Properties

        /// <summary>
        ///     Contains information about existing devices.
        /// </summary>
        public bool HasExistingDevices
        {
            get
            {
                return this.ExistingDevices.Any();
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether [create new device].
        /// </summary>
        public bool CreateNewDevice
        {
            get { return this._createNewDevice; }
            set
            {
                this._createNewDevice = value;
                this.RaisePropertyChanged(() => this.CreateNewDevice);
                this.RaiseCanFinishChanged();
            }
        }

        /// <summary>
        /// Flag indicating if an existing device should be used.
        /// </summary>
        public bool AddIntoExistingDevice
        {
            // Not cleared when CreateNewDevice is set; the view is expected to keep the two
            // options exclusive, and CanFinish accepts either.
            get { return this._addIntoExistingDevice; }
            set
            {
                this._addIntoExistingDevice = value;
                this.RaisePropertyChanged(() => this.AddIntoExistingDevice);
                this.RaiseCanFinishChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the device name.
        /// </summary>
        public string DeviceName
        {
            get { return this._deviceName; }
            set
            {
                this._deviceName = value;
                this.RaisePropertyChanged(() => this.DeviceName);
                this.RaiseCanFinishChanged();
            }
        }

        /// <summary>
        /// The existing devices.
        /// </summary>
        public ObservableCollection<Device> ExistingDevices { get; private set; }

        /// <summary>
        ///     Gets or sets the selected device.
        /// </summary>
        public Device SelectedDevice
        {
            get { return this._selectedDevice; }
            set
            {
                this._selectedDevice = value;
                this.RaisePropertyChanged(() => this.SelectedDevice);
                this.RaiseCanFinishChanged();
            }
        }

        #endregion Public Properties

        #region Methods

        /// <summary>
        ///     Dispose the view-model.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            this._deviceName = null;
            // Clears the collection passed out through binding, so the view sees an empty list
            // after disposal.
            this.ExistingDevices.Clear();
            this._selectedDevice = null;
        }

        /// <summary>
        ///     This method is an initialization function.
        ///     All specific initializing functions should lie here.
        /// </summary>
        public void Init()
        {
            this.RegistCommands();
        }

        /// <summary>
        ///     Implements only the finish and cancel command for the existing device selector.
        /// </summary>
        public override void RegistCommands()
        {
            base.RegistCommands();

            // CanFinish is evaluated by the command; the property setters raise its change
            // notification when the inputs change.
            this.CloseCommand = new DelegateCommand(this.OnCloseCommandExecute, CanFinish);
            this.CancelCommand = new DelegateCommand(() =>
                                                         {
                                                             this.RaiseCommandSignal(CommandSignals.Canceled);
                                                         }, () => true);
        }

        /// <summary>
        ///     Executes the command when the user wish to finish its inputs.
        /// </summary>
        private void OnCloseCommandExecute()
        {
            // Checked again on execution because the command state may be stale.
            if (this.CanFinish())
            {
                this.RaiseCommandSignal(CommandSignals.Finish);
            }
        }

        private void RaiseCanFinishChanged()
        {
            this.CloseCommand?.RaiseCanExecuteChanged();
        }

        private bool CanFinish()
        {
            var canFinishForExisting = this.AddIntoExistingDevice && null != this.SelectedDevice;
            // A name made only of whitespace is refused, matching the Trim applied when the result
            // is built.
            var canFinishForNew = this.CreateNewDevice && !string.IsNullOrEmpty(this.DeviceName)
                                  && !string.IsNullOrEmpty(this.DeviceName.Trim());
            return canFinishForExisting || canFinishForNew;
        }

        #endregion Methods
    }
}
