using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.AsInterface
{
    /// <summary>
    /// Reports an error for an AS-Interface network with a second master.
    /// </summary>
    public class MoreThanOneMasterRule : BaseMoreThanOneMasterRule
    {
        public MoreThanOneMasterRule()
        {
            RuleType = RuleTypes.Error;
        }

        protected override string NetworkType
        {
            get { return NetworkTypes.AsInterface; }
        }
    }
}
