/*
 * Base for the ET200_ISP device rules below. It adds a gate so that a rule can fire only after a
 * passed fact for AllAutoRulesCompletedRule exists. It also supplies a calculation service for the
 * ET200_ISP device family. The subclasses shown call base.When() first and only then iterate
 * devices.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Rule;
    using Cyravex.Rule.Fact;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto;

    public abstract class BaseDeviceRuleEt200Isp : BaseDeviceRule
    {
        #region Properties

        /// <summary>
        /// Builds a new calculation service on every access. It looks up the global IProductService
        /// and passes it both to the ET200_ISP device type and to the locator, so it throws
        /// RuleException when that service is absent.
        /// </summary>
        protected ICalculationService CalculationService
        {
            get
            {
                var productService = this.FactLocator.ResolveGlobal<IProductService>();

                if (productService == null)
                {
                    throw new RuleException(this, "No IProductService");
                }

                return this.CalculationServiceLocator.GetCalculationService(
                    new DeviceType("ET200_ISP", productService.GetDeviceFamily("ET200_ISP")),
                    productService);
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

            // Resolves facts for this rule. An empty result means the automatic rules have not all
            // passed yet, so nothing in this family is evaluated.
            var facts = this.FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this);
            if (!facts.Any())
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
