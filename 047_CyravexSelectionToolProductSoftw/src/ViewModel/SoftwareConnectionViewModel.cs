/*
 * Wraps one SoftwareConnection for display. It resolves services from ServiceLocator and picks an
 * image and display name, taken from an article Mlfb found in
 * IndustrialCommunication.SinemaRemoteMlfbs when there is one and otherwise from the software
 * device. It also builds a message listing the connected device names. One command opens the
 * software device for configuration; the other asks for confirmation and then removes the
 * connection to the current device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Text;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.Mlfbs;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.SelectionTool.Product.SoftwareConnections.Model;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Popup.Controls;
using Microsoft.Practices.Prism.Commands;

// Paket: Product.SoftwareConnections
namespace Cyravex.SelectionTool.Product.SoftwareConnections.ViewModel
{
    public class SoftwareConnectionViewModel : ViewModelBase
    {
        private const string RemoveConnectionMessage = "SoftwareConnections.RemoveConnection.Message";
        private const string RemoveConnectionTitle = "SoftwareConnections.RemoveConnection.Title";
        private const string ConnectedWith = "SoftwareConnections.ConnectedWith";
        private const string NotConnected = "SoftwareConnections.NotConnected";
        /// <summary>
        /// These fields stay null when ServiceLocator.Current is null, because DefineServices then
        /// returns early.
        /// </summary>
        private ILogger _logger;
        private IPopupService _popupService;
        private IProductService _productService;
        private ISolutionGraph _solutionGraph;
        private ITextAppComponent _textAppComponent;
        private ILocaleAppComponent _localeAppComponent;

        public SoftwareConnectionViewModel(SoftwareConnection softwareConnection, bool generalConnection)
        {
            SoftwareConnection = softwareConnection;
            IsRemoveConnectionVisible = generalConnection;
            // This must run before SetImage and SetDisplayName, which read the graph, product and
            // locale services.
            DefineServices();
            RegistCommands();
            // SetImage also sets Mlfb, which SetDisplayName reads, so these calls must keep this
            // order.
            SetImage(softwareConnection);

            // Only general connections expose a connection type, and for them
            // ConnectionToCurrentDevice is dereferenced here.
            ConnectionType = generalConnection ? softwareConnection.ConnectionToCurrentDevice.ConnectionType : null;

            IsEnabled = softwareConnection.IsDeviceEnabled;

            SetDisplayName();
        }

        private void SetDisplayName()
        {
            // Example: when SetImage found an Mlfb, its localized text is shown; otherwise the
            // software device's Name is shown.
            DisplayName = string.IsNullOrEmpty(Mlfb) ? SoftwareConnection.SoftwareDevice.Name : _productService.GetIdText(Mlfb, _localeAppComponent.CurrentCulture, false);
        }

        private void SetImage(SoftwareConnection softwareConnection)
        {
            // Intersect removes duplicates and keeps article order, so FirstOrDefault takes the
            // first matching Mlfb, or null when none matches.
            var linkedMlfbs = DeviceHelper.GetArticles<Article>(_solutionGraph, softwareConnection.SoftwareDevice, false).Select(a => a.Mlfb);
            Mlfb = linkedMlfbs.Intersect(IndustrialCommunication.SinemaRemoteMlfbs).FirstOrDefault();
            SoftwareDeviceImage = !string.IsNullOrEmpty(Mlfb) ? CreateMlfbImage(Mlfb) : CreateDeviceImage(SoftwareConnection.SoftwareDevice);
        }

        /// <summary>
        /// The setter is public, but changing Mlfb later updates neither the image nor DisplayName.
        /// </summary>
        public string Mlfb { get; set; }

        public string ConnectionType { get; }

        public string DisplayName { get; private set; }

        /// <summary>
        ///   Gets a value indicating whether this <see cref="SoftwareConnectionViewModel" /> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled { get; }

        public bool IsRemoveConnectionVisible { get; }

        /// <summary>
        /// The message is recomputed on every read, so it uses whatever device
        /// SoftwareForHardwareFactory returns at that moment.
        /// </summary>
        public string Message => GetMessage();

        public DelegateCommand RemoveConnectionCommand { get; private set; }

        public SoftwareConnection SoftwareConnection { get; }

        public Device SoftwareDevice => SoftwareConnection.SoftwareDevice;

        public IGraphicPresenterArea SoftwareDeviceImage { get; private set; }

        public DelegateCommand SwitchToSoftwareDeviceCommand { get; private set; }

        /// <summary>
        ///   Creates a default image for a device.
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>new device image</returns>
        public IGraphicPresenterArea CreateDeviceImage(Device device)
        {
            // Each call builds new meta infos with the Standard image type. The two Create methods
            // differ only in passing a device or an Mlfb string to the factory.
            var graphicMetaInfos = new GraphicMetaInfos(_solutionGraph, _productService, _logger, ImageTypes.Standard);
            return GraphicPresenterFactory.GetGraphicPresenter(device, graphicMetaInfos, null);
        }

        /// <summary>
        ///   Creates an image for a mlfb.
        /// </summary>
        /// <param name="mlfb">the mlfb.</param>
        /// <returns>new mlfb image</returns>
        public IGraphicPresenterArea CreateMlfbImage(string mlfb)
        {
            var graphicMetaInfos = new GraphicMetaInfos(_solutionGraph, _productService, _logger, ImageTypes.Standard);
            return GraphicPresenterFactory.GetGraphicPresenter(mlfb, graphicMetaInfos, null);
        }

        private void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;

            // Without a locator the method returns early and leaves every service field unset.
            if (serviceLocator == null)
            {
                return;
            }

            _solutionGraph = serviceLocator.GetInstance<ISolutionGraph>();
            _logger = serviceLocator.GetInstance<ILogger>();
            _productService = serviceLocator.GetInstance<IProductService>();
            _textAppComponent = serviceLocator.GetInstance<ITextAppComponent>();
            _popupService = serviceLocator.GetInstance<IPopupService>();
            _localeAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
        }

        /// <summary>
        /// Joins names with ", " and no trailing separator. Example: devices A, B, C give "A, B,
        /// C", and an empty list gives an empty string.
        /// </summary>
        private static string GetDeviceNames(List<Device> connectedDevices)
        {
            var deviceNames = "";

            for (var i = 0; i < connectedDevices.Count; i++)
            {
                deviceNames += connectedDevices[i].Name;

                if (i < connectedDevices.Count - 1)
                {
                    deviceNames += ", ";
                }
            }

            return deviceNames;
        }

        private string GetMessage()
        {
            var connectedDevices = new List<Device>();

            // Copies the other devices into a new list, so adding the current device leaves the
            // connection's own list unchanged.
            connectedDevices.AddRange(SoftwareConnection.OtherConnectedDevices);

            if (SoftwareConnection.ConnectionToCurrentDevice != null)
            {
                // The current device is taken from SoftwareForHardwareFactory, not from the
                // connection itself.
                connectedDevices.Add(SoftwareForHardwareFactory.GetDevice());
            }

            if (connectedDevices.Any())
            {
                // Example: other devices Zeta and Alpha plus current device Beta give the
                // ConnectedWith text, a line break, then "Alpha, Beta, Zeta".
                return _textAppComponent.GetText(ConnectedWith) + Environment.NewLine + GetDeviceNames(connectedDevices.OrderBy(device => device.Name).ToList());
            }

            return _textAppComponent.GetText(NotConnected);
        }

        private bool OnRemoveConnectionCanExecute()
        {
            // Removal is enabled exactly when the entry was built as a general connection.
            return IsRemoveConnectionVisible;
        }

        private void OnRemoveConnectionExecute()
        {
            var title = _textAppComponent.GetText(RemoveConnectionTitle);
            var message = _textAppComponent.GetText(RemoveConnectionMessage);
            var popupResponse = _popupService.ShowMessage(title, message, PopupButtons.YesNo, PopupIcon.Question);

            // Any result other than Yes cancels the removal.
            if (popupResponse.ResultState != PopupCloseStates.ButtonYes)
            {
                return;
            }

            // Only ConnectionToCurrentDevice is handed to the remove command.
            var command = new RemoveConnectionCommand {Connection = SoftwareConnection.ConnectionToCurrentDevice};
            command.Execute(null);
        }

        private bool OnSwitchToSoftwareDeviceCanExecute()
        {
            return true;
        }

        private void OnSwitchToSoftwareDeviceExecute()
        {
            // Passes the software device to ConfigureDeviceCommand, which can always run.
            var command = new ConfigureDeviceCommand {Device = SoftwareConnection.SoftwareDevice};
            command.Execute(null);
        }

        private void RegistCommands()
        {
            // Both can-execute results are fixed for the instance's lifetime, and
            // CanExecuteChanged is never raised here.
            SwitchToSoftwareDeviceCommand = new DelegateCommand(OnSwitchToSoftwareDeviceExecute, OnSwitchToSoftwareDeviceCanExecute);
            RemoveConnectionCommand = new DelegateCommand(OnRemoveConnectionExecute, OnRemoveConnectionCanExecute);
        }
    }
}
