/*
 * Warns, without retracting anything, when the module at the highest slot position in an ET200_S
 * device's racks is a Powermodule that is not also in PowermoduleConnectionPmx.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
	public class PowermoduleIsLastModuleRule : BaseDeviceRuleEt200S
	{
		public PowermoduleIsLastModuleRule()
		{
			RuleType = "Warning";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			if (null == device) return;

			// Sorting by SlotPositionInRack makes Last return the module at the highest position;
			// with modules at positions 1, 2 and 5, the one at 5 is checked.
			var pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).OrderBy(mod => ArticleHelper.GetSlot(deviceGraph, mod).SlotPositionInRack);

			if (!pluggedModules.Any()) return;

			var lastModule = pluggedModules.Last();

			if(ProductService.IsMemberOfArticleGroup(lastModule.Mlfb,"Powermodule") && !ProductService.IsMemberOfArticleGroup(lastModule.Mlfb,"PowermoduleConnectionPmx"))
			{
				ConstraintViolations.Add(new RuleConstraintViolation()
				{
					Object = device,
					Rule = this,
				});
			}
		}

		public override bool When()
		{
			if (!base.When()) return false;
			return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
		}
	}
}
