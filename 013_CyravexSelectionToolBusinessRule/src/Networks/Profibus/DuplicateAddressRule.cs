using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.Profibus
{
    /// <summary>
    /// Reports an error when two interfaces on one PROFIBUS network have the same address.
    /// </summary>
    public class DuplicateAddressRule : BaseDuplicateAddressRule
    {
        protected override string NetworkType
        {
            get { return NetworkTypes.Profibus; }
        }
    }
}
