/*
 * Shared base for the ET200_MP rules, giving them a calculation service for the ET200_MP device
 * type. It also gives them a When gate that holds them back until the automatic rules have
 * finished.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    public abstract class BaseDeviceRuleEt200Mp : BaseDeviceRule
    {
        /// <summary>
        /// Each access resolves the product service again and builds a new DeviceType; it throws a
        /// RuleException when no IProductService is registered globally.
        /// </summary>
        protected ICalculationService CalculationService
        {
            get
            {
                var productService = FactLocator.ResolveGlobal<IProductService>();
                if (null == productService)
                {
                    throw new RuleException(this, "No IProductService");
                }

                return CalculationServiceLocator.GetCalculationService(new DeviceType("ET200_MP", productService.GetDeviceFamily("ET200_MP")), productService);
            }
        }
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Derived rules fire only after at least one passed fact for AllAutoRulesCompletedRule
            // exists.
            var allAR =
                FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this);

            if (!allAR.Any())
            {
                return false;
            }

            return true;
        }

    }
}
