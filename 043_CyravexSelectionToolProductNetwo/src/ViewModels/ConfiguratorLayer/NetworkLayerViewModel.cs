using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.ConfiguratorLayer
{
    /// <summary>
    /// Is a representation of a network which can be shown in the viewer.
    /// </summary>
    public class NetworkLayerViewModel : LayerBaseViewModel
    {

        #region fields
        private Network _network;

        #endregion

        #region constructors
        /// <summary>
        /// Creates a new network layer.
        /// </summary>
        /// <param name="network"></param>
        /// <param name="configuratorCore"></param>
        public NetworkLayerViewModel(Network network, ConfiguratorCore configuratorCore)
            : base("NetworkingViewer.MasterLayer.Network", configuratorCore)
        {
            // The network must not be null here, since its name, id and visibility are read at
            // once; after Reset it is null, so Refresh and visibility changes must not run then.
            _network = network;
            Name = _network.Name;
            LayerBaseElementId = _network.Id;
            // Sets only the displayed state, so the initial value is not written back to the
            // network.
            ChangedOnlyDisplayVisibleState(_network.NetworkingVisibility);
        }
        #endregion

        public override object GetLayerBaseElement()
        {
            return this._network;
        }

        #region Methods

        /// <summary>
        /// Writes the changed visibility state to the network.
        /// </summary>
        /// <param name="visibilityState">The new visibility state.</param>
        protected override void OnVisibilityStateChanged(bool visibilityState)
        {
            // CanUpdateFromOutside is cleared while the value is written so that a Refresh
            // triggered by this write returns early instead of reading the state back into the
            // layer mid-change.
            CanUpdateFromOutside = false;
            _network.NetworkingVisibility = visibilityState;
            CanUpdateFromOutside = true;
        }

        /// <summary>
        /// Refreshes the name and the visibility state from the network.
        /// </summary>
        public override void Refresh()
        {
            // Skipped while this layer is pushing its own visibility to the network; see
            // OnVisibilityStateChanged.
            if (!CanUpdateFromOutside)
            {
                return;
            }

            Name = _network.Name;
            ChangedOnlyDisplayVisibleState(_network.NetworkingVisibility);
            base.Refresh();
        }

        /// <summary>
        /// Resets the layer.
        /// </summary>
        public override void Reset()
        {
            _network = null;
            base.Reset();
        }

        #endregion
    }
}
