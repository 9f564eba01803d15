using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.ScalanceXM400.Auto;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXM400
{
	/// <summary>
	/// base class for rules, will prevent, that the rule fires up when
	/// existing rule violations already.
	/// </summary>
	public abstract class BaseDeviceRuleScalanceXm400 : BaseDeviceRule
	{
		/// <summary>
		/// rule will work if and only if all auto rules succeeded with run.
		/// </summary>
		/// <returns>
		/// true, if the rule has facts to process
		/// </returns>
		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			// The check rules wait for the completion fact, so they never judge a layout the auto
			// rules are still changing.
			if (!FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this).Any())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Gets the calculation service.
		/// </summary>
		protected ICalculationService CalculationService
		{
			get
			{
				// The product service is resolved on every access, and a missing one raises a
				// RuleException.
				var productService = FactLocator.ResolveGlobal<IProductService>();
				if (productService == null)
				{
					throw new Rule.RuleException(this, "No IProductService");
				}

				return CalculationServiceLocator.GetCalculationService(new DeviceType(DeviceTypes.IndustrialCommunication.ScalanceXM400, productService.GetDeviceFamily(DeviceTypes.IndustrialCommunication.ScalanceXM400)), productService);
			}
		}
	}
}
