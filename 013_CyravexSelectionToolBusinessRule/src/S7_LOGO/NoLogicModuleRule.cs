using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Helper;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
	/// <summary>
	/// Rule in order to avoid that an article without a logic module is used.
	/// </summary>
	public class NoLogicModuleRule : BaseDeviceRuleS7Logo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NoLogicModuleRule"/> class.
		/// </summary>
		public NoLogicModuleRule()
		{
			// A missing logic module is only a warning, and the facts are not retracted, so the
			// other rules still run for this device.
			RuleType = "Warning";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			if (null == device) return;
			var logicModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService);

			// A null result is treated the same as an empty list.
			if (logicModules == null || !logicModules.Any())
			{
				ConstraintViolations.Add(new RuleConstraintViolation
															{
																Object = device,
																Rule = this,
															});
			}
		}

		public override bool When()
		{
			if (!base.When()) { return false; }

			return IterateDevices(d => "LOGO" == d.DeviceTypeId);
		}
	}
}
