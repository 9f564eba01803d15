/*
 * Adds an acknowledgeable Info violation for every S7-1500 device handled by OnDeviceSelected,
 * with no condition on what the device contains.
 */
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
	public class PayLoadLengthRule : BaseDeviceRuleS71500, IAcknowledgebalRule
	{
		public PayLoadLengthRule()
		{
			RuleType = "Info";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);

			ConstraintViolations.Add(new RuleConstraintViolation
			{
				Object = device,
				Rule = this
			});
		}

		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}
			return IterateDevices(d => "S7_1500" == d.DeviceTypeId);
		}
	}
}
