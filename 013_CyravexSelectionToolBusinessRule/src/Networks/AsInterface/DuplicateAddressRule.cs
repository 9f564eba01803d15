using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.AsInterface
{
    /// <summary>
    /// Reports an error when two slaves on one AS-Interface network have the same address.
    /// </summary>
    public class DuplicateAddressRule : BaseDuplicateAddressRule
    {
        protected override string NetworkType
        {
            get { return NetworkTypes.AsInterface; }
        }

        /// <summary>
        /// Only slaves are addressed on the bus, so the master's interface is left out.
        /// </summary>
        protected override bool IsChecked(NetworkInterface networkInterface)
        {
            return RunningModes.AsInterface.Master != networkInterface.RunningMode;
        }
    }
}
