/*
 * Common gate for the S7-400 device rules. When() passes only after the base check succeeds and a
 * passed fact for AllAutoRulesCompletedRule can be resolved. CalculationService builds the
 * calculation service anew on every access. It throws RuleException when no global IProductService
 * is registered.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.S7_400.Auto;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public abstract class BaseDeviceRuleS7400 : BaseDeviceRule
    {
        public override bool When() 
        {
            if (!base.When())
                return false;

            var parameterResult = FactLocator.Resolve<Cyravex.Rule.Fact.IRulePassedFact<AllAutoRulesCompletedRule>>(this);
            if (!parameterResult.Any()) // Warte bis alle Auto-Regeln ausgeführt wurden.
                return false;

            return true;
        }        

        protected ICalculationService CalculationService
        {
            get
            {
                var productService = FactLocator.ResolveGlobal<IProductService>();
                if (null == productService) 
                    throw new RuleException(this, "No IProductService");

                // The DeviceType is built from the id "S7_400" and the family the product service
                // returns for "S7_300".
                return CalculationServiceLocator.GetCalculationService(new DeviceType("S7_400", productService.GetDeviceFamily("S7_300")), productService);
            }
        }
       
    }
}
