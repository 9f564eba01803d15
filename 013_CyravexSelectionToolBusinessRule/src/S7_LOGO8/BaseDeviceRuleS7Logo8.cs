/*
 * Common base for the LOGO8 device rules. It adds two things to BaseDeviceRule: an activation gate
 * that waits until the LOGO8 automatic rules have completed, and access to the calculation service
 * configured for the LOGO8 device type. Derived rules call base.When before their own device
 * filter, and they read CalculationService inside OnDeviceSelected.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8
{
    public abstract class BaseDeviceRuleS7Logo8 : BaseDeviceRule
    {
        public override bool When()
        {
            if (!base.When())
                return false;

            // Mind. 1 Regelprüfung für LOGO8 abgeschlossen
            if (!FactLocator.Resolve<IRulePassedFact<Cyravex.SelectionTool.Business.Rules.S7_LOGO8.Auto.AllAutoRulesCompletedRule>>(this).Any())
                return false;

            return true;
        }

        /// <summary>
        /// Every read of this property resolves the product service again and requests the
        /// calculation service from the locator again. A rule that reads it twice in one evaluation
        /// performs the whole lookup twice.
        /// </summary>
        protected Cyravex.Business.SelectionTool.Services.ICalculationService CalculationService
        {
            get
            {
                var productService = FactLocator.ResolveGlobal<Cyravex.Business.SelectionTool.Services.IProductService>();
                // Without a global product service, neither the device family nor the calculation
                // service can be obtained, so a RuleException is raised instead of returning null.
                if (productService == null)
                    throw new RuleException(this, "No IProductService");

                var deviceType = new Cyravex.Business.SelectionTool.Model.DeviceType("LOGO8", productService.GetDeviceFamily("LOGO8"));
                return CalculationServiceLocator.GetCalculationService(deviceType, productService);
            }
        }
    }
}
