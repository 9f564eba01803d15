/*
 * Base class for the ET200_AL rules. It adds a gate to BaseDeviceRule.When: the rule may fire only
 * after a passed fact for AllAutoRulesCompletedRule has been inserted, so the automatic rules have
 * already run. It also supplies a calculation service for the ET200_AL device type. That service
 * is built from the product service resolved globally through FactLocator.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.ET200Al.Auto;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al
{
    public abstract class BaseDeviceRuleEt200Al : BaseDeviceRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // An empty result means the auto rules have not yet finished, and When returns false.
            var previousRuleCompleteds = FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this);
            if(!previousRuleCompleteds.Any())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The service is looked up again on every access and is not cached. A RuleException is
        /// thrown if no IProductService is registered globally.
        /// </summary>
        protected ICalculationService CalculationService
        {
            get
            {
                var productService = this.FactLocator.ResolveGlobal<IProductService>();
                if(null == productService)
                {
                    throw new RuleException(this, "No IProductService");
                }

                return CalculationServiceLocator.GetCalculationService(new DeviceType("ET200_AL", productService.GetDeviceFamily("ET200_AL")), productService);
            }
        }
    }
}
