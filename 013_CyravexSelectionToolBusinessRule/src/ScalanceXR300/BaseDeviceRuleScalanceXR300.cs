using System.Linq;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.ScalanceXR300.Auto;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXR300
{
    /// <summary>
    /// Base for ScalanceXR300 checks; they run only after the ScalanceXR300 auto rules have
    /// reported completion.
    /// </summary>
    public abstract class BaseDeviceRuleScalanceXR300 : BaseDeviceRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Checks wait until the auto rules have built racks and slots, so incomplete graphs
            // raise no false errors.
            return FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this).Any();
        }
    }
}
