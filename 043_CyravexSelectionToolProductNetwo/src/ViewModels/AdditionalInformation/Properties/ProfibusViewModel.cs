namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Business.SelectionTool.Specific.Network;
    using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    ///     ViewModel for profibus network type.
    /// </summary>
    public class ProfibusViewModel : NetworkTypeBaseViewModel
    {
        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProfibusViewModel" /> class.
        /// </summary>
        /// <param name="configuratorCore">
        /// </param>
        /// <param name="networkInterface">
        /// </param>
        public ProfibusViewModel(
            ConfiguratorCore configuratorCore,
            NetworkInterface networkInterface)
            : base(configuratorCore, networkInterface)
        {
            // Requires the interface to have a Device parent in the solution graph; otherwise
            // device is null and this throws.
            var device = configuratorCore.SolutionGraph.GetParent<Device>(networkInterface);
            this.RunningModes = this.GetRunningModes(networkInterface, device.DeviceTypeId);
        }

        /// <summary>
        ///     Gets the name of the address space to which the network can be related
        /// </summary>
        public IEnumerable<string> AddressSpace
        {
            get
            {
                // Depends on the current network and address, so it must be re-raised whenever
                // either changes.
                return ProfibusHelper.GetAddressSpace(
                    this.ConfiguratorCore.SolutionGraph,
                    this.CurrentNetwork?.Network,
                    this.CurrentAddress);
            }
        }

        /// <summary>
        ///     Gets or sets the current address.
        /// </summary>
        public string CurrentAddress
        {
            get
            {
                return null == this.CurrentNetworkInterface ? null : this.CurrentNetworkInterface.Address;
            }

            set
            {
                // Empty input and an unchanged value are ignored, so an address cannot be cleared
                // here.
                if (string.IsNullOrEmpty(value) || this.CurrentNetworkInterface.Address == value)
                {
                    return;
                }

                this.CurrentNetworkInterface.Address = value;
                this.RaisePropertyChanged(() => this.CurrentAddress);
                this.RaisePropertyChanged(() => this.AddressSpace);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Gets the running modes.
        /// </summary>
        /// <param name="networkInterface">
        ///     The network port
        /// </param>
        /// <param name="deviceTypeId">
        ///     The device type identifier
        /// </param>
        /// <returns>
        ///     List of running modes
        /// </returns>
        private IEnumerable<string> GetRunningModes(NetworkInterface networkInterface, string deviceTypeId)
        {
            return ProfibusHelper.GetRunningModes(
                this.ConfiguratorCore.SolutionGraph,
                this.ConfiguratorCore.ProductService,
                networkInterface,
                deviceTypeId);
        }

        /// <summary>
        ///     Refreshes the specified network port.
        /// </summary>
        /// <param name="networkInterface">
        ///     The network port.
        /// </param>
        public override void Refresh(NetworkInterface networkInterface)
        {
            // The base refresh swaps the interface and rebuilds the network list before running
            // modes are recalculated for the new device.
            base.Refresh(networkInterface);

            // re-calculate properties
            var device = this.ConfiguratorCore.SolutionGraph.GetParent<Device>(networkInterface);
            // Running modes depend on the device type, which can differ for the new interface.
            this.RunningModes = this.GetRunningModes(networkInterface, device.DeviceTypeId);

            // refresh properties
            this.RaisePropertyChanged(() => this.SelectedRunningMode);
            this.RaisePropertyChanged(() => this.Networks);
            this.RaisePropertyChanged(() => this.CurrentNetwork);
            this.RaisePropertyChanged(() => this.CurrentNetworkInterface);
            this.RaisePropertyChanged(() => this.AddressSpace);
            this.RaisePropertyChanged(() => this.CurrentAddress);
        }

        #endregion
    }
}
