using System.Linq;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.ET200_ECOPN.Auto;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECOPN
{
    /// <summary>
    /// Base for ET200_ECOPN check rules; they only run after all ET200_ECOPN auto rules are done.
    /// </summary>
    public abstract class BaseDeviceRuleEt200EcoPn : BaseDeviceRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this).Any();
        }
    }
}
