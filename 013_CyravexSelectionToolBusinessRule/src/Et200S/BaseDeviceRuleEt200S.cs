/*
 * Base for the ET200S device rules. When passes only if the base rule's conditions hold and the
 * fact store holds at least one passed fact for AllAutoRulesCompletedRule, so these checks wait on
 * that rule. CalculationService builds a new calculation service for device type "ET200_S" on
 * every access, from the globally resolved product service.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.ET200S.Auto;
using ISolutionProductService = Cyravex.Business.SelectionTool.Services.IProductService;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public abstract class BaseDeviceRuleEt200S : BaseDeviceRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (!FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this).Any())
            {
                return false;
            }
            return true;
        }

        protected ICalculationService CalculationService
        {
            get
            {
                var ps = FactLocator.ResolveGlobal<ISolutionProductService>();
                // If no product service is registered globally, a RuleException is thrown rather
                // than null being returned.
                if (ps == null)
                    throw new RuleException(this, "No IProductService");

                return CalculationServiceLocator.GetCalculationService(new DeviceType("ET200_S", ps.GetDeviceFamily("ET200_S")), ps);
            }
        }
    }
}
