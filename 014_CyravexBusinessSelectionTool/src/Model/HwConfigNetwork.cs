/*
 * Groups the master and slave devices attached to one network.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.Business.SelectionTool.Model
{
    public class HwConfigNetwork
    {
        /// <summary>
        /// The sequences are stored as given, so lazily evaluated ones are enumerated again on each
        /// read.
        /// </summary>
        public HwConfigNetwork(IEnumerable<Device> masters, IEnumerable<Device> slaves, Network.Network network)
        {
            Masters = masters;
            Slaves = slaves;
            Network = network;
        }

        public IEnumerable<Device> Masters { get; set; }

        public IEnumerable<Device> Slaves { get; set; }

        public Network.Network Network { get; set; }
    }
}
