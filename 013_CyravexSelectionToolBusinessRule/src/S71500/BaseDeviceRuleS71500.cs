/*
 * Common base for the S7_1500 device rules. It holds back every derived rule until an
 * AllAutoRulesCompletedRule pass fact exists, so the checks see the configuration only after
 * automatic completion. It also gives derived rules a calculation service bound to the S7_1500
 * device type and family.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.S71500.Auto;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    public abstract class BaseDeviceRuleS71500 : BaseDeviceRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            var allAutoRulesCompleted =
                FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this);

            if (!allAutoRulesCompleted.Any())
            {
                return false;
            }

            return true;
        }

        protected ICalculationService CalculationService
        {
            get
            {
                // The product service is resolved on every access to the property, because the
                // device family lookup depends on it.
                IProductService productService = FactLocator.ResolveGlobal<IProductService>();
                if (null == productService)
                {
                    // Without a product service, no calculation service can be built, so the rule
                    // fails with a RuleException instead of returning null.
                    throw new RuleException(this, "No IProductService");
                }

                return CalculationServiceLocator.GetCalculationService(
                    new DeviceType("S7_1500", productService.GetDeviceFamily("S7_1500")), productService);
            }
        }
    }

}
