namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Graph;
    using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;

    /// <summary>
    ///     Information about selected <see cref="Network" />.
    /// </summary>
    public class NetworkPropertiesViewModel : InformationBaseViewModel
    {
        #region Fields

        private Network _network;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="NetworkPropertiesViewModel" /> class.
        /// </summary>
        /// <param name="configuratorCore">
        /// </param>
        /// <param name="network">
        /// </param>
        public NetworkPropertiesViewModel(ConfiguratorCore configuratorCore, Network network)
            : base(configuratorCore, string.Empty)
        {
            _network = network;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the name of the network.
        /// </summary>
        public string NetworkId
        {
            get
            {
                return _network.Id;
            }
        }

        /// <summary>
        ///     Gets or sets the name of the network.
        /// </summary>
        public string NetworkName
        {
            get
            {
                return _network.Name;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                _network.Name = value;
                RaisePropertyChanged(() => NetworkName);
            }
        }

        /// <summary>
        ///     Gets the type of the network.
        /// </summary>
        public string NetworkType
        {
            get
            {
                return _network.NetworkType;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Refreshes the specified new object.
        /// </summary>
        /// <param name="newObject">
        ///     The new object.
        /// </param>
        public override void Refresh(object newObject)
        {
            base.Refresh(newObject);

            // A network with a different Id replaces the shown one; the same Id keeps the current
            // instance, and the name and type notifications are raised either way.
            if (newObject is Network newNetwork && (_network == null || newNetwork.Id != _network.Id))
            {
                _network = newObject as Network;
            }

            RaisePropertyChanged(() => NetworkName);
            RaisePropertyChanged(() => NetworkType);
        }

        /// <summary>
        ///     Refreshes if same object.
        /// </summary>
        /// <param name="newObject">
        ///     The new object.
        /// </param>
        public override void RefreshIfSameObject(object newObject)
        {
            var network = newObject as Network;

            // Only a network with the same Id as the shown one triggers a refresh; everything else
            // is ignored.
            if (null != network && NetworkId == network.Id)
            {
                Refresh(network);
            }
        }

        /// <summary>
        ///     Resets all properties to their default value.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // After this, NetworkId, NetworkName and NetworkType throw until Refresh assigns a new
            // network, since their getters dereference it.
            _network = null;
        }

        #endregion
    }
}
