/*
 * Declares a device auto rule whose When always matches and whose Then is inherited from the base
 * rule.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    public class DeleteOrphanedIoLinkDevicesAutoRule : BaseDeviceAutoRule
    {
        #region Constructors

        public DeleteOrphanedIoLinkDevicesAutoRule()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Removes from the solution graph the device that keys each group of network interfaces.
        /// The interfaces listed in a group are not removed here.
        /// </summary>
        private void RemoveIoLinkDevices(List<IGrouping<Device, NetworkInterface>> ioLinkDeviceMap)
        {
            foreach (IGrouping<Device, NetworkInterface> dev in ioLinkDeviceMap)
            {
                SolutionGraph.Remove(dev.Key);
            }
        }

        public override bool When()
        {
            return true;
        }

        #endregion Methods
    }
}
