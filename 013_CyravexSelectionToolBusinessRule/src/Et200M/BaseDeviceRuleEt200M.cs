/*
 * Base for the ET200_M device rules. It adds a gate to When() so these rules fire only after a
 * passed fact for AllAutoRulesCompletedRule has been resolved. It also offers a CalculationService
 * property built for the ET200_M device type from the global product service.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Et200M.Auto;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
    public abstract class BaseDeviceRuleEt200M : BaseDeviceRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            // Without that fact, When() returns false even when the inherited checks pass.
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
                // Each read resolves the product service again and requests a new lookup from
                // CalculationServiceLocator. If no IProductService is registered, the read throws
                // RuleException.
                IProductService productService = FactLocator.ResolveGlobal<IProductService>();
                if (null == productService)
                {
                    throw new RuleException(this, "No IProductService");
                }
                return CalculationServiceLocator.GetCalculationService(new DeviceType("ET200_M", productService.GetDeviceFamily("ET200_M")), productService);
            }
        }
    }
}
