using Microsoft.Practices.Prism.Commands;
using System.ComponentModel;
using System.Windows.Input;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.Model;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Base.Windows.Prism;
using System;

namespace Cyravex.SelectionTool.Product.DirectDeviceSelector.ViewModel
{
    /// <summary>
    /// ViewModel for creating devices.
    /// </summary>
    public class DirectDeviceSelectorViewModel : ModuleViewModelBase
    {
        /// <summary>
        /// Name of this module.
        /// </summary>
        public const string ApplikationModuleName = "DirectDeviceCreator";

        /// <summary>
        /// Name of the <see cref="CloseSignal"/> property.
        /// </summary>
        public const string CloseSignalChanged = "CloseSignal";

        private bool _closeSignal;

        /// <summary>
        /// Creates a new instance of <see cref="DirectDeviceSelectorViewModel"/>.
        /// </summary>
        /// <param name="ddModel">Model instance.</param>
        public DirectDeviceSelectorViewModel(DirectDeviceSelectorModel ddModel) : base(ApplikationModuleName)
        {
            DirectDeviceSelectorModel = ddModel;
            DirectDeviceSelectorModel.PropertyChanged += OnDdModelPropertyChanged;
            // The content view model shares the same model instance, so family and selection
            // changes reach all view models through the model's events.
            DeviceSelectorContent = new DirectDeviceSelectorContentViewModel(DirectDeviceSelectorModel, ApplikationModuleName);

            CreateCommands();
            // Must run after CreateCommands, because setting the family raises model notifications
            // that this view model handles with the commands.
            InitFirstConfiguration();
        }

        /// <summary>
        /// Command for button "Close"
        /// </summary>
        public DelegateCommand ButtonCloseCommand { get; private set; }

        /// <summary>
        /// Only to close the current window.
        /// </summary>
        public bool CloseSignal
        {
            get { return _closeSignal; }
            set
            {
                _closeSignal = value;
                RaisePropertyChanged(() => CloseSignal);
            }
        }

        /// <summary>
        /// Command for creating a device.
        /// </summary>
        public DelegateCommand CreateDeviceCommand { get; private set; }

        /// <summary>
        /// Control view model instance for device selection.
        /// </summary>
        public DirectDeviceSelectorContentViewModel DeviceSelectorContent { get; }

        /// <summary>
        /// Model that hold the necessary data for this view model.
        /// </summary>
        public DirectDeviceSelectorModel DirectDeviceSelectorModel { get; private set; }

        /// <summary>
        /// Flag, if the window was closed by cancelling.
        /// </summary>
        public bool IsCancel { get; private set; }

        /// <summary>
        /// Command for selecting a new device family.
        /// </summary>
        public ICommand SelectedDeviceFamilyCommand { get; private set; }

        /// <summary>
        /// Registers all commands.
        /// </summary>
        private void CreateCommands()
        {
            ButtonCloseCommand = new DelegateCommand(OnButtonCloseCommandExecute, OnButtonCloseCommandCanExecute);
            CreateDeviceCommand = new DelegateCommand(OnCreateDeviceCommandExecute, OnCreateDeviceCommandCanExecute);
            SelectedDeviceFamilyCommand = new DelegateCommand<DeviceFamily>(OnSelectedDeviceFamilyCommandExecute);
        }

        /// <summary>
        /// Closes resources that are not handled by the garbage collector.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Reset();
            // Cleared after Reset so a disposed instance does not report a cancelled close.
            IsCancel = false;
        }

        /// <summary>
        /// Determines the first device family an device type selection on program start.
        /// </summary>
        private void InitFirstConfiguration()
        {
            if (DirectDeviceSelectorModel.DeviceFamilies != null)
            {
                if (DirectDeviceSelectorModel.DeviceFamilies.Count > 0)
                {
                    // The first family is preselected so the tree is filled on opening; an empty
                    // or null list leaves nothing selected.
                    DirectDeviceSelectorModel.CurrentDeviceFamily = DirectDeviceSelectorModel.DeviceFamilies[0];
                }
            }
            // The statistics record is fire-and-forget; the task is not awaited.
            DirectDeviceSelectorModel.StatisticsService.RecordAsync(StatisticsEventIds.DeviceCreatorOpened);
        }

        #region EventHandler

        /// <summary>
        /// Validates the close button command can be executed.
        /// </summary>
        private bool OnButtonCloseCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Closes the current window.
        /// </summary>
        private void OnButtonCloseCommandExecute()
        {
            IsCancel = true;
            CloseSignal = true;
        }

        /// <summary>
        /// Validates the create device command can be executed.
        /// </summary>
        private bool OnCreateDeviceCommandCanExecute()
        {
            return !string.IsNullOrEmpty(DirectDeviceSelectorModel.CurrentDeviceTypeId);
        }

        /// <summary>
        /// Executed when the command to create a device is executed.
        /// </summary>
        private void OnCreateDeviceCommandExecute()
        {
            // When creation is refused, for example after the type dialog was cancelled, the
            // window stays open.
            if (!DirectDeviceSelectorModel.CreateDevice(this))
            {
                return;
            }

            CloseSignal = true;
        }

        /// <summary>
        /// Called when a property in the model changed.
        /// </summary>
        /// <param name="sender">Notification sender.</param>
        /// <param name="e">Notification arguments.</param>
        private void OnDdModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case DirectDeviceSelectorModel.CurrentDeviceTypeChanged:
                    CreateDeviceCommand.RaiseCanExecuteChanged();
                    break;
                case DirectDeviceSelectorModel.CreateDeviceTypeCommand:
                    // Wait blocks the calling thread until the command task finishes.
                    CreateDeviceCommand.Execute().Wait();
                    break;
                // Both notifications can change CurrentDeviceTypeId, which decides whether
                // creation is allowed.
                case DirectDeviceSelectorModel.SelectedIdentifiableChanged:
                case DirectDeviceSelectorModel.CurrentDeviceTypeIdChanged:
                    CreateDeviceCommand.RaiseCanExecuteChanged();
                    break;
            }
        }

        /// <summary>
        /// Called when the command for selecting a device family is executed.
        /// </summary>
        /// <param name="deviceFamily">Selected device family.</param>
        private void OnSelectedDeviceFamilyCommandExecute(DeviceFamily deviceFamily)
        {
            if (deviceFamily != null)
            {
                DirectDeviceSelectorModel.CurrentDeviceFamily = deviceFamily;
                // The device type is cleared after the family so no type from the previous family
                // remains selected.
                DirectDeviceSelectorModel.CurrentDeviceType = null;
            }
        }

        #endregion

        /// <summary>
        /// Sets the instance to it's initial state.
        /// </summary>
        public override void Reset()
        {
            if (DirectDeviceSelectorModel != null)
            {
                DirectDeviceSelectorModel.PropertyChanged -= OnDdModelPropertyChanged;
                // The model is disposed here, so it must not be shared with anything that outlives
                // this window.
                DirectDeviceSelectorModel.Dispose();
            }
        
            DirectDeviceSelectorModel = null;
            CreateDeviceCommand = null;
            // DeviceSelectorContent is reset after the model is released; it holds its own
            // reference to the same model.
            DeviceSelectorContent.Reset();
        }
    }
}
