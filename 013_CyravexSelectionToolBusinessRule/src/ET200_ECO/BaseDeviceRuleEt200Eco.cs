/*
 * Base class for ET200_ECO device rules that match only after the automatic phase. When adds to
 * the base check the requirement that at least one AllAutoRulesCompletedRule passed fact exists,
 * and a property supplies the calculation service for this device type.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.ET200_ECO.Auto;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECO
{
    public abstract class BaseDeviceRuleEt200Eco : BaseDeviceRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
        
            if(!FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this).Any())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Built anew on every access from the global IProductService; a missing service raises
        /// RuleException instead of returning null.
        /// </summary>
        protected ICalculationService CalculationService
        {
            get
            {
                var productService = FactLocator.ResolveGlobal<IProductService>();
                if (productService == null)
                {
                    throw new RuleException(this, "No IProductService");
                }

                return CalculationServiceLocator.GetCalculationService(new DeviceType("ET200_ECO", productService.GetDeviceFamily("ET200_ECO")), productService);
            }
        }
    }
}
