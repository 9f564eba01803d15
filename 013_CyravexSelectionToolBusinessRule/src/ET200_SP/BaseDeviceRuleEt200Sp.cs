/*
 * Base for the ET200_SP device rules. It adds a gate so that a derived rule only fires once the
 * automatic rules have finished. It also gives derived rules a calculation service bound to the
 * ET200_SP device type and its family.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto;
using Cyravex.SelectionTool.Business.Rules.ET200_SP.Facts;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public abstract class BaseDeviceRuleEt200Sp : BaseDeviceRule
    {
        /// <summary>
        /// Builds a new lookup on every read, and throws RuleException when no IProductService is
        /// registered globally.
        /// </summary>
        protected ICalculationService CalculationService
        {
            get
            {
                var productService = FactLocator.ResolveGlobal<IProductService>();
                if (null == productService)
                    throw new RuleException(this, "No IProductService");

                return CalculationServiceLocator.GetCalculationService(new DeviceType("ET200_SP", productService.GetDeviceFamily("ET200_SP")), productService);
            }
        }

        #region Override BaseDeviceRule

        public override bool When()
        {
            // The base checks run first; the AllAutoRulesCompletedRule pass fact is only checked
            // when they succeed.
            if (!base.When())
                return false;

            // Check if there are any results of AllAutoRulesCompletedRule

            if (!FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this).Any())
                return false;

            return true;
        }

        #endregion //* Override BaseDeviceRule
    }
}
