/*
 * Abstract base for the S7_300 rules that derive from it. It adds a calculation-service accessor
 * and a gate on When: after BaseDeviceRule.When, the rule passes only if FactLocator resolves an
 * IRulePassedFact for AllAutoRulesCompletedRule.
 */
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.S7_300.Auto;
using System;
using System.Linq;
using Cyravex.SelectionTool.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    [Serializable]
    public abstract class BaseDeviceRuleS7300 : BaseDeviceRule
    {
        #region Properties

        /// <summary>
        /// Built again on every access. It resolves the global IProductService, throws a
        /// RuleException when that is null, and then asks CalculationServiceLocator for the service
        /// of an S7_300 DeviceType whose family comes from the product service.
        /// </summary>
        protected ICalculationService CalculationService
        {
            get
            {
                var prodSrv = FactLocator.ResolveGlobal<IProductService>();
                if(null == prodSrv)
                {
                    throw new RuleException(this, "No IProductService");
                }

                return CalculationServiceLocator.GetCalculationService(new DeviceType("S7_300", prodSrv.GetDeviceFamily("S7_300")), prodSrv);
            }
        }
        #endregion

        #region Methods

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            //prevent other rulechains from updating solution graph until all auto rules are fired
            var rulePassedFacts = FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this);
            
            // An empty result blocks every derived rule shown here, because each of their When
            // methods calls base.When first.
            return rulePassedFacts.Any();
        }
        #endregion


    }
}
