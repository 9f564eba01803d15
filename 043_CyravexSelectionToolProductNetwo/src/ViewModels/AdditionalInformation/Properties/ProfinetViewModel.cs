using System.Collections.Generic;
using System.Linq;
using System.Net;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{
    /// <summary>
    ///   Provides properties for all profinet devices.
    /// </summary>
    public class ProfinetViewModel : NetworkTypeBaseViewModel
    {
        #region Private Fields

        private bool _areIoPropertiesVisible;
        private IoControllerViewModel _currentIoController;
        private bool _hasMediaRedundancyProtocol;
        private bool _ignoreCurrentIoControllerChange;
        private List<IoControllerViewModel> _ioControllers;
        private bool _isIoControllerEnabled;
        private bool _isIoDevice;
        private bool _isIoDeviceEnabled;
        private bool _updateBusinessModel = true;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///   Initializes a new instance of the <see cref="ProfinetViewModel" /> type.
        /// </summary>
        /// <param name="configuratorCore"> Status of the Configurator (instance with which the variables will be changed) </param>
        /// <param name="networkInterface"> The network interface that should be displayed. </param>
        public ProfinetViewModel(ConfiguratorCore configuratorCore, NetworkInterface networkInterface)
            : base(configuratorCore, networkInterface)
        {
            RefreshInternal();
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///   Gets or sets a value indicating whether the io-controller properties are visible.
        /// </summary>
        /// <value>Is <c>true</c>, if the properties are visible.</value>
        public bool AreIoPropertiesVisible
        {
            get
            {
                return _areIoPropertiesVisible;
            }
            set
            {
                _areIoPropertiesVisible = value;
                RaisePropertyChanged(() => AreIoPropertiesVisible);
            }
        }

        /// <summary>
        ///   Gets or sets the ip address of this network.
        /// </summary>
        /// <value> The ip address of this network. </value>
        public IPAddress CurrentAddress
        {
            get
            {
                if (!string.IsNullOrEmpty(CurrentNetworkInterface.Address))
                {
                    return IPAddress.Parse(CurrentNetworkInterface.Address);
                }

                return IPAddress.Any;
            }

            set
            {
                // Compares the text form so setting an equal address raises no change
                // notification; a null value throws here.
                if (CurrentNetworkInterface.Address == value.ToString())
                {
                    return;
                }

                CurrentNetworkInterface.Address = value.ToString();
                RaisePropertyChanged(() => CurrentAddress);
            }
        }

        /// <summary>
        ///   Gets or sets the current io controller of this network.
        /// </summary>
        /// <value>The current io controller of this network.</value>
        public IoControllerViewModel CurrentIoController
        {
            get
            {
                return _currentIoController;
            }

            set
            {
                if (_ignoreCurrentIoControllerChange)
                {
                    return;
                }

                if (_currentIoController == value)
                {
                    return;
                }

                _currentIoController = value;
                RaisePropertyChanged(() => CurrentIoController);
                if (_updateBusinessModel)
                {
                    // A null selection (the placeholder entry) clears the device's controller
                    // connection.
                    new UpdateConnectionCommand { IoDevice = Device, NewController = value == null ? null : value.Device }.Execute(null);
                }
            }
        }

        /// <summary>
        ///   Gets the device which contains the current network interface.
        /// </summary>
        /// <value><see cref="Device" />.</value>
        public Device Device
        {
            get
            {
                return ConfiguratorCore.SolutionGraph.GetParent<Device>(CurrentNetworkInterface);
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether this instance has an mrp protocol.
        /// </summary>
        /// <value>Is <c>true</c>, if this instance has an mrp protocol.</value>
        public bool HasMediaRedundancyProtocol
        {
            get
            {
                return _hasMediaRedundancyProtocol;
            }

            set
            {
                _hasMediaRedundancyProtocol = value;
                RaisePropertyChanged(() => HasMediaRedundancyProtocol);
            }
        }

        /// <summary>
        ///   Gets or sets all currently possible io controllers of this network.
        /// </summary>
        /// <value>All currently possible io controllers of this network.</value>
        public List<IoControllerViewModel> IoControllers
        {
            get
            {
                return _ioControllers;
            }

            set
            {
                // Replacing the list can make a bound selector push a null or stale selection back
                // into CurrentIoController; that write is ignored until the new list is published.
                _ignoreCurrentIoControllerChange = true;
                _ioControllers = value;
                RaisePropertyChanged(() => IoControllers);
                _ignoreCurrentIoControllerChange = false;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether the io-controller dropbox is enabled.
        /// </summary>
        /// <value>Is <c>true</c>, if the dropbox is enabled.</value>
        public bool IsIoControllerEnabled
        {
            get
            {
                return _isIoControllerEnabled;
            }

            set
            {
                _isIoControllerEnabled = value;
                RaisePropertyChanged(() => IsIoControllerEnabled);
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether this network is an io-device.
        /// </summary>
        /// <value>Is <c>true</c>, if this network is an io-device.</value>
        public bool IsIoDevice
        {
            get
            {
                return _isIoDevice;
            }

            set
            { 
                _isIoDevice = value;
                RaisePropertyChanged(() => IsIoDevice);
                if (_updateBusinessModel)
                {
                    IoControllerHelper.SetIoDevice(ConfiguratorCore.SolutionGraph, ConfiguratorCore.ProductService, Device, value);
                }
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether the io-device checkbox is enabled.
        /// </summary>
        /// <value>Is <c>true</c>, if the checkbox is enabled.</value>
        public bool IsIoDeviceEnabled
        {
            get
            {
                return _isIoDeviceEnabled;
            }

            set
            {
                _isIoDeviceEnabled = value;
                RaisePropertyChanged(() => IsIoDeviceEnabled);
            }
        }

        /// <summary>
        ///   Gets or sets the sub net mask of this network.
        /// </summary>
        /// <value> The sub net mask of this network. </value>
        public IPAddress Subnetmask
        {
            get
            {
                if (string.IsNullOrEmpty(CurrentNetworkInterface.SubnetMask))
                {
                    return IPAddress.Any;
                }

                return IPAddress.Parse(CurrentNetworkInterface.SubnetMask);
            }

            set
            {
                if (CurrentNetworkInterface.SubnetMask == value.ToString())
                {
                    return;
                }

                CurrentNetworkInterface.SubnetMask = value.ToString();
                RaisePropertyChanged(() => Subnetmask);
            }
        }

        #endregion

        #region Public Methods

        public override void Refresh(NetworkInterface networkInterface)
        {
            base.Refresh(networkInterface);

            RefreshInternal();
        }

        #endregion

        #region Methods

        private void RefreshInternal()
        {
            // While refreshing, setters only mirror the business model; clearing this flag stops
            // IsIoDevice and CurrentIoController from writing back through SetIoDevice or
            // UpdateConnectionCommand.
            _updateBusinessModel = false;

            var firstProfinetInterface = IoControllerHelper.GetFirstProfinetNetworkInterface(ConfiguratorCore.SolutionGraph, ConfiguratorCore.ProductService,
                Device);

            // Only the first PROFINET interface of a device that can act as an IO device shows the
            // IO settings; a null first interface hides them for every interface.
            AreIoPropertiesVisible = (firstProfinetInterface != null) && (CurrentNetworkInterface == firstProfinetInterface) && IoControllerHelper.CanDeviceBeIoDevice(ConfiguratorCore.SolutionGraph,
                   ConfiguratorCore.ProductService, Device);

            IsIoDevice = (AreIoPropertiesVisible) && IoControllerHelper.IsDeviceIoDevice(ConfiguratorCore.SolutionGraph , ConfiguratorCore.ProductService, Device);

            var article = ArticleHelper.GetArticle (ConfiguratorCore.SolutionGraph, CurrentNetworkInterface);

            // Articles that are always IO devices keep the checkbox checked state but disabled.
            IsIoDeviceEnabled = (AreIoPropertiesVisible) && (!IoControllerHelper.IsArticleAlwaysIoDevice(ConfiguratorCore.SolutionGraph ,
                   ConfiguratorCore.ProductService, article, Device.DeviceTypeId));

            // Must run after IsIoDevice is set, because the controller list and its enabled state
            // depend on it.
            UpdateIoController();

            SetMrp(article);

            // Re-enabled only after all setters ran, so later user edits reach the business model
            // again.
            _updateBusinessModel = true;

            RaisePropertyChanged(() => SelectedRunningMode);
            RaisePropertyChanged(() => Networks);
            RaisePropertyChanged(() => CurrentNetwork);
            RaisePropertyChanged(() => CurrentNetworkInterface);
            RaisePropertyChanged(() => CurrentAddress);
            RaisePropertyChanged(() => Subnetmask);
        }

        private void SetMrp(Article article)
        {
            var hasMrp = false;
            if (article != null)
            {
                var mrp = ConfiguratorCore.ProductService.GetArticlePropertyValue(article.Mlfb, "Mrp");

                // Missing or non-boolean values are left to AsBool; no article always means no
                // MRP.
                hasMrp = mrp.AsBool();
            }

            HasMediaRedundancyProtocol = hasMrp;
        }

        private void UpdateIoController()
        {
            if (!IsIoDevice)
            {
                IsIoControllerEnabled = false;

                IoControllers = new List<IoControllerViewModel>
                {
                    new IoControllerViewModel(ConfiguratorCore.LocaleText, null)
                };
                // The single placeholder entry wraps a null device, so a non-IO device shows an
                // empty choice.
                CurrentIoController = IoControllers.First();
                return;
            }

            IsIoControllerEnabled = true;

            // The placeholder entry always comes first so the user can pick "no controller".
            var currentItems = new List<IoControllerViewModel>
            {
                new IoControllerViewModel(ConfiguratorCore.LocaleText, null)
            };

            var possibleControllers = IoControllerHelper.GetPossibleIoControllers(ConfiguratorCore.SolutionGraph, ConfiguratorCore.ProductService, Device);
            currentItems.AddRange(possibleControllers.Select(controller => new IoControllerViewModel(ConfiguratorCore.LocaleText, controller)));

            IoControllers = currentItems;

            var currentIoController = IoControllerHelper.GetCurrentIoController(ConfiguratorCore.SolutionGraph, ConfiguratorCore.ProductService, Device);
            // If the current controller is not among the possible ones, the selection becomes
            // null.
            CurrentIoController = IoControllers.FirstOrDefault(viewModel => viewModel.Device == currentIoController);
        }

        #endregion
    }
}
