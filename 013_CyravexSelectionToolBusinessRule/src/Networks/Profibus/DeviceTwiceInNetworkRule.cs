using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.Profibus
{
    /// <summary>
    /// Reports an error when a device is connected to one PROFIBUS network more than once.
    /// </summary>
    public class DeviceTwiceInNetworkRule : BaseDeviceTwiceInNetworkRule
    {
        protected override string NetworkType
        {
            get { return NetworkTypes.Profibus; }
        }
    }
}
