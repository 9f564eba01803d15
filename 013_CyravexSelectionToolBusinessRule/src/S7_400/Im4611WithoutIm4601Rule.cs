/*
 * Warns when a device's racks hold at least one module of the "Im4611" article group but none of
 * the "Im4601" group. Counts cover every module that GetModulesPluggedInRacks returns, so modules
 * in different racks still pair up.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
	public class Im4611WithoutIm4601Rule : BaseDeviceRuleS7400
	{
		public Im4611WithoutIm4601Rule()
		{
			RuleType = "Warning";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			Device device = GetDevice(deviceGraph);
			// Materialised once because the list is enumerated twice below.
			List<Module> pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();
			int countIm4611 = pluggedModules.Count (module => ProductService.IsMemberOfArticleGroup (module.Mlfb, "Im4611"));
			int countIm4601 = pluggedModules.Count (module => ProductService.IsMemberOfArticleGroup (module.Mlfb, "Im4601"));

			if (countIm4611 > 0 && countIm4601 == 0) 
			{
				ConstraintViolations.Add(new RuleConstraintViolation()
					{
						Object = device,
						Rule = this
					});
			}
		}

		public override bool When ()
		{
			return base.When () && IterateDevices (d => "S7_400" == d.DeviceTypeId);
		}
	}
}
