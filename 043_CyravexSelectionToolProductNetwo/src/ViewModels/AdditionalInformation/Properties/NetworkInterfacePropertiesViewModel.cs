/*
 * Shows the properties of one network interface and keeps a sub-view-model for its type (Profibus,
 * Profinet, Ethernet or AsInterface) in NetworkTypeArea. The constructor, the
 * SelectedNetworkPortType setter and Refresh all go through ChangedNetworkTypeArea. That method
 * reuses the current area when both its type and its interface Id match, and otherwise replaces
 * it. RefreshIfSameObject accepts either an interface or a Connection, and a connection is first
 * resolved to its interface through the solution graph. Reset clears the interface, then calls the
 * base, then assigns null to the selected type.
 */
namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{
    using Cyravex.Base.Prism.SelectionTool.Commands.Business;
    using Cyravex.Base.Prism.SelectionTool.Helper;
    using Cyravex.Base.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Graph;
    using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Windows.Input;

    /// <summary>
    ///     Information about selected <see cref="NetworkInterface" />.
    /// </summary>
    public class NetworkInterfacePropertiesViewModel : InformationBaseViewModel
    {
        #region Fields

        /// <summary>
        /// Replaced by Refresh and set to null by Reset; while it is null, RefreshIfSameObject
        /// accepts any interface it is given.
        /// </summary>
        private NetworkInterface _networkInterface;
        private NetworkTypeBaseViewModel _networkTypeArea;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="NetworkInterfacePropertiesViewModel" /> class.
        /// </summary>
        /// <param name="configuratorCore">
        /// </param>
        /// <param name="networkInterface">
        /// </param>
        public NetworkInterfacePropertiesViewModel(ConfiguratorCore configuratorCore, NetworkInterface networkInterface)
            : base(configuratorCore, string.Empty)
        {
            _networkInterface = networkInterface;

            ChangedNetworkTypeArea(_networkInterface.NetworkType);
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the article text.
        /// </summary>
        public string ArticleText
        {
            get
            {
                // Looks up the Article ancestor of the interface in the solution graph on each
                // read, so the value is never cached.
                return ConfiguratorCore.SolutionGraph.GetParent<Article>(_networkInterface).Name;
            }
        }

        /// <summary>
        ///     Gets the device name.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return ConfiguratorCore.SolutionGraph.GetParent<Device>(_networkInterface).Name;
            }
        }

        /// <summary>
        ///     Gets the name of the network port id.
        /// </summary>
        public string NetworkPortId
        {
            get
            {
                return _networkInterface.Id;
            }
        }

        /// <summary>
        ///     Gets the name of the network port.
        /// </summary>
        public string NetworkPortName
        {
            get
            {
                return _networkInterface.Name;
            }
        }

        /// <summary>
        ///     Gets the network port types.
        /// </summary>
        public IEnumerable<string> NetworkPortTypes
        {
            get
            {
                // Builds a new array on each read; its four entries are the same strings as the
                // case labels in ChangedNetworkTypeArea.
                return new[]
                           {
                               "Profibus",
                               "Profinet",
                               "Ethernet",
                               "AsInterface"
                           };
            }
        }

        /// <summary>
        ///     Gets or sets the network type area.
        /// </summary>
        public NetworkTypeBaseViewModel NetworkTypeArea
        {
            get
            {
                return _networkTypeArea;
            }

            set
            {
                // The old area is reset only when it is being cleared. Replacing it with another
                // area does not reset the old one.
                if (value == null && _networkTypeArea != null)
                {
                    _networkTypeArea.Reset();
                }

                _networkTypeArea = value;
                RaisePropertyChanged(() => NetworkTypeArea);
            }
        }

        /// <summary>
        ///     Gets or sets the type of the selected network port.
        /// </summary>
        public string SelectedNetworkPortType
        {
            get
            {
                return _networkInterface.NetworkType;
            }

            set
            {
                // Reset assigns null here after it has cleared the interface, so returning early
                // avoids writing to a null interface and leaves the area unchanged.
                if (value == null)
                {
                    return;
                }

                // The interface type is written before the area is switched, because each area
                // reads the type from the interface itself.
                _networkInterface.NetworkType = value;
                ChangedNetworkTypeArea(value);
                RaisePropertyChanged(() => SelectedNetworkPortType);
            }
        }

        #endregion

        #region Methods

        private void ChangedNetworkTypeArea(string networkType)
        {
            // Types not in NetworkTypes.GetAll() leave the current area unchanged. The default
            // branch below runs only for a value that GetAll contains but no case names.
            if (!NetworkTypes.GetAll().Contains(networkType))
            {
                return;
            }

            switch (networkType)
            {
                case "Profibus":
                    if (NetworkTypeArea is ProfibusViewModel profibusArea)
                    {
                        // Matching type alone is not enough: the area must also belong to an
                        // interface with the same Id. For example, a ProfibusViewModel built for
                        // interface "A" is replaced, not refreshed, when interface "B" is shown.
                        if (profibusArea.CurrentNetworkInterface.Id == _networkInterface.Id)
                        {
                            // Refresh swaps the area's interface and rebuilds its network list
                            // without creating a new view-model.
                            NetworkTypeArea.Refresh(_networkInterface);
                            return;
                        }
                    }

                    // Going through the property setter raises the NetworkTypeArea change; a
                    // non-null value never triggers Reset on the previous area.
                    NetworkTypeArea = new ProfibusViewModel(ConfiguratorCore, _networkInterface);
                    return;
                case "Profinet":
                    if (NetworkTypeArea is ProfinetViewModel profinetArea)
                    {
                        if (profinetArea.CurrentNetworkInterface.Id == _networkInterface.Id)
                        {
                            NetworkTypeArea.Refresh(_networkInterface);
                            return;
                        }
                    }

                    NetworkTypeArea = new ProfinetViewModel(ConfiguratorCore, _networkInterface);
                    return;
                case "Ethernet":
                    if (NetworkTypeArea is EthernetViewModel ethernetArea)
                    {
                        if (ethernetArea.CurrentNetworkInterface.Id == _networkInterface.Id)
                        {
                            NetworkTypeArea.Refresh(_networkInterface);
                            return;
                        }
                    }

                    NetworkTypeArea = new EthernetViewModel(ConfiguratorCore, _networkInterface);
                    return;
                case "AsInterface":
                    if (NetworkTypeArea is AsInterfaceViewModel asInterfaceArea)
                    {
                        if (asInterfaceArea.CurrentNetworkInterface.Id == _networkInterface.Id)
                        {
                            NetworkTypeArea.Refresh(_networkInterface);
                            return;
                        }
                    }

                    NetworkTypeArea = new AsInterfaceViewModel(ConfiguratorCore, _networkInterface);
                    return;

                default:
                    // Assigning null makes the setter reset the previous area before it is
                    // dropped.
                    NetworkTypeArea = null;
                    return;
            }
        }

        /// <summary>
        ///     Refreshes the specified new object.
        /// </summary>
        /// <param name="newObject">
        ///     The new object.
        /// </param>
        public override void Refresh(object newObject)
        {
            // Any other object is only logged, and the current interface and area stay as they
            // were.
            if (newObject is NetworkInterface networkInterface)
            {
                _networkInterface = networkInterface;
                // The area is updated from the new interface's type before the name and type
                // notifications go out, so bindings see a consistent state.
                ChangedNetworkTypeArea(_networkInterface.NetworkType);
                RaisePropertyChanged(() => NetworkPortName);
                RaisePropertyChanged(() => SelectedNetworkPortType);
            }
            else
            {
                ConfiguratorCore.Logger.Warning("new object is not from type NetworkPort", this);
            }
        }

        /// <summary>
        ///     Refreshes if same object.
        /// </summary>
        /// <param name="newObject">
        ///     The new object.
        /// </param>
        public override void RefreshIfSameObject(object newObject)
        {
            var networkPort = newObject as NetworkInterface;
            var connection = newObject as Connection;

            if (connection != null)
            {
                // The connection is mapped to its network interface; if that returns null, nothing
                // is refreshed.
                networkPort = IoControllerHelper.GetNetzwerkInterfaceForConnection(ConfiguratorCore.SolutionGraph, connection);
            }

            if (networkPort != null)
            {
                // Matches by Id rather than by reference, so a different instance with the same Id
                // replaces the held interface.
                if (_networkInterface == null || NetworkPortId == networkPort.Id)
                {
                    Refresh(networkPort);
                }
            }
        }

        /// <summary>
        ///     Resets all properties to their default value.
        /// </summary>
        public override void Reset()
        {
            // The interface must be null before the setter below runs, because that setter returns
            // at once on null. NetworkTypeArea itself is not cleared here.
            _networkInterface = null;
            base.Reset();
            SelectedNetworkPortType = null;
        }

        #endregion
    }
}
