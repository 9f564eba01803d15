namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{
    using Cyravex.Base.Prism.SelectionTool.Commands.Business;
    using Cyravex.Base.Prism.SelectionTool.Helper;
    using Cyravex.Base.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
    using Cyravex.Windows.Prism;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    using Microsoft.Practices.Prism.Commands;

    /// <summary>
    ///     Base view model for different network types
    /// </summary>
    public class NetworkTypeBaseViewModel : ViewModelBase
    {
        private IEnumerable<string> _runningModes;

        #region Public Events

        /// <summary>
        /// Raised only when the running mode actually changes, after the interface has been
        /// updated.
        /// </summary>
        internal event Action<NetworkTypeBaseViewModel> SelectedRunningModeChanged;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="NetworkTypeBaseViewModel" /> class.
        /// </summary>
        /// <param name="configuratorCore">
        /// </param>
        /// <param name="networkInterface">
        /// </param>
        public NetworkTypeBaseViewModel(
            ConfiguratorCore configuratorCore,
            NetworkInterface networkInterface)
        {
            // The interface must be set before UpdateNetworkList, which reads NetworkPortType from
            // it.
            this.CurrentNetworkInterface = networkInterface;
            this.ConfiguratorCore = configuratorCore;
            this.CreateNetworkCommand = new DelegateCommand(
                this.OnCreateNetworkCommandExecute,
                this.OnCreateNetworkCommandCanExecute);
            this.UpdateNetworkList();
            this.RaisePropertyChanged(() => this.CurrentNetwork);
            this.RaisePropertyChanged(() => this.CurrentNetworkInterface);
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the command which creates a network for the current network interface.
        /// </summary>
        public DelegateCommand CreateNetworkCommand { get; private set; }

        /// <summary>
        ///     Gets or sets the current network.
        /// </summary>
        public NetworkValueObject CurrentNetwork
        {
            get
            {
                // A reset area has no interface and therefore no selection.
                if (null == this.CurrentNetworkInterface)
                {
                    return null;
                }

                if (null == this.Networks)
                {
                    return null;
                }

                var actualNetwork = NetworkHelper.GetNetwork(this.ConfiguratorCore.SolutionGraph, this.CurrentNetworkInterface);
                var values = this.Networks.ToList();

                if (null == actualNetwork)
                {
                    // An unconnected interface maps to the entry with a null Network, the
                    // localized empty-network entry that UpdateNetworkList adds first.
                    return values.FirstOrDefault(item => null == item.Network);
                }

                // Matched by Id, because the list holds the network instances found while the list
                // was last built.
                return values.FirstOrDefault(
                    item => null != item.Network && item.Network.Id == actualNetwork.Id);
            }

            set
            {
                // Picking the empty entry disconnects only when the interface is currently
                // connected; otherwise nothing happens.
                if (value == null || null == value.Network)
                {
                    if (this.CurrentNetwork != null && null != this.CurrentNetwork.Network)
                    {
                        this.DisconnectNetworkPort();
                    }

                    return;
                }

                // Connect directly if not yet connected with a network
                if (null != value.Network)
                {
                    // An unconnected interface is joined directly through ConfiguratorCore rather
                    // than through the connect command.
                    if (this.CurrentNetwork == null || null == this.CurrentNetwork.Network)
                    {
                        this.ConfiguratorCore.ConnectNetworkInterfaceWithNetwork(
                            value.Network,
                            this.CurrentNetworkInterface);
                        return;
                    }
                }

                // Connect ports with selected network (will disconnect networks automatically)
                if (this.CurrentNetwork.Network.Id != value.Network.Id)
                {
                    new ConnectWithNetworkCommand
                    {
                        LeftConnection = new LogicalConnectionMetaInfo
                        {
                            NetworkInterface = this.CurrentNetworkInterface
                        },
                        Network = new LogicalConnectionMetaInfo
                        {
                            Network = value.Network
                        }
                    }.Execute(null);
                }
            }
        }

        /// <summary>
        ///     Gets the type of the network port.
        /// </summary>
        public string NetworkPortType
        {
            get
            {
                return this.CurrentNetworkInterface.NetworkType;
            }
        }

        /// <summary>
        ///     Gets the network value objects.
        /// </summary>
        public List<NetworkValueObject> Networks { get; private set; }

        /// <summary>
        ///     Gets or sets the running modes.
        /// </summary>
        public IEnumerable<string> RunningModes
        {
            get
            {
                return _runningModes;
            }

            set
            {
                _runningModes = value;
                this.RaisePropertyChanged(() => this.RunningModes);
            }
        }

        /// <summary>
        ///     Gets or sets the selected running mode.
        /// </summary>
        public string SelectedRunningMode
        {
            get
            {
                return null == this.CurrentNetworkInterface ? null : this.CurrentNetworkInterface.RunningMode;
            }

            set
            {
                if (this.CurrentNetworkInterface.RunningMode == value)
                {
                    return;
                }

                this.CurrentNetworkInterface.RunningMode = value;
                this.SelectedRunningModeChanged?.Invoke(this);
                this.RaisePropertyChanged(() => this.SelectedRunningMode);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets the configurator core.
        /// </summary>
        /// <value>
        ///     The configurator core.
        /// </value>
        protected ConfiguratorCore ConfiguratorCore { get; set; }

        /// <summary>
        ///     Gets the current network interface.
        /// </summary>
        public NetworkInterface CurrentNetworkInterface { get; private set; }

        #endregion

        #region Methods

        private void DisconnectNetworkPort()
        {
            // Disconnect Connections from Network
            new DisconnectNetworkInterfaceCommand
            {
                // Collection initializer: adds to the command's existing NetworkInterfaces list
                // instead of assigning a new one.
                NetworkInterfaces = { this.CurrentNetworkInterface }
            }.Execute(null);
        }

        /// <summary>
        ///     Gets the name of the empty network.
        /// </summary>
        /// <returns>
        ///     Localized empty network name
        /// </returns>
        private string GetEmptyNetworkName()
        {
            return this.ConfiguratorCore.LocaleText.GetText("NetworkViewer.Properties.EmptyNetwork");
        }

        /// <summary>
        ///     Determines whether the network port type is a known network type.
        /// </summary>
        private bool OnCreateNetworkCommandCanExecute()
        {
            // Creating a network is offered only for interface types known to NetworkTypes.
            return NetworkTypes.GetAll().Contains(this.NetworkPortType);
        }

        /// <summary>
        ///     Creates a network which suits to the selected network port.
        /// </summary>
        private void OnCreateNetworkCommandExecute()
        {
            // Sets the vertical placement of the new network relative to this interface; the
            // network itself is left unset in the meta info so the command creates one.
            var yPosition = ConfiguratorLayoutHelper.FindNetworkYPosition(
                this.ConfiguratorCore.SolutionGraph,
                new List<NetworkInterface> { this.CurrentNetworkInterface });

            new ConnectWithNetworkCommand
            {
                LeftConnection = new LogicalConnectionMetaInfo
                {
                    NetworkInterface = this.CurrentNetworkInterface
                },
                Network = new LogicalConnectionMetaInfo
                {
                    YPosition = yPosition,
                }
            }.Execute(null);
        }

        /// <summary>
        ///     Refreshes the specified new object.
        /// </summary>
        /// <param name="networkInterface">
        ///     The network port.
        /// </param>
        public virtual void Refresh(NetworkInterface networkInterface)
        {
            this.CurrentNetworkInterface = networkInterface;
            this.UpdateNetworkList();
        }

        /// <summary>
        ///     Updates the network dropdown list.
        /// </summary>
        private void UpdateNetworkList()
        {
            var networks = new List<NetworkValueObject>();

            // An interface without a type gets a null list rather than an empty one, so bindings
            // and CurrentNetwork must handle null.
            if (string.IsNullOrEmpty(this.NetworkPortType))
            {
                networks = null;
            }
            else
            {
                // The empty entry always comes first and stands for "not connected";
                // CurrentNetwork relies on its null Network.
                networks.Add(
                    new NetworkValueObject(this.GetEmptyNetworkName(), null));

                var solution = this.ConfiguratorCore.SolutionGraph.GetSolution();
                var availableNetworks = this.ConfiguratorCore.SolutionGraph.GetNetworks(solution);

                // Profinet interfaces may also join Ethernet networks; every other type lists only
                // networks of exactly its own type.
                if (this.NetworkPortType == "Profinet")
                {
                    // Load profinet networks and also ethernet
                    var viablenetworks =
                        availableNetworks.Where(
                            network =>
                                network.NetworkType == "Profinet"
                                || network.NetworkType == "Ethernet");

                    networks.AddRange(viablenetworks.Select(network => new NetworkValueObject(network.Name, network)));
                }
                else
                {
                    // Load network depending on network port type.
                    var viablenetworks =
                        availableNetworks.Where(network => network.NetworkType == this.NetworkPortType);

                    networks.AddRange(viablenetworks.Select(network => new NetworkValueObject(network.Name, network)));
                }
            }

            // The list is rebuilt as a new instance, so selections made from the old list no
            // longer match by reference.
            this.Networks = networks;

            // Refresh networks
            this.RaisePropertyChanged(() => this.CurrentNetwork);
            this.RaisePropertyChanged(() => this.Networks);
        }

        /// <summary>
        ///     Resets all properties to their default value.
        /// </summary>
        public override void Reset()
        {
            // Leaves the area unusable; getters and setters that use ConfiguratorCore or the
            // interface fail after this.
            this.CreateNetworkCommand = null;
            this.ConfiguratorCore = null;
            this.CurrentNetworkInterface = null;
            this._runningModes = null;
        }
        #endregion
    }
}
