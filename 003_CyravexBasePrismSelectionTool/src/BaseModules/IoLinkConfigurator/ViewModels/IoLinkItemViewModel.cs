using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoLink;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Units;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.ViewModels
{
    public class IoLinkItemViewModel : ViewModelBase
    {
        #region Events

        /// <summary>
        /// Event handler for when the user hits the "change"-button. 
        /// The purpose is to let the source know which viewmodel has to be changed.
        /// </summary>
        public event Action<IoLinkItemViewModel> Choose;
        public event Action ItemChanged;
        public event Action ItemRemoved;

        #endregion

        #region Properties

        /// <summary>
        /// List of accessories which can be attached to this device.
        /// </summary>
        public IEnumerable<string> Accessories { get; set; }

        /// <summary>
        /// Bound to the "change"-button.
        /// </summary>
        public DelegateCommand ChangeSlaveCommand { get; }

        public string ChosenItem
        {
            get { return _chosenItem; }
            set
            {
                // The setter's side effects run only on a real change, so reassigning the same
                // article number neither rebuilds the image nor raises ItemChanged.
                if (Equals(value, _chosenItem))
                {
                    return;
                }

                _chosenItem = value;
                // The image is refreshed before commands and ItemChanged, so listeners reacting to
                // the change already see the new image.
                RefreshImage();
                RefreshCommands();
                // ItemChanged fires before PropertyChanged; the list uses it to add or drop
                // additional slot ports.
                OnItemChanged();

                RaisePropertyChanged(() => ChosenItem);
            }
        }

        /// <summary>
        /// In case a device configurator opens in "ModifyMode" there will be a module to bind.
        /// </summary>
        public Module ChosenModule { get; set; }

        /// <summary>
        /// Bound to the "plus"-button. 
        /// </summary>
        public DelegateCommand CreateElementCommand { get; }

        /// <summary>
        /// The port number that will be displayed in the UI as a string.
        /// </summary>
        public string DisplayPort { get; }

        /// <summary>
        /// Helper property for the even bordercolor of a port.
        /// </summary>
        public bool IsEvenColumn => PortInfos.IoLinkListPort % 2 == 0;

        /// <summary>
        /// Determines whether or not the slave is assigned to the device.
        /// This also returns true if the item is empty -> click on plus button.
        /// </summary>
        public bool IsIoLinkDevice
        {
            get
            {
                // An empty port has no module and counts as an IoLink slot so the plus button can
                // be offered.
                if (ChosenModule == null)
                {
                    return true;
                }

                // Resolved on every read through the service locator; a module without a Device
                // parent throws here.
                var device = ServiceLocator.Current.GetInstance<ISolutionGraph>().GetParent<Device>(ChosenModule);

                return device.DeviceTypeId == "IoLink" || _productService.IsMemberOfDeviceType(ChosenModule.Mlfb, "IoLink");
            }
        }

        /// <summary>
        /// Information object to determine the X and Y position in the grid.
        /// </summary>
        public IoLinkPortInfos PortInfos { get; }

        /// <summary>
        /// Bound to the "minus"-button.
        /// </summary>
        public DelegateCommand RemoveElementCommand { get; }

        /// <summary>
        /// Property to define the group size, so that all elements have the same size.
        /// </summary>
        public string SizeGroupName => "G" + PortInfos.IoLinkItemPort.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// The graphic behind the device. Holds either the device facegraphic or a placeholder.
        /// </summary>
        public IGraphicPresenterArea SlaveImage
        {
            get { return _slaveImage; }
            set
            {
                _slaveImage = value;
                RaisePropertyChanged(() => SlaveImage);
            }
        }

        private ValueWithUnit _availableAddressSpace = 0.As(Unit.Bit);
        private string _chosenItem;
        private IGraphicPresenterArea _slaveImage;

        private readonly ILogger _logger;
        private readonly IProductService _productService;

        #endregion

        #region Methods

        public override void Dispose()
        {
            SlaveImage?.Dispose();
            SlaveImage = null;

            base.Dispose();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public IoLinkItemViewModel(ILogger logger, IProductService productService, IoLinkPortInfos ioLinkPortInfos)
        {
            _logger = logger;
            _productService = productService;

            PortInfos = ioLinkPortInfos;
            DisplayPort = PortInfos.ToString();

            ChangeSlaveCommand = new DelegateCommand(OnChangeSlaveCommandExecute, OnChangeSlaveCommandCanExecute);
            RemoveElementCommand = new DelegateCommand(OnRemoveElementCommandExecute, OnRemoveElementCommandCanExecute);
            CreateElementCommand = new DelegateCommand(OnCreateElementCommandExecute, OnCreateElementCommandCanExecute);
        }

        #endregion

        #region Private helper functions

        /// <summary>
        /// Determines whether the "change"-button can be executed.
        /// </summary>
        private bool OnChangeSlaveCommandCanExecute()
        {
            return !string.IsNullOrEmpty(ChosenItem);
        }

        /// <summary>
        /// Execute method for the change command.
        /// </summary>
        private void OnChangeSlaveCommandExecute()
        {
            OnChoose(this);
        }

        /// <summary>
        /// Invokes the Choose event.
        /// </summary>
        protected virtual void OnChoose(IoLinkItemViewModel chosenItem)
        {
            Choose?.Invoke(chosenItem);
        }

        /// <summary>
        /// Determines whether the "plus"-button can be executed or not.
        /// </summary>
        private bool OnCreateElementCommandCanExecute()
        {
            // Adding is allowed only on an empty port while some address space remains; the
            // initial zero bits keep the plus button disabled until the list pushes a value.
            return string.IsNullOrEmpty(ChosenItem) && _availableAddressSpace > 0.As(Unit.Bit);
        }

        /// <summary>
        /// Execute method for the "create element"-command.
        /// </summary>
        private void OnCreateElementCommandExecute()
        {
            // Choose serves both adding and changing; the handler tells them apart by whether
            // ChosenItem is empty.
            OnChoose(this); // same functionality
        }

        protected virtual void OnItemChanged()
        {
            ItemChanged?.Invoke();
        }

        protected virtual void OnItemRemoved()
        {
            ItemRemoved?.Invoke();
        }

        /// <summary>
        /// Determines whether the "minus"-button can be executed or not.
        /// </summary>
        private bool OnRemoveElementCommandCanExecute()
        {
            return !string.IsNullOrEmpty(ChosenItem);
        }

        /// <summary>
        /// Execute method for the remove element command.
        /// </summary>
        private void OnRemoveElementCommandExecute()
        {
            // Clearing through the setter raises ItemChanged before ItemRemoved, so the list trims
            // extra ports first.
            ChosenItem = null;
            ChosenModule = null;

            OnItemRemoved();
        }

        /// <summary>
        /// Refreshes the commands for all buttons to let the UI know.
        /// </summary>
        private void RefreshCommands()
        {
            RemoveElementCommand.RaiseCanExecuteChanged();
            ChangeSlaveCommand.RaiseCanExecuteChanged();
            CreateElementCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Creates the presenter for the image bound to the UI.
        /// This occurs if a device/slave is chosen.
        /// In case the device is left empty again, a placeholder gets assigned.
        /// </summary>
        private void RefreshImage()
        {
            var graphicMeta = new GraphicMetaInfos(_productService, _logger, ImageTypes.Image);

            // A null ChosenItem gives the placeholder graphic; the previous presenter is replaced
            // without being disposed here.
            SlaveImage = GraphicPresenterFactory.GetGraphicPresenter(ChosenItem, graphicMeta, null);
        }

        #endregion

        #region Public methods

        public void SetAvailableAddressSpace(ValueWithUnit value)
        {
            _availableAddressSpace = value;

            // Commands are re-evaluated because the plus button depends on the available space.
            RefreshCommands();
        }

        #endregion
    }
}
