using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.Profibus
{
    /// <summary>
    /// Warns about a PROFIBUS network with a second master.
    /// </summary>
    public class MoreThanOneMasterRule : BaseMoreThanOneMasterRule
    {
        public MoreThanOneMasterRule()
        {
            RuleType = RuleTypes.Warning;
        }

        protected override string NetworkType
        {
            get { return NetworkTypes.Profibus; }
        }
    }
}
