/*
 * Base for rules of type "Auto" that also need the global calculation service locator.
 */
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
	public class BaseDeviceAutoRule : PureBaseDeviceRule
	{
		protected BaseDeviceAutoRule()
		{
			RuleType = "Auto";
		}

		/// <summary>
		/// Resolved from the global facts on every access, not cached.
		/// </summary>
		protected ICalculationServiceLocator CalculationServiceLocator =>
			FactLocator.ResolveGlobal<ICalculationServiceLocator>();
	}
}
