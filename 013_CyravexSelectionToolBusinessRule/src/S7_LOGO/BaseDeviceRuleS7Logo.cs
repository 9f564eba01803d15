using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.S7_LOGO.Auto;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
    /// <summary>
    /// Base class for device rules implemented for LOGO!.
    /// </summary>
    public abstract class BaseDeviceRuleS7Logo : BaseDeviceRule
    {
        /// <summary>
        /// Determines whether the current rule should be tested.
        /// </summary>
        /// <returns>
        /// True if the test of the rule should executed, false otherwise.
        /// </returns>
        public override bool When()
        {
            // Every LOGO rule returns false until the base rule agrees.
            if (!base.When()) { return false; }
            // Da diese Regel über die UI selber ausgelöst und alle abhängigen Automatismen vorab ausgeführt werden sollen, 
            // gibt es diese Prüfung, um zu sehen, ob die vorhergehenden Automatismen zuerst ausgeführt wurden oder nicht.
            if (!FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this).Any()) { return false; }

            // The rule only fires after a passed fact for AllAutoRulesCompletedRule exists, so it
            // always sees the setup after the automatic steps have finished.
            return true;
        }

        /// <summary>
        /// Gets the calculation service for the specified device type.
        /// </summary>
        /// <value>The calculation service.</value>
        protected ICalculationService CalculationService
        {
            // A new calculation service is looked up on each access; a missing global product
            // service raises a RuleException instead of returning null.
            get
            {
                var productService = FactLocator.ResolveGlobal<IProductService>();
                if (productService == null)
                    throw new RuleException(this, "No IProductService");
                return CalculationServiceLocator.GetCalculationService(new DeviceType("LOGO", productService.GetDeviceFamily("LOGO")), productService);
            }
        }
    }
}
