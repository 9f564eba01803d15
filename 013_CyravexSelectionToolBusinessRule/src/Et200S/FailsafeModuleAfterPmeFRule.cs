/*
 * Reports an error for an ET200_S device when a failsafe module is plugged directly after a module
 * in PowermodulePmeFpp or PowermodulePmeFpm. The failsafe modules come from the Failsafe article
 * group minus any that are also in Powermodule, so failsafe power modules are never checked as
 * followers. For each one, the code resolves its slot, then the predecessor slot, then the module
 * plugged there.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
	public class FailsafeModuleAfterPmeFRule : BaseDeviceRuleEt200S
	{
		public FailsafeModuleAfterPmeFRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			if (null == device) 
				return;

			#region failsafeOohneStromversogung
			var failsafeModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Failsafe", deviceGraph, ProductService).Where(m => !ProductService.IsMemberOfArticleGroup(m.Mlfb, "Powermodule")).ToList();

			if (!failsafeModules.Any())
				return;

			var pmef = new List<string>()
			{
				"PowermodulePmeFpp",
				"PowermodulePmeFpm"
			};

			// The failsafe module is reported as the involved object.
			foreach (var failsafeModule in failsafeModules)
			{
				// get corresponding slot from failsafeModule
				var failsafeSlot = ArticleHelper.GetSlot(deviceGraph, failsafeModule);
				if (null == failsafeSlot) continue;

				// get predecessor slot
				var predecessorSlot = SlotHelper.GetPredecessorSlot(deviceGraph, failsafeSlot, true);
				if (null == predecessorSlot) continue;

				// get real module
				var predecessorModule = SlotHelper.GetModule(deviceGraph, predecessorSlot);
				if (null == predecessorModule) continue;


				// error if position of module doesnt fit the correct position relative to the pmef-slot
				if(ProductService.GetArticleGroupNames(predecessorModule.Mlfb).ToList().Intersect(pmef).Any())
				{
					ConstraintViolations.Add(new RuleConstraintViolation()
					{
						Object = device,
						Rule = this,
						InvolvedObjects = new object[] { failsafeModule }
					});

					FactLocator.Retract(device);
					FactLocator.Retract(deviceGraph);

					// Returning here gives at most one violation and one retraction per device,
					// even when several failsafe modules follow such a module.
					return;
				}
			}
			#endregion
		}

		public override bool When()
		{
			if (!base.When()) return false;
			return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
		}
	}
}
