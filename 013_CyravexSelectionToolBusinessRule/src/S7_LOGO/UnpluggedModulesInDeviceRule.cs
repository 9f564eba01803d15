using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
	/// <summary>
	/// There should be a quantity of 0 for every not plugged but in solution listed Article
	/// </summary>
	public class UnpluggedModulesInDeviceRule : BaseUnpluggedModulesInDeviceRule
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UnpluggedModulesInDeviceRule"/> class.
		/// </summary>
		public UnpluggedModulesInDeviceRule()
		{
			// Only the warning level and the LOGO device filter are set here; the check itself
			// comes from the base rule.
			RuleType = "Warning";
		}

		public override bool When()
		{
			// The LOGO base rule is not inherited here, so this rule does not wait for the
			// automatic steps to finish.
			if (!base.When()) { return false; }

		    return IterateDevices(d => "LOGO" == d.DeviceTypeId);
		}
	}
}
